/*
 * Saves a database project to a binary file and loads it back. SaveProject gathers each child
 * node's BdIndo into an InfoProject, optionally blanking the admin password first, then writes
 * that object and ConfigTables one after the other to the same stream. Load_InfoProject reads them
 * back in that order through a binder that accepts a fixed set of types. If the table
 * configuration can't be read, it falls back to defaults. LoadProject replaces the current nodes
 * with the loaded entries.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Logging;
using System.Collections.Generic;

namespace BDConfigTepl
{
    /// <summary>
    /// Конфигурация таблиц
    /// </summary>
    [Serializable]
    public class BDConfigTablesInfo
    {
        /// <summary>
        /// Not written to the file, so after deserialization this flag is false.
        /// </summary>
        [NonSerialized]
        public bool executed;

        /// <summary>
        /// Empty until SetSize or deserialization fills it, so the indexer throws on any index
        /// before then.
        /// </summary>
        private List<int> _columns = new List<int>();

        public BDConfigTablesInfo()
        {

        }

        public int Count
        {
            get
            {
                return _columns.Count;
            }
        }

        public int this[int index]
        {
            get
            {
                return _columns[index];
            }
            set
            {
                _columns[index] = value;
            }
        }

        /// <summary>
        /// Discards any existing values and leaves exactly ten entries, each 80.
        /// </summary>
        public void SetSize()
        {
            _columns.Clear();
            for (int i = 0; i < 10; i++)
                _columns.Add(80);
        }
    }

    /// <summary>
    /// Управляющий класс - корень всей иерархии
    /// </summary>
    public class BDConfigator
    {



        /// <summary>
        /// Корень проекта базы данных.
        /// </summary>
        public BDsNode RootNodes = new BDsNode();



        /// <summary>
        /// Конфигурация таблиц
        /// </summary>
        public BDConfigTablesInfo ConfigTables = new BDConfigTablesInfo();


        public BDConfigator()
        {


        }


        /// <summary>
        /// Сохранение проекта в файл
        /// </summary>
        /// <param name="FileName">Пусть к файлу, полностью</param>
        /// <returns>Был ли сохранён проект.</returns>
        public bool SaveProject(string FileName, bool reset_pasword)
        {
            try
            {
                InfoProject perem = new InfoProject();
                NodeConfig[] rrn = RootNodes.ChildNod;
                foreach (NodeConfig rn in rrn)
                {
                    // The cast expects every child of RootNodes to be a BDNode; any other
                    // NodeConfig throws, which the catch turns into a false result.
                    BDNode bdnode = (BDNode)rn;
                    if (reset_pasword)
                        bdnode.BdIndo.ConnectBase.passwordаdm = String.Empty;
                    perem.AddInfo(bdnode.BdIndo);
                }

                FileStream FS = new FileStream(FileName, FileMode.OpenOrCreate);
                BinaryFormatter binFormat = new BinaryFormatter();
                // The write order matters: the InfoProject comes first and ConfigTables second,
                // and Load_InfoProject reads them in the same sequence.
                binFormat.Serialize(FS, perem);
                binFormat.Serialize(FS, ConfigTables);
                FS.Close();
                return true;
            }
            catch (Exception er)
            {
                Logger.Error("Ошибка при сохранении файла" + er.Message);
                return false;
            }

        }

        /// <summary>
        /// Загружить проект из файла
        /// </summary>
        /// <param name="FileName">Полный путь имени файла</param>
        /// <returns>Был ли загружен проект</returns>
        public bool LoadProject(string FileName)
        {
            // A null result means the read failed; the current nodes are left untouched because
            // ClearBase runs only after this check.
            InfoProject perem = Load_InfoProject(FileName);

            if (perem == null)
                return false;

            RootNodes.ClearBase();

            Logger.AddMessage("Количество элементов" + perem.Count.ToString());
            for (int i = 0; i < perem.Count; i++)
                RootNodes.AddBase(perem[i]);

            return true;

        }

        public InfoProject Load_InfoProject(string FileName)
        {

            try
            {
                FileStream FS = new FileStream(FileName, FileMode.Open);
                BinaryFormatter binFormat = new BinaryFormatter();
                // Only the types a project file holds are read; any other type stops the load.
                binFormat.Binder = new ProjectTypesBinder();
                object ob = binFormat.Deserialize(FS);

                // If the second object is missing or can't be read, the load still succeeds and
                // the table configuration is reset to ten entries of 80.
                try
                {
                    ConfigTables = (BDConfigTablesInfo)binFormat.Deserialize(FS);
                }
                catch
                {
                    ConfigTables.SetSize();
                }

                FS.Close();

                // If the first object is not an InfoProject, this cast throws, and the outer catch
                // logs the error and returns null.
                InfoProject folow = (InfoProject)ob;

                folow.sort();
                return folow;
            }
            catch (Exception er)
            {
                Logger.AddMessage("Ошибка при загрузке файла" + er.Message);
                return null;

            }
        }

        private sealed class ProjectTypesBinder : SerializationBinder
        {
            /// <summary>
            /// List&lt;int&gt; is included because BDConfigTablesInfo stores its values in a
            /// List&lt;int&gt; field.
            /// </summary>
            private static readonly Type[] projectTypes = { typeof(InfoProject), typeof(System.Collections.ArrayList), typeof(BDInfo),
                typeof(BDCommentInfo), typeof(BDConnectInfo), typeof(BDConfigTablesInfo), typeof(List<int>) };

            /// <summary>
            /// Matching uses the full type name only and ignores assemblyName, so
            /// "System.Collections.ArrayList" maps to ArrayList from any assembly; for
            /// List&lt;int&gt; the incoming name must equal that generic type's FullName string
            /// exactly.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                foreach (Type type in projectTypes)
                    if (type.FullName == typeName)
                        return type;
                throw new SerializationException(typeName);
            }
        }

    }

}
