/*
 * Holds the resource types of the configuration tree, built from one flat table where each row is
 * a parameter carrying its resource (idres) and group (nres). GetNodeBase walks the rows in order.
 * It reuses the previous resource and group while consecutive rows repeat them and creates new
 * ones when they change. Every node is recorded in three lookup caches. The cache getters throw
 * for unknown keys, and the caches persist until ClearCacheResourseParametr empties them.
 */
using System;
using System.Linq;
using System.Data;

namespace BDConfigTepl.Dictionary
{
    /// <summary>
    /// Типы ресурса устройства
    /// </summary>
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(ConvertorsEdit.NodeConverterBase))]
    public class TypesResource : NodeConfig
    {
        System.Collections.Generic.Dictionary<int,
            TypeResourceParameter> _CacheResourseParametr
            = new System.Collections.Generic.Dictionary<int, TypeResourceParameter>();
        /// <summary>
        /// Keyed by group name only, so same-named groups under different resources overwrite each
        /// other; the last one loaded stays.
        /// </summary>
        System.Collections.Generic.Dictionary<string,
            TypeResourceGroup> _CacheResourseGroup
            = new System.Collections.Generic.Dictionary<string, TypeResourceGroup>();
        System.Collections.Generic.Dictionary<int,
            TypeResource> _CacheResourse
            = new System.Collections.Generic.Dictionary<int, TypeResource>();

        /// <summary>
        /// Конструктор
        /// </summary>
        public TypesResource()
            : base(NodeConfig.TypeNodeConfig.ResoursesType)
        {
            id = 0;
        }

        /// <summary>
        /// Предок Дочернего элемента Справочник.
        /// </summary>
        public DictionariesNode ParentDictonary
        {
            get
            {
                return ((DictionariesNode)ParentNode);
            }
        }

        /// <summary>
        /// Типы ресурсов из связанного файла конфигурации.
        /// </summary>
        public TypeResource[] TypeResource
        {
            get
            {
                // Cast throws InvalidCastException if any child is not a TypeResource.
                return m_Childs.Cast<TypeResource>().ToArray();
            }
        }

        #region Кэш ресурсв
        /// <summary>
        /// Получение ресурса из кэша по ID
        /// </summary>
        /// <param name="id">ID Ресурса</param>
        /// <returns>Ресурс из кэша</returns>
        public TypeResourceParameter GetCacheResourseParametr(int id)
        {
            // A missing id throws KeyNotFoundException rather than returning null.
            return _CacheResourseParametr[id];
        }

        /// <summary>
        /// Получение группы ресурсов из кэша по имени
        /// </summary>
        /// <param name="name">Имя группы ресурсов</param>
        /// <returns>Группа песурсов из кэша</returns>
        public TypeResourceGroup GetCacheResourseGroup(string name)
        {
            // An unknown name also throws KeyNotFoundException.
            return _CacheResourseGroup[name];
        }

        /// <summary>
        /// Получение ресурса из кэша по ID
        /// </summary>
        /// <param name="id">ID ресурса</param>
        /// <returns>Ресурс из кэша</returns>
        public TypeResource GetCacheResourse(int id)
        {
            return _CacheResourse[id];
        }

        /// <summary>
        /// Обнуляет все кэши ресурса
        /// </summary>
        public void ClearCacheResourseParametr()
        {
            // Only the caches are emptied; the resource children stay in the tree.
            _CacheResourseParametr.Clear();
            _CacheResourseGroup.Clear();
            _CacheResourse.Clear();
        }
        #endregion
        #region Создание, добавление узлов

        /// <summary>
        /// Создать новый тип
        /// </summary>
        public TypeResource NewTypeResource()
        {
            TypeResource Resource = new TypeResource();
            AddChild(Resource);
            return Resource;
        }

        /// <summary>
        /// Создать новый тип
        /// </summary>
        public TypeResource NewTypeResource(long idtyp, string name, string icon_data, string comment = "")
        {
            TypeResource Resource = new TypeResource(idtyp, name, icon_data, comment);
            AddChild(Resource);
            return Resource;
        }
        #endregion

        /// <summary>
        /// Метод чтения конкретного объекта БД.
        /// </summary>
        /// <param name="bdconnect">Объект соединения с БД</param>
        /// <returns>Код выполнения</returns>
        public override Storgs.StorageResponce GetNodeBase(ConnectBDConfig bdconnect)
        {
            Storgs.StorageResponce result =
                Storgs.StorageResponce.OK;
            if (null != bdconnect)
            {
                // The caches are not cleared here. Loading again without
                // ClearCacheResourseParametr throws ArgumentException at the first parameter id
                // already cached.
                _BDConnect = bdconnect;

                DataTable tblData = _BDConnect.GetTypesResource();
                if (null != tblData)
                {
                    if(tblData.Rows.Count > 0)
                    {
                        int i = 0;

                        // The first row is handled on its own, with no previous resource or group,
                        // so both are created from it.
                        DataRow curRow = tblData.Rows[i];
                        TypeResource TRes = GetOrCreateResource(curRow, null);
                        TypeResourceGroup TRGr = GetOrCreateGroup(curRow, null, TRes);
                        // Field<int>("id") throws if id is null, while can and dis go through
                        // SafeValue.
                        TypeResourceParameter TRPa = TRGr.NewTypeResourceParameter(curRow.Field<int>("id"), curRow.Field<string>("nam"),
                                        Utils.Db.SafeValue<string>(curRow["can"]), Utils.Db.SafeValue<string>(curRow["dis"]));
                        _CacheResourseParametr.Add(TRPa.id, TRPa);
                        _CacheResourseGroup[TRGr.DisplayName] = TRGr;
                        _CacheResourse[TRes.id] = TRes;
                        i++;
                        // Each later row is compared with the previous one. For rows (idres 1,
                        // nres A), (1, A), (1, B), (2, B), this yields resource 1 with groups A
                        // and B, and resource 2 with its own group B. The group cache then holds
                        // resource 2's B under the name B.
                        for(;i < tblData.Rows.Count; i++)
                        {
                            curRow = tblData.Rows[i];
                            TRes = GetOrCreateResource(curRow, TRes);
                            TRGr = GetOrCreateGroup(curRow, TRGr, TRes);
                            TRPa = TRGr.NewTypeResourceParameter(curRow.Field<int>("id"), curRow.Field<string>("nam"),
                                            Utils.Db.SafeValue<string>(curRow["can"]), curRow.Field<string>("dis"));
                            _CacheResourseParametr.Add(TRPa.id, TRPa);
                            // Group and resource caches are also filled from the first row.
                            _CacheResourseGroup[TRGr.DisplayName] = TRGr;
                            _CacheResourse[TRes.id] = TRes;
                        }
                    }
                } else
                    result = Storgs.StorageResponce.DataBaseIsWrong;
            }
            else
                result = Storgs.StorageResponce.DataBaseIsWrong;
            return result;
        }
        #region Заполнение групп и ресурсов
        private TypeResourceGroup GetOrCreateGroup(DataRow row, TypeResourceGroup group, TypeResource resource)
        {
            // A new group is made when there is none yet, when the resource changed, or when nres
            // differs from the current group's name.
            if (IsNull(group))
            {
                group = resource.NewTypeResourceGroup(row.Field<string>("nres"));
            }
            else if (resource.id == group.ParentTypeResource.id)
            {
                if (!IsSameGroup(row, group))
                {
                    group = resource.NewTypeResourceGroup(row.Field<string>("nres"));
                }
            }
            else
            {
                group = resource.NewTypeResourceGroup(row.Field<string>("nres"));
            }
            return group;
        }

        private bool IsSameGroup(DataRow row, TypeResourceGroup group)
        {
            // Compares nres with the group's DisplayName ordinally and case-sensitively.
            return row.Field<string>("nres") == group.DisplayName;
        }

        private TypeResource GetOrCreateResource(DataRow row, TypeResource resource)
        {
            // Only the previous resource is compared, so a resource whose rows are not contiguous
            // is created again as a second child with the same id.
            if (IsNull(resource))
            {
                resource = NewTypeResource(row.Field<int>("idres"), row.Field<string>("resnam"),
                        Utils.Db.SafeValue<string>(row["ikon"]), Utils.Db.SafeValue<string>(row["rescan"]));
            }
            else if (!IsSameResource(row, resource))
            {
                resource = NewTypeResource(row.Field<int>("idres"), row.Field<string>("resnam"),
                        Utils.Db.SafeValue<string>(row["ikon"]), Utils.Db.SafeValue<string>(row["rescan"]));
            }
            return resource;
        }

        private bool IsSameResource(DataRow row, TypeResource resource)
        {
            return row.Field<int>("idres") == resource.id;
        }

        private bool IsNull(object value)
        {
            return value == null;
        } 
        #endregion
    }
}
