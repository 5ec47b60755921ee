/*
 * Holds the device-type branch of the configuration tree. GetNodeBase loads device types, their
 * parameter groups and their parameters from the connection, and fills an id cache. After that,
 * the other methods export the tree. CreateDeviceStruct and CreateDeviceList write device files.
 * CreateScriptUpdateMask and the nested UpdateScriptWriter produce SQL text. ModelSaveToFile and
 * ModelLoadFromFile keep each parameter's SupportDataInfo value in a binary file. GetDeviceByID
 * answers only from the cache that GetNodeBase fills. Devices added later through NewTypeDevice
 * are therefore found by TypeDevices and GetDevName but not by GetDeviceByID.
 */
using Logging;
using Storgs;
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace BDConfigTepl.Dictionary
{
    using DeviceWork;
    using DeviceWork.DeviceStructureDeprecated;

    /// <summary>
    /// Типы устройств
    /// </summary>
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(ConvertorsEdit.UserNodeConverter))]
    public class TypesDevice : NodeConfig
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public TypesDevice()
            : base(TypeNodeConfig.DevicesType)
        {
            // The collection's own id is 0. If a group's parent is a device held here,
            // ModelSaveToFile and ModelLoadFromFile reach this value as the group's
            // ParentNode.ParentNode.id.
            id = 0;
            // The cache is created here and refilled only in GetNodeBase. NewTypeDevice does not
            // update it.
            cacheIdents = new System.Collections.Generic.Dictionary<int, TypeDevice>(); 
        }

        /// <summary>
        /// Предок Дочернего элемента Справочник.
        /// </summary>
        public DictionariesNode ParentDictonary
        {
            get
            {
                // This is a plain cast. It gives null when there is no parent and throws
                // InvalidCastException when the parent is another node type.
                return ((DictionariesNode)ParentNode);
            }
        }

        /// <summary>
        /// Типы устройств из связанной базы конфигурации.
        /// </summary>
        public TypeDevice[] TypeDevices
        {
            get
            {
                // OfType skips children that are not TypeDevice. A new array is built on each
                // read, so GetNodeBase rebuilds it once per row when it indexes it in its loop.
                return m_Childs.OfType<TypeDevice>().ToArray();
            }
        }

        /// <summary>
        /// Получить имя устройства по его индексу
        /// </summary>
        /// <param name="id">Индекс устройства</param>
        /// <returns>Имя устройства</returns>
        public string GetDevName(int id)
        {
            // This is a linear search over the children, not the id cache, so it also finds
            // devices added after loading. If ids repeat, the first match in child order wins.
            foreach (TypeDevice dev in TypeDevices)
            {
                if (dev.id == id)
                {
                    return dev.DisplayName;
                }
            }
            // This fixed text is returned when no child has the id, so callers always get a string
            // and never null.
            return "-Нет в связанной базе устройств-";
        }

        /// <summary>
        /// Создать новый тип устройства
        /// </summary>
        public TypeDevice NewTypeDevice(int id, string name, string comment)
        {
            // The device is attached as a child but not put into cacheIdents. GetNodeBase adds
            // each device to the cache itself after the device has loaded its own data.
            TypeDevice device = new TypeDevice(name, comment, id);
            AddChild(device);
            return device;
        }

        /// <summary>
        /// Метод чтения конкретного объекта БД.
        /// </summary>
        /// <param name="bdconnect">Объект соединения с БД</param>
        /// <returns>Код выполнения</returns>
        public override StorageResponce GetNodeBase(ConnectBDConfig bdconnect)
        {
            // A null connection fails before anything is cleared, so the existing children and
            // cache stay as they were.
            if (null == bdconnect)
                return StorageResponce.DataBaseIsWrong;
            // The connection is kept in _BDConnect and the cache is emptied before any rows are
            // read. Children already present are not removed here.
            _BDConnect = bdconnect;
            //Заполнения кэша
            cacheIdents.Clear();
            DsTypeArh.TypeArhivDataTable TypeDevice;
            // Maps a device type id (id1) to its extra-info value (id2). A null id2 becomes
            // int.MaxValue, which is also the value a device gets when it has no row at all.
            var dictAdditInfo = new System.Collections.Generic.Dictionary<int, int>();
            {
                var infos = _BDConnect.GetAdditInfoTypeDev();
                if (infos != null)
                {
                    foreach (DSToTo.ToToInfoRow row in infos.Rows)
                    {
                        // Dictionary.Add throws ArgumentException on a repeated id1, so this
                        // source may hold at most one row per device type.
                        dictAdditInfo.Add(row.id1, !row.Isid2Null() ? row.id2 : int.MaxValue);
                    }
                }
            }
            {
                // This is the same mapping keyed by parameter id. Its values end up in each
                // parameter's SupportDataInfo.
                var dictAdditInfoParam = new System.Collections.Generic.Dictionary<int, int>();
                var infos = _BDConnect.GetInfoTypeParametr();
                if (infos != null)
                {
                    foreach (DSToTo.ToToInfoRow row in infos.Rows)
                    {
                        dictAdditInfoParam.Add(row.id1, !row.Isid2Null() ? row.id2 : int.MaxValue);
                    }
                }
                // The device table is read after both info tables. A null result returns
                // DataBaseIsWrong before any device is added.
                TypeDevice = _BDConnect.GetTypesDevice();
                if (TypeDevice == null)
                    return StorageResponce.DataBaseIsWrong;
                for (int i = 0; i < TypeDevice.Count; i++)
                {
                    // Null name and comment are replaced by empty strings in the row itself, so
                    // the TypeDevice constructor never receives null for them.
                    if (TypeDevice[i].IsDislayNNull())
                        TypeDevice[i].DislayN = string.Empty;
                    if (TypeDevice[i].IsCommentNull())
                        TypeDevice[i].Comment = string.Empty;
                    var device = NewTypeDevice(TypeDevice[i].ind, TypeDevice[i].DislayN, TypeDevice[i].Comment);
                    // Each device loads its own data from the same connection before its extra
                    // info is assigned and before it is cached.
                    device.GetNodeBase(_BDConnect);
                    if (!dictAdditInfo.TryGetValue(device.id, out int addit))
                        addit = int.MaxValue;
                    device.AdditionInfo = addit;
                    // Add throws on a repeated ind, so device ids must be unique within the source
                    // table.
                    cacheIdents.Add(device.id, device);
                }
                // A null property table returns DataBaseIsWrong after all devices are already
                // added and cached, so the tree is left with devices but no parameters.
                DSDeviceProperty.DevicePropertyDataTable Property = _BDConnect.GetPropertiesDevice();
                if (Property == null)
                    return StorageResponce.DataBaseIsWrong;
                // Relies on the j-th TypeDevice child being the device created from row j. That
                // holds because the first loop added them in row order and the node held no
                // TypeDevice children before. The name sort at the end must stay after this loop,
                // or row j and child j would no longer match.
                var count = TypeDevice.Rows.Count;
                for (int j = 0; j < count; j++)
                {
                    var curDev = TypeDevices[j];

                    // Looks only through curDev.GroupsParametr, so a group is found by id only if
                    // that collection holds it.
                    TypeDeviceParameterGroup SearchGroup(int id)
                    {
                        foreach (var grp in curDev.GroupsParametr)
                        {
                            if (grp.id == id)
                            {
                                return grp;
                            }
                        }
                        return null;
                    }

                    DSDeviceProperty.DevicePropertyRow[] FindRows;
                    // Selects this device's rows by dev_tip_id and orders them by SortInd, so
                    // groups and parameters are added in that order. A parent group's row must
                    // come before its child group's rows, or the child is placed at top level with
                    // a warning.
                    FindRows = (DSDeviceProperty.DevicePropertyRow[])Property.Select("dev_tip_id=" + TypeDevice[j].ind.ToString());
                    Array.Sort(FindRows, (x, y) => x.SortInd.CompareTo(y.SortInd));

                    foreach (DSDeviceProperty.DevicePropertyRow PropRow in FindRows)
                    {
                        // sortId is used only in the warning texts.
                        int sortId = PropRow.pr_typ_id;

                        // Null text columns become empty strings and a null typ_dat_Arh becomes 0
                        // before the values are passed to the Add methods.
                        if (PropRow.IsNameGroupNull())
                            PropRow.NameGroup = string.Empty;
                        if (PropRow.IsCommentGroupNull())
                            PropRow.CommentGroup = string.Empty;
                        if (PropRow.IsNameParametrNull())
                            PropRow.NameParametr = string.Empty;
                        if (PropRow.IsCommentParametrNull())
                            PropRow.CommentParametr = string.Empty;
                        if (PropRow.IsNameP2Null())
                            PropRow.NameP2 = string.Empty;
                        if (PropRow.Istyp_dat_ArhNull())
                            PropRow.typ_dat_Arh = 0;
                        TypeDeviceParameterGroup group = null;
                        // A group is looked up only when Parent_gr_typ_id is not null. Rows where
                        // it is null go straight to the device, even when gr_typ_id is set.
                        if (!PropRow.IsParent_gr_typ_idNull())
                        {
                            // A group id of 0 or below is logged, and the parameter is added to
                            // the device itself.
                            if (PropRow.gr_typ_id <= 0)
                            {
                                Logger.Warn($"Два с параметром ID={sortId} имеет группу с нулевым идентификатором." +
                            $" Данный параметр пытаюсь добавить в устройство без указания группы");
                            }
                            else
                            {
                                // An existing group with this id is reused, so all rows sharing a
                                // gr_typ_id land in one group. The group's name and comment come
                                // from the first such row.
                                group = SearchGroup(PropRow.gr_typ_id);
                                if (group == null)
                                {
                                    // A parent id of 0 or below means a top-level group on the
                                    // device.
                                    if (PropRow.Parent_gr_typ_id <= 0)
                                    {
                                        group = curDev.AddParametersGroup(PropRow.gr_typ_id, PropRow.NameGroup, PropRow.CommentGroup);
                                    }
                                    else
                                    {
                                        // If the parent group is not found, the group is still
                                        // created, but at top level, after a warning.
                                        var parentGroup = SearchGroup(PropRow.Parent_gr_typ_id);
                                        if (parentGroup == null)
                                        {
                                            Logger.Warn($"Два с параметром ID={sortId} имеет группу с идентификатором " +
                                                $"{PropRow.Parent_gr_typ_id}, но данная группа отсутствует в БД TYPE. " +
                                                $"Данный параметр пытаюсь добавить в устройство без указания группы");
                                            group = curDev.AddParametersGroup(PropRow.gr_typ_id, PropRow.NameGroup, PropRow.CommentGroup);
                                        }
                                        else
                                        {
                                            group = parentGroup.AddParametersGroup(PropRow.gr_typ_id, PropRow.NameGroup, PropRow.CommentGroup);
                                        }
                                    }
                                }
                            }
                        }
                        TypeDeviceParameter param;
                        // When no group was resolved the parameter goes directly to the device;
                        // otherwise it goes to the chosen group.
                        if (group == null)
                        {
                            param = curDev.AddParameter(PropRow.pr_typ_id, PropRow.NameParametr, PropRow.CommentParametr,
                                PropRow.NameP2, PropRow.typ_dat_Arh);
                        }
                        else
                        {
                            param = group.AddParameter(PropRow.pr_typ_id, PropRow.NameParametr, PropRow.CommentParametr,
                                PropRow.NameP2, PropRow.typ_dat_Arh);
                        }
                        // Parameter ids absent from the info map get int.MaxValue, the same
                        // default devices get.
                        if (!dictAdditInfoParam.TryGetValue(param.id, out int addit))
                            addit = int.MaxValue;
                        param.SupportDataInfo = addit;
                    }
                }
                // The final child order is by DisplayName, not by id as the parameterless Sort
                // override would give.
                this.Sort(x => x.DisplayName);
                return StorageResponce.OK;
            }
        }

        /// <summary>
        /// Сортируем потомков по их индексам.
        /// </summary>
        public override void Sort()
        {
            // Replaces the child list with a new list ordered by id. OrderBy is stable, so
            // children with equal ids keep their previous relative order.
            m_Childs = m_Childs.OrderBy(x => x.id).ToList();
        }

        /// <summary>
        /// Метод для сортировки узлов
        /// </summary>
        /// <typeparam name="TKey">Тип ключа, по которому сортировать</typeparam>
        /// <param name="comparsion">делегат для получения ключа</param>
        public void Sort<TKey>(Func<NodeConfig, TKey> comparsion)
        {
            // Does the same replacement with a caller-chosen key; GetNodeBase uses DisplayName.
            // Any position-based reading of TypeDevices taken before the call no longer matches
            // afterwards.
            m_Childs = m_Childs.OrderBy(comparsion).ToList();
        }

        /// <summary>
        /// Проверка: имя новой группы задано и указана группа-предок.
        /// </summary>
        /// <param name="nameNew">Имя новой группы</param>
        /// <param name="parrGroup">Группа-предок новой группы</param>
        static bool IsGroupNameWithParent(string nameNew, TypeDeviceParameterGroup parrGroup)
        {
            // Returns false for a null or empty name or a missing parent group. It returns true
            // only when the name is non-empty and the parent exists.
            return nameNew != null && nameNew != "" && null != parrGroup;
        }

        /// <summary>
        /// Проверка: имя задано и отличается от имени группы.
        /// </summary>
        /// <param name="nameNew">Имя новой группы</param>
        /// <param name="group">Группа для сравнения</param>
        bool IsGroupNameNew(string nameNew, TypeDeviceParameterGroup group)
        {
            // An empty name never counts as new. With no group to compare against, any non-empty
            // name counts as new. Otherwise the names are compared ordinally and case-sensitively.
            if (string.IsNullOrEmpty(nameNew))
                return false;
            if (group == null)
                return true;
            else
            {
                return group.DisplayName != nameNew;
            }
        }

        /// <summary>
        /// Кэш для поиска устройств по ID
        /// </summary>
        private System.Collections.Generic.Dictionary<int, TypeDevice> cacheIdents;

        /// <summary>
        /// Получить устройство по ID
        /// </summary>
        /// <param name="id">индекс устройства</param>
        /// <returns>Тип устройства</returns>
        public TypeDevice GetDeviceByID(int id)
        {
            // Returns null for unknown ids. That includes devices created after the last
            // GetNodeBase, because only that method fills the cache.
            if (cacheIdents.TryGetValue(id, out TypeDevice result))
                return result;
            return null;
        }

        #region Методы для создания конфигурации приброр (структура прибора)

        /// <summary>
        /// Создать файл конфигурации приборов
        /// </summary>
        public void CreateDeviceStruct(string structFileName)
        {
            // Builds one DeviceStruct per device in current child order and saves the whole list
            // in a single call to DeviceStructList.SaveDeviceStructure.
            DeviceStructList devStruct = new DeviceStructList();
            foreach (TypeDevice item in TypeDevices)
            {
                DeviceStruct dev = new DeviceStruct(item.DisplayName, item.Comment, null, item.id)
                {
                    AdditionInfo = item.AdditionInfo,

                };
                // Each parameter from AllParameters is copied with its name, comment, ReaderId and
                // SupportDataInfo, with an empty string in the third argument.
                foreach (TypeDeviceParameter param in item.AllParameters)
                {
                    var p = ((ChildManager)dev).AddParametr(param.DisplayName, param.Comment, string.Empty, param.ReaderId);
                    p.SupportData = param.SupportDataInfo;
                }
                devStruct.AddDeviceStruct(dev);
            }
            DeviceStructList.SaveDeviceStructure(structFileName, devStruct);
        }
        /// <summary>
        /// Создание списка устройств из информации из БД
        /// с последующем сохранением на диск
        /// </summary>
        /// <param name="fileName">Файл для сохранения</param>
        /// <returns>true - успешно сохранен</returns>
        public bool CreateDeviceList(string fileName)
        {
            // The list remembers fileName, and Save writes to it. The method returns whatever Save
            // reports.
            var devList = new DeviceList { FileName = fileName };
            // The walk starts at this collection, which is not a TypeDevice, so it enters the
            // default branch.
            new Action<NodeConfig, DeviceList.Item>(LoopForSvaeDevList).Invoke(this, devList.Root);
            return devList.Save();

            void LoopForSvaeDevList(NodeConfig node, DeviceList.Item List)
            {
                // Only two levels are reached. The default branch recurses into TypeDevice
                // children, and the TypeDevice branch adds one item with the device id and stops,
                // so groups and parameters are not listed.
                switch (node)
                {
                    // если найден прибор, то
                    case TypeDevice device:
                        {
                            // создание потомка списка конфигурации прибора
                            var listDevNew = (DeviceList.DeviceItem)List.AddChild(
                                new DeviceList.DeviceItem().Initialize(device.id));
                            break;
                        }
                    // любой другой случай: просто обходим первые уровни дочерних устройств
                    default:
                        // Children that are not TypeDevice are filtered out here, so other kinds
                        // of nodes under the collection add nothing.
                        foreach (NodeConfig n in node.ChildNod.Where(a => a is TypeDevice))
                            LoopForSvaeDevList(n, List);
                        break;
                }
            }
        }
        /// <summary>
        /// Создать файл-скрипт для обновления информации об устройствах
        /// </summary>
        /// <param name="scriptFileName">Имя создаваемого файла-скрипта</param>
        public void CreateScriptUpdateMask(string scriptFileName)
        {
            // Шаблон создания запросов sql
            StringBuilder sql = new StringBuilder("TRUNCATE TABLE dev_properties;");
            // The script first empties dev_properties and then inserts (value, id) pairs:
            // AdditionInfo with each device id, and SupportDataInfo with each parameter id.
            sql.AppendLine();
            foreach (TypeDevice device in TypeDevices)
            {
                // Each INSERT is preceded by a SQL line comment naming the device, or the
                // parameter with its ReaderId in parentheses.
                sql.AppendLine(string.Format("-- Устройство: {0}", device.DisplayName));
                sql.AppendLine($"INSERT INTO public.dev_properties VALUES ( {device.AdditionInfo}, {device.id});");
                foreach (TypeDeviceParameter param in device.Parametrs)
                {
                    sql.AppendLine(string.Format("-- Параметр: {0} ({1})", param.DisplayName, param.ReaderId));
                    sql.AppendLine($"INSERT INTO public.dev_properties VALUES ( {param.SupportDataInfo}, {param.id});");
                }
                // Only the groups in device.GroupsParametr and their own Parametrs are written;
                // subgroups below them are not iterated in this method.
                foreach (var group in device.GroupsParametr)
                {
                    foreach (TypeDeviceParameter param in group.Parametrs)
                    {
                        sql.AppendLine(string.Format("-- Параметр: {0} ({1})", param.DisplayName, param.ReaderId));
                        sql.AppendLine($"INSERT INTO public.dev_properties VALUES ( {param.SupportDataInfo}, {param.id});");
                    }
                }
                sql.AppendLine();
            }
            // The file is overwritten (append false) and written as UTF-8. Encoding.UTF8 emits a
            // byte order mark, unlike the writer in UpdateScriptWriter.SaveToFile.
            using (var file = new System.IO.StreamWriter(scriptFileName, false, Encoding.UTF8))
            {
                file.Write(sql.ToString());
            }
        }
        #endregion

        #region Методы сохранения и загрузки модели (TypeDevice)
        /// <summary>
        /// Сохранение модели в файле
        /// </summary>
        /// <param name="fileName">имя файла, в котором будет сохранена модель</param>
        /// <returns>true - модель сохранена</returns>
        public bool ModelSaveToFile(string fileName)
        {
            // Only IOException turns into false. Other exceptions, such as
            // UnauthorizedAccessException, pass to the caller.
            try
            {
                // Format: a header string, then for each device a string with its id and one
                // "device,parameter,value" string per direct parameter. Then, for each group, a
                // "parent,group" string followed by "grandparent,parent,group,parameter,value" strings, with
                // nested groups following recursively.
                using (var file = System.IO.File.Create(fileName))
                {
                    // BinaryWriter stores each string with a length prefix. ModelLoadFromFile
                    // relies on that prefix when it steps back over a string it has just read.
                    using (var writer = new System.IO.BinaryWriter(file))
                    {
                        // The loader takes the major number from this header: Split gives 3.3 and
                        // then 3, so updidx is 3 and device records are read with plength 2.
                        writer.Write("UPDATE SCRIPT 3.3");

                        // Only parameters are written as records; groups follow recursively and
                        // other children (the contingency codes) are left out.
                        Func<NodeConfig, bool> predicateTypGroup = x => x is TypeDeviceParameter;
                        Action<NodeConfig> svod = null;
                        svod = new Action<NodeConfig>(x =>
                        {
                            // A device writes its id alone, then one record per direct parameter.
                            // For example, device 7 with parameter 12 holding 5 gives the strings
                            // 7 and 7,12,5.
                            if (x is TypeDevice)
                            {
                                int typ_dev = x.id;
                                var chi = x.ChildNod.Where(predicateTypGroup);
                                writer.Write(typ_dev.ToString());
                                foreach (TypeDeviceParameter p in chi)
                                    writer.Write(typ_dev + "," + p.id + "," + p.SupportDataInfo);
                                foreach (NodeConfig n in x.ChildNod.Where(a => a is TypeDeviceParameterGroup))
                                    svod(n);
                            }
                            else
                            {
                                int typ_gr = x.id;
                                // typ_dev here is the group's parent id: a device for a top-level
                                // group, a group for a nested one. The first record field is the
                                // grandparent. So group 3 under device 7 writes 7,3 and then
                                // 0,7,3,12,5 when the node above the device is this collection
                                // with id 0.
                                int typ_dev = x.ParentNode.id;
                                var chi = x.ChildNod.Where(predicateTypGroup);
                                writer.Write(typ_dev + "," + typ_gr);
                                foreach (TypeDeviceParameter p in chi)
                                    writer.Write(x.ParentNode.ParentNode.id + "," + typ_dev + "," + typ_gr + "," + p.id + "," + p.SupportDataInfo);
                                foreach (NodeConfig n in x.ChildNod.Where(a => a is TypeDeviceParameterGroup))
                                    svod(n);
                            }
                        });
                        // Devices are written in child order. The loader does not depend on that
                        // order, because it looks each device id up in the cache.
                        foreach (TypeDevice dev in TypeDevices)
                        {
                            svod(dev);
                        }
                    }
                }
                return true;
            }
            catch (IOException)
            {
            }
            return false;
        }
        /// <summary>
        /// Загрузка модели из файла
        /// </summary>
        /// <param name="fileName">Имя файла, из которого будет загружена модель</param>
        /// <returns>true - модель загружена</returns>
        public bool ModelLoadFromFile(string fileName)
        {
            // Returns true whenever the file is read to its end without an IOException, even if no
            // value matched. A FormatException from int.Parse on a malformed string is not caught.
            try
            {
                using (var file = System.IO.File.OpenRead(fileName))
                {
                    using (var reader = new System.IO.BinaryReader(file))
                    {
                        int updidx = 0;
                        var fileVer = reader.ReadString();
                        // A file without the UPDATE SCRIPT header is read from the start with
                        // updidx 0, so its first string is taken as a device id.
                        if (fileVer.IndexOf("UPDATE SCRIPT ") == -1)
                        {
                            file.Position = 0;
                        }
                        else
                        {
                            // For UPDATE SCRIPT 3.3 this yields 3. Only a major number above 3
                            // switches to three-field device records.
                            updidx = int.Parse(fileVer.Split(' ')[2].Split('.')[0]);
                        }

                        Action<NodeConfig> svod = null;
                        svod = new Action<NodeConfig>(x =>
                        {
                            // The top-level call reads device ids until the end of the stream.
                            // Each known device then consumes its own records and those of its
                            // groups.
                            if (x == this)
                            {
                                while (reader.PeekChar() != -1)
                                {
                                    int kep = int.Parse(reader.ReadString());
                                    var current = GetDeviceByID(kep);
                                    if (null != current)
                                    {
                                        svod(current);
                                    }
                                    else
                                    {
                                        // For an unknown device a fixed number of strings is
                                        // skipped. With updidx 3 the loop runs for i = 0 and 1,
                                        // skipping two strings; above 3 it skips three.
                                        for (int i = 0; i <= (updidx > 3 ? 2 : 1); ++i)
                                            reader.ReadString();
                                    }
                                }
                            }
                            else if (x is TypeDevice)
                            {
                                while (reader.PeekChar() != -1)
                                {
                                    // plength is the index of the value field: 2 for
                                    // dev,param,value, and 3 when updidx is above 3.
                                    int plength = 2;
                                    if (updidx > 3)
                                    {
                                        plength = 3;
                                    }

                                    string buff = reader.ReadString();
                                    string[] arrStr = buff.Split(',');
                                    // A string is this device's record only if it has more than
                                    // plength fields and starts with the device id. A group header
                                    // such as 7,3 has two fields, fails the check and ends the
                                    // device's records.
                                    if (arrStr.Length > plength && int.Parse(arrStr[0]) == x.id)
                                    {
                                        var grpId = int.Parse(arrStr[1]);
                                        // arrStr[1] is first tried as the id of a direct parameter
                                        // of the device.
                                        var param = ((TypeDevice)x).Parametrs.FirstOrDefault(a => a.id == grpId);

                                        if (null == param)
                                        {
                                            var searchingGrp = (TypeDevice)x;
                                            TypeDeviceParameterGroup grp = null;
                                            // Otherwise the group of the device whose id is
                                            // arrStr[plength - 1] is searched for the parameter.
                                            // The loop makes one pass and then ends, whether or
                                            // not the parameter is found.
                                            while (searchingGrp != null && grpId != searchingGrp.id)
                                            {
                                                grp = searchingGrp.GroupsParametr.FirstOrDefault(
                                                    g => g.id == int.Parse(arrStr[plength - 1]));
                                                if (null == grp)
                                                {
                                                    break;
                                                }
                                                else
                                                {
                                                    param = grp.Parametrs.FirstOrDefault(a => a.id == grpId);
                                                    if (param == null)
                                                    {
                                                        searchingGrp = null;
                                                    }
                                                    else
                                                    {
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        if (null != param)
                                        {
                                            // The value field is parsed and stored. Records whose
                                            // parameter is not found are consumed and ignored.
                                            param.SupportDataInfo = int.Parse(arrStr[plength]);
                                        }
                                    }
                                    else
                                    {
                                        // Steps back over the string just read so the group branch
                                        // can read it again. The step is its byte count plus one
                                        // length byte, matching BinaryWriter's prefix for strings
                                        // under 128 bytes. For example, 7,3 is 3 bytes, so the
                                        // position moves back 4.
                                        reader.BaseStream.Position -= System.Text.Encoding.Default.GetBytes(buff).Length + 1;
                                        break;
                                    }
                                }
                                // Groups are visited in child order, which must match the order
                                // the save wrote them in, because each group expects its own
                                // header as the next string.
                                foreach (NodeConfig n in x.ChildNod.Where(a => a is TypeDeviceParameterGroup))
                                    svod(n);
                            }
                            else if (x is TypeDeviceParameterGroup)
                            {
                                // The header string is consumed even when it does not match this
                                // group, so the next group starts reading after it.
                                var buf = reader.ReadString();
                                string[] arrstr = buf.Split(',');
                                // A group's records are read only if its header carries the parent (device
                                // or group) id and the group id. Otherwise nothing for that group or
                                // its subgroups is applied.
                                if (arrstr.Length > 1 && int.Parse(arrstr[0]) == x.ParentNode.id
                                    && int.Parse(arrstr[1]) == x.id)
                                {
                                    while (reader.PeekChar() != -1)
                                    {
                                        var next = reader.ReadString();
                                        arrstr = next.Split(',');
                                        // A record needs five fields: grandparent, parent and
                                        // group ids matching this node, then the parameter id and
                                        // the value.
                                        if (arrstr.Length > 3

                                            && int.Parse(arrstr[0]) == x.ParentNode.ParentNode.id
                                            && int.Parse(arrstr[1]) == x.ParentNode.id
                                            && int.Parse(arrstr[2]) == x.id)
                                        {
                                            var param = ((TypeDeviceParameterGroup)x).Parametrs.FirstOrDefault(y => y.id == int.Parse(arrstr[3]));
                                            if (null != param)
                                            {
                                                param.SupportDataInfo = int.Parse(arrstr[4]);
                                            }
                                        }
                                        else
                                        {
                                            // The first string that is not this group's record is
                                            // pushed back for the next group or device.
                                            reader.BaseStream.Position -= System.Text.Encoding.Default.GetBytes(next).Length + 1;
                                            break;
                                        }
                                    }
                                    // Subgroups are read only after a matching header, in child
                                    // order.
                                    foreach (NodeConfig n in ((TypeDeviceParameterGroup)x).ChildNod.Where(pair => pair is TypeDeviceParameterGroup))
                                        svod(n);
                                }
                            }
                        });
                        // Starting at this collection selects the device-id loop.
                        svod(this);
                    }
                }

                return true;
            }
            catch (IOException)
            {
            }
            return false;
        }
        #endregion

        #region Создание скриптов обновления данных для таблиц с несколькими индексами
        /// <summary>
        /// Класс, содержащий в себе методы для создания скриптов обновления данных для перемещения устройств.
        /// </summary>
        public sealed class UpdateScriptWriter
        {
            /// <summary>
            /// Holds next-id counters for devices, groups and parameters, in that order. A slot at
            /// 0 or below is recomputed from the tree on its next read.
            /// </summary>
            private readonly int[] maxIndex;
            /// <summary>
            /// The script stays empty until the first _InsertScript call writes the header.
            /// </summary>
            private readonly System.Text.StringBuilder _SB;
            private readonly TypesDevice _Devices;
            /// <summary>
            /// All script text is produced here, in one pass over devices.TypeDevices. Afterwards
            /// callers only read Empty or call SaveToFile.
            /// </summary>
            public UpdateScriptWriter(TypesDevice devices)
            {
                _Devices = devices;
                maxIndex = new int[3];
                _SB = new System.Text.StringBuilder();

                var oldDevices = new System.Collections.Generic.List<int>();
                var oldParams = new System.Collections.Generic.List<int>();
                var oldGroups = new System.Collections.Generic.List<int>();
                foreach (var dev in devices.TypeDevices)
                {
                    int DevIndex = dev.id;
                    bool Changed = false;
                    Action AddToUpdate = () =>
                    {
                        if (Changed)
                        {
                            return;
                        }
                        Changed = true;
                    };
                    // A parameter with id 0 or below becomes an INSERT with the next parameter id.
                    // A positive id with IsChanged becomes an UPDATE keyed by id and device. An
                    // unchanged saved parameter writes nothing. The callback runs just before
                    // either statement, and a groupid of 0 or below writes NULL for grp.
                    Action<TypeDeviceParameter, Action, int> SaveParam = (param, nulacttion, groupid) =>
                    {
                        if (param.id <= 0)
                        {
                            if (null != nulacttion)
                                nulacttion();
                            // Text values go through SqlText and sit inside quotes in the format
                            // string. Passing isScript false keeps those quotes as apostrophes.
                            _InsertScript("INSERT INTO typ_property(id, typ_dev, nam, fiz, grp, can, val_3, typA) VALUES ( {0}, {1}, '{2}', '{3}',  {4}, '{5}', {6}, {7});", false,
                                ++ParamMaxIndex, DevIndex, SqlText(param.DisplayName), SqlText(Convert.ToString(param.ReaderId)), groupid > 0 ? groupid.ToString() : "NULL", SqlText(param.Comment), param.SupportDataInfo, param.SortOrder);
                        }
                        else
                        {
                            if (param.IsChanged)
                            {
                                if (null != nulacttion)
                                    nulacttion();
                                _InsertScript("UPDATE typ_property SET nam = '{0}', can = '{1}', val_3 = {2}, typA = {3}, fiz='{4}', grp={5} WHERE id = {6} AND typ_dev = {7}", false,
                                    SqlText(param.DisplayName), SqlText(param.Comment), param.SupportDataInfo, param.SortOrder, SqlText(Convert.ToString(param.ReaderId)),
                                    groupid > 0 ? groupid.ToString() : "NULL", param.id, DevIndex);
                            }
                        }
                    };
                    // A device id of 0 or below marks a device not yet stored. It gets the next
                    // free device id, which is then used as DevIndex for its parameters too.
                    if (DevIndex <= 0)
                    {
                        AddToUpdate();
                        // ++ on the property reads DeviceMaxIndex and stores one more. If the
                        // highest device id in the tree is 10, the getter computes 11, and 12 is
                        // stored and used.
                        DevIndex = ++DeviceMaxIndex;
                        // New device ids are collected for the DELETE ... IN statement that later
                        // replaces the header placeholder.
                        oldDevices.Add(DevIndex);
                        // Rows with this id or above are removed before the INSERT that follows.
                        _InsertScript("DELETE FROM typ_device WHERE id >= {0};", true, DevIndex);
                        _InsertScript("INSERT INTO typ_device(id, nam, can, dev_add) VALUES ( {0}, '{1}', '{2}', {3});", false,
                            DevIndex, SqlText(dev.DisplayName), SqlText(dev.Comment), dev.AdditionInfo);
                    }
                    else if (dev.IsChanged)
                    {
                        AddToUpdate();
                        // An empty format string appends a blank line before the UPDATE.
                        _InsertScript("");
                        _InsertScript("UPDATE typ_device SET nam = '{0}', can = '{1}', dev_add = {2} WHERE id = {3}", false,
                            SqlText(dev.DisplayName), SqlText(dev.Comment), dev.AdditionInfo, DevIndex);
                    }
                    // Direct parameters are saved with group id 0, so grp is written as NULL.
                    foreach (TypeDeviceParameter p in dev.Parametrs)
                    {
                        SaveParam(p, null, 0);
                    }
                    Action<TypeDeviceParameterGroup, int> SaveGroup = null;
                    // Top-level groups enter at level 2 and each subgroup one level deeper. At
                    // level 3 and deeper, the callback first replaces the parameter's typ_granichs
                    // rows with copies of the rows stored under its ReaderId.
                    SaveGroup = (grp, lvl) =>
                    {
                        foreach (TypeDeviceParameter p in grp.Parametrs)
                        {
                            SaveParam(p, () =>
                            {
                                if (lvl > 2)
                                {
                                    _InsertScript("DELETE FROM typ_granichs WHERE typ_property = {0};", false,
                                        p.id);
                                    _InsertScript("INSERT INTO typ_granichs SELECT {0}, vr_gr, vrgr FROM typ_granichs WHERE typ_property = {1};", false,
                                        p.id, p.ReaderId);
                                }
                            }, grp.id);

                        }
                        foreach (TypeDeviceParameterGroup subgroup in grp.GroupsParametr)
                            SaveGroup(subgroup, lvl + 1);
                    };

                    foreach (TypeDeviceParameterGroup grp in dev.GroupsParametr)
                    {
                        SaveGroup(grp, 2);
                    }
                }
                // The DELETE lists are built after all devices are processed. An empty list adds
                // nothing, so with no new devices the placeholder becomes an empty string.
                var scDel = new System.Text.StringBuilder();
                System.Action<System.Collections.Generic.List<int>, string, string> svoddel = (arr, a, b) =>
                {
                    if (arr.Count == 0)
                        return;
                    scDel.Append(a);
                    scDel.Append(string.Join(", ", arr));
                    scDel.Append(b);
                };
                svoddel(oldParams, "DELETE FROM typ_property WHERE typ_dev IN (", ");");
                svoddel(oldGroups, "DELETE FROM typ_group WHERE typ_dev IN (", ");");
                svoddel(oldDevices, "DELETE FROM typ_device WHERE id IN (", ");");
                // The placeholder sits in the header, so these DELETE statements come before every
                // generated statement. If nothing was generated, the builder has no placeholder
                // and Replace changes nothing.
                _SB.Replace("-<!DELETE>-", scDel.ToString());
            }

            /// <summary>
            /// Последний максимальный индекс соответствующих таблиц
            /// </summary>
            public int DeviceMaxIndex
            {
                get
                {
                    // For example, with device ids 3 and 10 in the tree, the first read stores 11.
                    // Later reads return the stored value while it is above 0.
                    if (maxIndex[0] <= 0)
                    {
                        maxIndex[0] = GetMaxIndexBySource(TypeNodeConfig.DeviceType);
                    }
                    return maxIndex[0];
                }
                private set { maxIndex[0] = value; }
            }

            /// <summary>
            /// Последний максимальный индекс соответствующих таблиц
            /// </summary>
            public int GroupMaxIndex
            {
                get
                {
                    if (maxIndex[1] <= 0)
                    {
                        maxIndex[1] = GetMaxIndexBySource(TypeNodeConfig.GroupParamDeviceType);
                    }
                    return maxIndex[1];
                }
                private set { maxIndex[1] = value; }
            }

            /// <summary>
            /// Последний максимальный индекс соответствующих таблиц
            /// </summary>
            public int ParamMaxIndex
            {
                get
                {
                    if (maxIndex[2] <= 0)
                    {
                        maxIndex[2] = GetMaxIndexBySource(TypeNodeConfig.ParametrDeviceType);
                    }
                    return maxIndex[2];
                }
                private set { maxIndex[2] = value; }
            }

            /// <summary>
            /// <c>true</c> - если скрипт обновлений пуст. То есть нет обновлений.
            /// </summary>
            public bool Empty { get { return _SB.Length <= 0; } }

            /// <summary>
            /// Экранирование апострофов в строковых значениях SQL.
            /// </summary>
            /// <param name="value">Исходное значение</param>
            /// <returns>Значение с удвоенными апострофами</returns>
            private static string SqlText(string value)
            {
                // Doubles apostrophes, so it's becomes it''s. Null stays null, and AppendFormat
                // then writes it as empty text.
                return value == null ? null : value.Replace("'", "''");
            }

            /// <summary>
            /// Добавление формулы обновлений в файл отображения обновлений.
            /// Формула отобразиться корректно только вставлена в файл-обновлений, опять же через метод 
            /// <see cref="SaveToFile(string)"/>
            /// </summary>
            /// <param name="script">Формула обновлений.</param>
            /// <param name="isScript"><c>true</c> - апострофы <c>'</c> в формуле заменяются на кавычки <c>"</c>;
            /// <c>false</c> - формула добавляется без замены.
            /// Параметры задаются в формате <c>{0}, {1} .... {n}</c>.
            /// </param>
            /// <param name="paramsAppend">Массив параметров.
            /// Смотри синтаксис параметра <paramref name="script"/>.</param>
            private void _InsertScript(string script, bool isScript = true, params object[] paramsAppend)
            {
                // A null script is treated as empty, which appends just a line break.
                script = script ?? string.Empty;
                // The header, with the TRUNCATE of dev_properties and the delete placeholder, is
                // written once, before the first statement.
                if (_SB.Length <= 0)
                {
                    _SB.AppendLine("/* Сгенерированно авоматически. */");
                    _SB.AppendLine("-- Обновление типов устройств");
                    _SB.AppendLine();
                    _SB.AppendLine("TRUNCATE TABLE dev_properties;");
                    _SB.AppendLine();
                    _SB.Append("-<!DELETE>-");
                }
                char[] chars = script.ToCharArray();
                // The swap is applied to the format text before formatting, so argument values
                // keep their apostrophes.
                if (isScript)
                {
                    // заменяем апострафы на ковычки
                    for (int i = 0; i < chars.Length; ++i)
                    {
                        if (chars[i] == '\'')
                        {
                            chars[i] = '\"';
                        }
                    }
                }
                // AppendFormat throws FormatException if the text holds a brace that is not a
                // valid placeholder.
                _SB.AppendFormat(new string(chars), paramsAppend);
                _SB.AppendLine();
            }

            /// <summary>
            /// Получить следующий свободный индекс;
            /// </summary>
            /// <param name="source">Тип конфигурации информации</param>
            /// <returns>Максимальный индекс узлов данного типа, увеличенный на единицу</returns>
            private int GetMaxIndexBySource(NodeConfig.TypeNodeConfig source)
            {
                var result = 0;
                // Considers every node that Utils.Navigator.ReqursiveLoopFix reaches from _Devices
                // with the matching NodeType. Nodes with id 0 or below never raise the result.
                Utils.Navigator.ReqursiveLoopFix(_Devices, node =>
                {
                    if (node.NodeType == source)
                    {
                        int id = node.id;
                        if (id > result)
                            result = id;
                    }
                });
                // Returns one more than the highest id, or 1 when no node matches.
                return (result + 1);
            }

            /// <summary>
            /// Сохранить информацию в файл.
            /// </summary>
            /// <param name="fileName">Имя файла сохранения</param>
            public bool SaveToFile(string fileName)
            {
                try
                {
                    // UTF8Encoding(false) writes no byte order mark. The file is overwritten, and
                    // only IOException yields false.
                    using (var file = new System.IO.StreamWriter(fileName, false, new System.Text.UTF8Encoding(false)))
                    {
                        file.Write(_SB.ToString());
                    }
                    return true;
                }
                catch (IOException)
                {
                }
                return false;
            }
        }

        #endregion
    }
}
