/*
 * Property-grid editor for a file-valued additional property of an assessment node. EditValue
 * finds the AdditionProperty whose Name matches the edited row and stores it in _addProp, which
 * the dialog handlers then read. Choosing a file reads its bytes in ofd_FileOk and stores them in
 * the parent's LoadFiles under that property. When a file is already set, the user can instead
 * pick another file or save the stored data to disk through _save_FileOk.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace ConvertorsEdit
{
    //редактор файлов открытия
    public class FileLoadEditor: FileNameEditor
    {
       
       

        /// <summary>
        /// EditValue sets this before any dialog opens, and both FileOk handlers depend on it.
        /// </summary>
        private BDConfigTepl.Assessment.AdditionProperty _addProp;
        SaveFileDialog _save;
        public FileLoadEditor() : base()
        {
        }
        /// <summary>
        /// CheckFileExists is off, so the file is checked only when it is read in FileOk; a missing
        /// file is reported there and the dialog stays open.
        /// </summary>
        protected override void InitializeDialog(OpenFileDialog ofd)
        {
            ofd.CheckFileExists = false;
            ofd.FileOk += new CancelEventHandler(ofd_FileOk);
            ofd.Title = "Id файла для работы должен быть подобным имени считываемого файла ";
            ofd.Multiselect = false;
        }

        void ofd_FileOk(object sender, CancelEventArgs e)
        {
            OpenFileDialog fd = (OpenFileDialog)sender;
            byte[] data;
            try
            {
                // The whole file is read into memory. A failure shows the message and cancels,
                // which keeps the dialog open.
                using (FileStream filestrem = File.OpenRead(fd.FileName))
                {
                    data = new byte[filestrem.Length];
                    filestrem.Read(data, 0, data.Length);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Ошибка загрузки файла: " + ex.Message);
                e.Cancel = true;
                return;
            }
            // Any earlier bytes for this property are removed first, so LoadFiles keeps only the
            // latest load.
            if(_addProp.Parent.LoadFiles.ContainsKey(_addProp))
                _addProp.Parent.LoadFiles.Remove(_addProp);
            _addProp.Parent.LoadFiles.Add(_addProp, data);
            // Trimming to the bare file name makes the edited value the name alone, without its
            // folder.
            fd.FileName = fd.SafeFileName;
          
        }
     
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            BDConfigTepl.Assessment.Node prop = context.Instance as BDConfigTepl.Assessment.Node;
            foreach (var k in prop.AdditionalPropertys)
            {
                if (k.Name == context.PropertyDescriptor.Name)
                {
                    _addProp = k;
                }
            }
            // A non-empty ValueString means a file is already stored: Yes reopens the picker, No
            // saves the stored data, and Cancel keeps the current value.
            if (_addProp.ValueString != String.Empty)
            {
                DialogResult result = MessageBox.Show("Файл уже загружен. \n Выберите действие  Да чтобы загрузить другой файл \n Нет чтобы сохранить имеющийся", "Да/Нет/Отмена",
    MessageBoxButtons.YesNoCancel);
                switch (result)
                {
                    case DialogResult.Yes:
                        return OpenFile(value);
                    case DialogResult.No:
                        _save = new SaveFileDialog();
                        _save.FileOk += new CancelEventHandler(_save_FileOk); 
                        _save.FileName = _addProp.ValueString;
                        _save.ShowDialog();
                        // The value comes back unchanged after saving, whatever the save dialog
                        // returned.
                        return _addProp.ValueString;
                    default:
                        return _addProp.ValueString;
                }
            }
            return OpenFile(value);
        }

        /// <summary>
        /// Opens the file dialog as FileNameEditor.EditValue does (Mono leaves that method
        /// unimplemented): the chosen name, or the old value when the dialog is cancelled.
        /// </summary>
        private object OpenFile(object value)
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                InitializeDialog(ofd);
                if (value is string)
                    ofd.FileName = (string)value;
                return ofd.ShowDialog() == DialogResult.OK ? ofd.FileName : value;
            }
        }

        void _save_FileOk(object sender, CancelEventArgs e)
        {
            try
            {
                // The bytes come from the database connection by the property's id, not from
                // LoadFiles, and are written to the chosen path. Errors are shown but do not
                // cancel the dialog.
                byte[] data =this._addProp.Parent.Dictionaries.ParentBDNode.bdconnect.GetAdditionPlaceProperties_data(_addProp.id);
                FileStream filestrem = File.Create(_save.FileName);
                filestrem.Write(data, 0, data.Length);
                filestrem.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Ошибка загрузки файла: " + ex.Message);
            }
        }
    }
}
