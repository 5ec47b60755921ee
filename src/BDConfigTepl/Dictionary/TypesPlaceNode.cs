/*
 * Holds the installation-place types of the configuration tree. GetNodeBase creates one
 * TypePlaceNode child per database row and lets each child load itself. It then attaches the
 * additional properties, read in one query for all types. A separate id lookup table is filled
 * only by RefreshCachTypePlace, so CacheTypePlace returns null for every id until that method runs
 * after loading.
 */
using System;
using System.Linq;

namespace BDConfigTepl.Dictionary
{
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(ConvertorsEdit.NodeConverterBase))]
    public class TypesPlaceNode : NodeConfig
    {
        private System.Collections.Hashtable htCacheTypePlace =
            new System.Collections.Hashtable();
        /// <summary>
        /// Конструктор
        /// </summary>
        public TypesPlaceNode()
            : base(NodeConfig.TypeNodeConfig.PlacesType)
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
        /// Типы мест установки из связанного файла конфигурации.
        /// </summary>
        public TypePlaceNode[] TypePlaces
        {
            get
            {
                // Cast, unlike OfType, throws InvalidCastException if any child is not a
                // TypePlaceNode.
                return m_Childs.Cast<TypePlaceNode>().ToArray();
            }
        }

        /// <summary>
        /// Рефрешит кеш свойств типов места установок
        /// </summary>
        public void RefreshCachTypePlace()
        {
            // Rebuilds the table from scratch and refreshes each child's property cache.
            // Hashtable.Add throws ArgumentException if two children share an id.
            htCacheTypePlace.Clear();
            foreach (TypePlaceNode type in this.ChildNod)
            {
                type.AdditionProperties.RefrashCacheTypeAdditionalPropertys();
                htCacheTypePlace.Add(type.id, type);  
            }
        }

        /// <summary>
        /// Быстрый доступ к свойствам по типу места выставок
        /// </summary>
        /// <param name="idtyp"> ID типа</param>
        /// <returns>Возвращает тип места установки с ID idtyp</returns>
        public TypePlaceNode CacheTypePlace(int idtyp)
        {
            // The Hashtable indexer returns null for a missing key, so an unknown id gives null
            // rather than an exception.
            return htCacheTypePlace[idtyp] as TypePlaceNode;  
        }

        /// <summary>
        /// Создать новый тип
        /// </summary>
        public TypePlaceNode NewTypePlace()
        {
            TypePlaceNode place = new TypePlaceNode();
            AddChild(place);
            return place;
        }

        /// <summary>
        /// Создать новый тип
        /// </summary>
        public TypePlaceNode NewTypePlace(int idtyp, string name, string comment, string icon)
        {
            TypePlaceNode place = new TypePlaceNode(idtyp, name, comment, icon);
            AddChild(place);
            return place;
        }

        /// <summary>
        /// Метод чтения конкретного объекта БД.
        /// </summary>
        /// <param name="bdconnect">Объект соединения с БД</param>
        /// <returns>Код выполнения</returns>
        public override Storgs.StorageResponce GetNodeBase(ConnectBDConfig bdconnect)
        {
            Storgs.StorageResponce result =
                Storgs.StorageResponce.OK;
            if (bdconnect != null)
            {
                _BDConnect = bdconnect;

                System.Data.DataTable tblData = _BDConnect.GetTypesPlace();
                if (tblData != null)
                {
                    // An empty table returns OK with no children added and no property query.
                    if (tblData.Rows.Count > 0)
                    {
                        for (int i = 0; i < tblData.Rows.Count; i++)
                        {
                            var row = tblData.Rows[i];
                            TypePlaceNode place = this.NewTypePlace(Utils.Db.SafeValue<int>(row["idtyp"]), Utils.Db.SafeValue<string>(row["nam"]), 
                                Utils.Db.SafeValue<string>(row["can"]), Utils.Db.SafeValue<string>(row["ikon"]));
                            place.GetNodeBase(_BDConnect);
                        }
                        // Properties are read once with argument -1 and filtered per type by idtyp
                        // below.
                        System.Data.DataTable tabaddprop = _BDConnect.GetPropertyTypePlc(-1);
                        // A null property table sets DataBaseIsWrong but keeps the place types
                        // already created.
                        if (tabaddprop != null)
                        {
                            // Row i is paired with TypePlaces[i]. This relies on the first loop
                            // having created the children in row order, with no earlier children
                            // present.
                            for (int i = 0; i < tblData.Rows.Count; i++)
                            {
                                string filter = string.Format("idtyp={0}",
                                    Utils.Db.SafeValue<int>(tblData.Rows[i]["idtyp"]));
                                foreach (System.Data.DataRow row in tabaddprop.Select(filter))
                                {
                                    if (row.IsNull("nam"))
                                        row["nam"] = string.Empty;
                                    if (row.IsNull("can"))
                                        row["can"] = string.Empty;
                                    if (row.IsNull("val"))
                                        row["val"] = string.Empty;
                                    // A missing val_2 becomes the default TypeValueBD as an
                                    // integer string, so the int.Parse below always gets a number.
                                    // A missing val_4 becomes false.
                                    if(row.IsNull("val_2"))
                                        row["val_2"] = ((int)default(TypeValueBD)).ToString();
                                    if(row.IsNull("val_4"))
                                        row["val_4"] = false;
                                    // Dots in val are replaced with commas before the value is
                                    // stored, so 1.5 becomes 1,5.
                                    string val = row["val"].ToString().Replace('.', ',');
                                    TypePlaces[i].AdditionProperties.NewPropertyTypePlace((int)row["id"], row["nam"].ToString(), row["can"].ToString(), val,
                                         (TypeValueBD)int.Parse(row["val_2"].ToString()), (bool)row["val_4"]);

                                }
                            }
                        } 
                        else
                            result = Storgs.StorageResponce.DataBaseIsWrong;
                    }
                }
                else
                    result = Storgs.StorageResponce.DataBaseIsWrong;
            }
            else
                result = Storgs.StorageResponce.DataBaseIsWrong;
            return result;
        }
    }
}
