using ConvertorsEdit;
using Storgs;
using System;
using System.Linq;
using System.Collections;

namespace BDConfigTepl.Dictionary
{
	/// <summary>
	/// Класс представляет собой коллекцию типов измерительных каналов. 
	/// Коллекция содержит экземпляры объектов <see cref="BDConfigTepl.Dictionary.TypeSensor"/>.
	/// </summary>
	[Serializable()]
	[System.ComponentModel.TypeConverter(typeof(UserNodeConverter))]
    public class TypesSensor:NodeConfig
	{
        /// <summary>
        /// Maps a sensor type id to its TypeSensor. Only RefreshCacheTypeSensor fills it.
        /// NewTypeSensor and GetNodeBase do not, so after adding children the cache is stale until
        /// it is refreshed.
        /// </summary>
        private Hashtable htcacheTypeSensor = new Hashtable();

        public TypesSensor()
			: base(TypeNodeConfig.SensorsType)
		{
            id = 0;
		    htcacheTypeSensor = new Hashtable();
		}

        /// <summary>
        /// Родительский узел словаря.
        /// </summary>
        public DictionariesNode ParentDictonary
        {
            get
            {
                return ((DictionariesNode)(object)ParentNode);
            }
        }

		/// <summary>
		/// Массив типов измерительных каналов.
		/// </summary>
		public TypeSensor[] TypeSensor
		{
			get
			{
				return (m_Childs.Cast<TypeSensor>().ToArray());
			}
		}

	    /// <summary>
	    /// Обновляет кеширование связи id->TypeSensor
	    /// </summary>
	    public void RefreshCacheTypeSensor()
	    {
	        // The cache is rebuilt from scratch, so entries for removed children do not survive a
	        // refresh.
	        htcacheTypeSensor.Clear();
	        foreach (TypeSensor typeSensor in m_Childs)
	        {
	            // Children with id 0 or less are never cached. Hashtable.Add throws on a key
	            // already present, so two children sharing a positive id make the refresh fail.
	            if (typeSensor.id > 0)
	            {
	                htcacheTypeSensor.Add(typeSensor.id, typeSensor);
	            }
	        }
	    }

	    /// <summary>
	    /// Returns null for an id that is not cached, including ids of 0 or less.
	    /// </summary>
	    public TypeSensor GetCacheTypeSensor(int idTypeSensor)
	    {
            return (htcacheTypeSensor[idTypeSensor] as TypeSensor);
	    }

        /// <summary>
        /// Добавляет в коллекцию типов измерительных каналов новый <see cref="BDConfigTepl.Dictionary.TypeSensor"/>.
        /// </summary>
        /// <returns>
        /// Добавленный экземпляр объекта <see cref="BDConfigTepl.Dictionary.TypeSensor"/>.
        /// </returns>
        public TypeSensor NewTypeSensor()
		{
			TypeSensor mpar = new TypeSensor();
			AddChild(mpar);

			return mpar;
		}        
       
        /// <summary>
        /// Добавляет в коллекцию типов измерительных каналов новый <see cref="BDConfigTepl.Dictionary.TypeSensor"/> с заранее рассчитанными параметрами.
        /// </summary>
        /// <param name="idtyp">Код добавляемого типа измерительного канала.</param>
        /// <param name="name">Наименование добавляемого типа измерительного канала.</param>
        /// <param name="comment">Комментарий добавляемого типа измерительного канала.</param>
        /// <param name="a">Коэффициент А для добавляемого типа измерительного канала.</param>
        /// <param name="b">Коэффициент B для добавляемого типа измерительного канала.</param>
        /// <param name="c">Коэффициент C для добавляемого типа измерительного канала.</param>
        /// <returns>
        /// Добавленный экземпляр объекта <see cref="BDConfigTepl.Dictionary.TypeSensor"/>.
        /// </returns>
        public TypeSensor NewTypeSensor(int idtyp, string name, string comment, float a, float b, float c)
		{
            TypeSensor mpar = new TypeSensor(idtyp, name, comment, a, b, c);
			AddChild(mpar);

			return mpar;
		}        

		/// <summary>
		/// Реализация метода заполнения узла узла типов измерительных каналов конфигурационной БД. 
		/// </summary>
        /// <param name="bdconnect"><see cref="Storgs.ConnectBDConfig"/> подключению к конфигурационной БД.</param>
		/// <returns><see cref="Storgs.StorageResponce"/> результат выполнения запроса к конфигурационной БД.</returns>
		public override StorageResponce GetNodeBase(ConnectBDConfig bdconnect)
		{
			StorageResponce sr = StorageResponce.Ok;
			// With a null connection nothing is loaded, the stored connection is kept, and Ok is
			// returned.
			if (bdconnect != null)
			{
                _BDConnect = bdconnect;
                DSSensorTypes.TypeSensorDataTable table = _BDConnect.GetTypesSensor();

				if (table != null)
				{
					if (table.Count > 0)
					{
						for (int i = 0; i < table.Count; i++)
						{
						    // Null coefficients and comments are written into the row first,
						    // because the typed row accessors used below throw on DBNull. The
						    // defaults are A = 0, B = 1, C = 0 and an empty comment.
						    if (table[i].IsANull()) table[i].A = 0; 
						    if (table[i].IsBNull()) table[i].B = 1;
						    if (table[i].IsCNull()) table[i].C = 0;
						    if (table[i].IsCommentNull()) table[i].Comment = string.Empty;

                            // The children are added without refreshing the id cache.
                            NewTypeSensor((int)table[i].sen_id, table[i].Name, table[i].Comment, table[i].A, table[i].B, table[i].C);
						}
					}
				}
				else
					sr = StorageResponce.FailQueryToDB;
			}

			return sr;
		}
	}
}
