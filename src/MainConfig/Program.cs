namespace MainConfig
{
    using System;
    using System.IO;
    using System.Windows.Forms;
    using BDConfigTepl;

    internal static class Program
    {
        /// <summary>
        /// Загружает файл проекта из командной строки (или BDConfigTepl.prj рядом с программой),
        /// показывает главное окно; при выходе закрывает подключенные базы и сохраняет проект.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            var config = new BDConfigator();
            string file = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BDConfigTepl.prj");
            config.LoadProject(file);
            var form = new MainForm(config, file);
            Application.Run(form);
            foreach (BDNode bd in config.RootNodes.ChildNod)
                if (bd.Connected)
                    bd.Clouse();
            config.SaveProject(form.ProjectFile, false);
        }
    }
}
