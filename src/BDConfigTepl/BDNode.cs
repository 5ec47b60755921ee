/*
 * Represents one configuration database as a tree node. It holds its connection settings in a
 * BDInfo and owns a BDConnectPostGre1 that is created in the constructor. Connect closes and
 * reopens that connection, then GetNodeBase builds the children in a fixed order: dictionaries,
 * places, point links, global patterns and global settings. Connect then adds the starter branch
 * and sorts. The connection's object caches are filled while places load, read by
 * LoadPointReadAll, and cleared afterwards. ConnectToStarter loads only the starter, and Clouse
 * closes the connection and drops all children.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using BDConfigTepl.Dictionary;
using ConvertorsEdit;
using Logging;
using Storgs;

namespace BDConfigTepl
{
    /// <summary>
    /// Представляет базу данных конфигурации и всю зависимую информацию о ней
    /// </summary>
    [TypeConverterAttribute(typeof(BDNodeConvertor))]
    public class BDNode : NodeConfig
    {
        public const int WEIGHT_MEDIUM = 100;

        bool m_loaded;
        int m_weight;
        int m_processedNodeCount;
        DictionariesNode m_dictionaries;
        Assessment.Nodes m_places;
        GlobalSettingsNode m_globalsettings;
        StarterNode m_starter;

        public BDNode() : this(TypeNodeConfig.BD)
        {
            id = 0;
        }

        /// <summary>
        /// Starts as an empty BDInfo so BdIndo is non-null on a default node. BDNode(BDInfo)
        /// replaces it with the caller's object.
        /// </summary>
        BDInfo m_BdIndo = new BDInfo();

        /// <summary>
        /// Maps a device type to its parameter patterns. ReloadGlobalPatterns rebuilds it and puts
        /// the pseudo-entry with id -255 at the head of each list.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, List<BasePattern>> global_patterns = new System.Collections.Generic.Dictionary<int, List<BasePattern>>();

        /// <summary>
        /// Создаёт узел базы данных с заданными параметрами
        /// </summary>
        /// <param name="bdinfo">Параметры базы данных</param>
        public BDNode(BDInfo bdinfo)
            : this(TypeNodeConfig.BD)
        {
            m_BdIndo = bdinfo;
        }

        /// <summary>
        /// Every constructor chains here, so each node gets its own BDConnectPostGre1 connection
        /// object.
        /// </summary>
        public BDNode(TypeNodeConfig _typnode)
            : base(_typnode)
        {
            id = 0;
            _BDConnect = new BDConnectPostGre1();
        }

        #region Параметры

        /// <summary>
        /// Weight and ProcessedNodeCount hold meaningful values only while GetNodeBase runs,
        /// because its finally block calls Init and resets both to zero.
        /// </summary>
        public int Weight
        {
            get
            {
                return m_weight;
            }
            set
            {
                m_weight = value;
            }
        }

        public int ProcessedNodeCount
        {
            get
            {
                return m_processedNodeCount;
            }
            set
            {
                m_processedNodeCount = value;
            }
        }


        /// <summary>
        /// Returns false instead of throwing when there is no connection object. BDConnection below
        /// has no such check.
        /// </summary>
        public bool Connected
        {
            get
            {
                if (_BDConnect == null)
                    return false;
                else
                    return _BDConnect.Connected;
            }
        }

        /// <summary>
        /// Возвращает True если база данных была загружена
        /// </summary>
        public bool Loaded
        {
            get
            {
                return m_loaded;
            }
        }

        public BDsNode ParentBDS
        {
            get
            {
                return (BDsNode)ParentNode;
            }
        }

        public IDbConnection BDConnection
        {
            get
            {
                return _BDConnect.BDConnection;
            }
        }

        public ConnectBDConfig bdconnect
        {
            get
            {
                return _BDConnect;
            }
        }

        [AtrebuteTaget((int)PropertyNames.NameProperty.BDDisplayName)]
        [Category("Подключение к базе")]
        [ReadOnly(true)]
        public override string DisplayName
        {
            get
            {
                return BdIndo.ConnectBase.bdName;
            }
            // The change argument is built before the name is stored. Listeners are notified only
            // after BdIndo.ConnectBase.bdName holds the new value.
            set
            {
                PropertyChangeArg pcargs = new PropertyChangeArg((int)PropertyNames.NameProperty.BDDisplayName, value, true);
                BdIndo.ConnectBase.bdName = value;
                OnChangProperty(pcargs);
            }
        }
        #endregion

        void Init()
        {
            Weight = 0;
            ProcessedNodeCount = 0;
        }

        /// <summary>
        /// Подключает и загружает всю базу целиком
        /// </summary>
        public StorageResponce Connect()
        {
            // The existing connection is closed first so each call starts from a fresh connect. If
            // connecting fails, that result is returned and nothing is loaded. If GetNodeBase
            // fails, the method returns early, before the starter is added and before sorting.
            if (_BDConnect != null)
            {
                _BDConnect.Close();

                StorageResponce rezult;
                rezult = _BDConnect.Connect(m_BdIndo.ConnectBase);
                if (rezult == StorageResponce.OK)
                {
                    rezult = GetNodeBase(_BDConnect);
                    if (rezult != StorageResponce.OK)
                        return rezult;
                    LoadStarterNode();
                    Sort();
                }
                return rezult;
            }
            return StorageResponce.Error;
        }

        /// <summary>
        /// Подключается к узлу и оставляет только ветвь стартера 
        /// </summary>
        public StorageResponce ConnectToStarter()
        {
            // Skips GetNodeBase, so Dictionaries, Places and GlobalSettings keep their previous
            // values (null on a fresh node) and Loaded is unchanged.
            if (_BDConnect != null)
            {
                _BDConnect.Close();

                StorageResponce rezult;
                rezult = _BDConnect.Connect(m_BdIndo.ConnectBase);
                if (rezult == StorageResponce.OK)
                {
                    LoadStarterNode();
                }
                return rezult;
            }
            return StorageResponce.Error;
        }

        /// <summary>
        /// Перезагружает глобальные шаблоны устройств.
        /// </summary>
        /// <param name="db_connection">Подключение к базе конфигурации</param>
        public void ReloadGlobalPatterns(ConnectBDConfig db_connection)
        {
            // Rows are grouped by device type. For rows (type 5, id 10), (type 5, id 11) and (type
            // 7, id 12), the result is {5: [-255, 10, 11], 7: [-255, 12]}. Field<int> throws on a
            // DBNull cell.
            global_patterns.Clear();
            DataTable parameters = db_connection.GetDbPatterns();
            for (int i = 0; i < parameters.Rows.Count; i++)
            {
                int type_dev = parameters.Rows[i].Field<int>(GlobalTegBD.csTypedevice);

                // если шаблона еще нет, то добавим его
                List<BasePattern> bpllist;
                if (global_patterns.ContainsKey(type_dev))
                {
                    bpllist = global_patterns[type_dev];
                }
                else
                {
                    bpllist = new List<BasePattern>();
                    bpllist.Add(new BasePattern() { id = -255, name = "Параметры канала связи" });
                    global_patterns.Add(type_dev, bpllist);
                }

                bpllist.Add(new BasePattern()
                {
                    id = parameters.Rows[i].Field<int>(GlobalTegBD.csIDParameterTypeDevice),
                    name = parameters.Rows[i].Field<string>(GlobalTegBD.csNameParameterTypeDev)
                });
            }
        }

        /// <summary>
        /// Читает структуру данных из базы конфигурации
        /// </summary>
        /// <param name="_bdconnect">Подключение к базе конфигурации</param>
        ///<returns>Возвращает StorageResponce</returns>
        public override StorageResponce GetNodeBase(ConnectBDConfig _bdconnect)
        {

            // Dictionaries load first because the Assessment.Nodes constructor takes
            // m_dictionaries. LoadPointReadAll reads CacheResourseParametrAll and CacheDeviceAll,
            // so it runs after places load and before those caches are cleared.
            Init();
            StorageResponce res;
            try
            {
                // Cоздадим и загрузим информацию о справочниках
                m_dictionaries = new DictionariesNode();
                AddChild(m_dictionaries);
                res = m_dictionaries.GetNodeBase(_bdconnect);
                if (res == StorageResponce.OK)
                {
                    // Очистим кеш закачанных объектов
                    _bdconnect.CacheResourseParametrAll.Clear();
                    _bdconnect.CacheDeviceAll.Clear();

                    // Инициализируем PreparedStatements
                    _bdconnect.Prepea_CachParaResPlc();
                    _bdconnect.Prepea_CachSensorTab();
                    _bdconnect.Prepea_CachTaskTab();
                    _bdconnect.Prepea_CachTaskUSPDTab();

                    // Вычислим размер базы методом получения количества записей в таблицах
                    Weight = _bdconnect.GetDatabaseWeight();

                    // Cоздадим и загрузим структуру конфигурации базы
                    m_places = new Assessment.Nodes(m_dictionaries);
                    AddChild(m_places);

                    // The timing is only logged. The load result stays in res.
                    DateTime loadStart = DateTime.Now;
                    res = m_places.GetNodeBase(_bdconnect);
                    DateTime loadEnd = DateTime.Now;
                    Logger.AddMessage("Прочитано объектов за " +
                    (new TimeSpan(loadEnd.Ticks - loadStart.Ticks)).TotalMilliseconds.ToString() + " миллисекунд");


                    // Создадим список всех каналов и точек
                    if (res == StorageResponce.OK)
                    {
                        // The return value of LoadPointReadAll is ignored, so res still reflects
                        // the places load.
                        LoadPointReadAll();
                    }


                    // Уничтожим кеш с закачанными объектами
                    _bdconnect.CacheResourseParametrAll.Clear();
                    _bdconnect.CacheDeviceAll.Clear();
                    _bdconnect.CachSensorTab.Clear();
                    _bdconnect.CachTaskTab.Clear();
                    _bdconnect.CachTaskUSPDTab.Clear();
                    _bdconnect.CacheTabeParamResPlc.Clear();

                    Logger.AddMessage("Переходим к загрузке Global patterns.");

                    // загрузим глобальные шаблоны
                    ReloadGlobalPatterns(_bdconnect);

                    if (res == StorageResponce.OK)
                    {
                        m_globalsettings = new GlobalSettingsNode();
                        AddChild(m_globalsettings);
                        res = m_globalsettings.GetNodeBase(_bdconnect);
                    }
                }
                // m_loaded becomes true whenever no exception escapes, even if a step returned a
                // non-OK result. Callers must check the returned value.
                m_loaded = true;
                Logger.AddMessage("База конфигурации считана.");
            }
            finally
            {
                Init();
            }
            return res;
        }

        /// <summary>
        /// Закрывает соединение с базой и удаляет всю структуру и информацию о ней
        /// </summary>
        public void Clouse()
        {
            // Exceptions from Close are swallowed so that InitCommand, ClearChild and the flag
            // reset still run. The fields m_dictionaries, m_places, m_globalsettings and m_starter
            // are not reset here.
            try
            {
                _BDConnect.Close();
            }
            catch (Exception)
            {
            }
            _BDConnect.InitCommand();
            ClearChild();
            m_loaded = false;
        }

        /// <summary>
        /// Возвращает информацию об базе данных
        /// </summary>
        public BDInfo BdIndo
        {
            get
            {
                return m_BdIndo;
            }
        }

        /// <summary>
        /// Возвращает рабочую ветку справочников изо всей коллекции базы
        /// </summary>
        public DictionariesNode Dictionaries
        {
            get
            {
                return m_dictionaries;
            }
        }

        /// <summary>
        /// Возвращает рабочую ветку с объектами изо всей коллекции базы
        /// </summary>
        public Assessment.Nodes Places
        {
            get
            {
                return m_places;
            }
        }

        /// <summary>
        /// Возвращает глобальные настройки
        /// </summary>
        public GlobalSettingsNode GlobalSettings
        {
            get
            {
                return m_globalsettings;
            }
        }

        /// <summary>
        /// Возвращает Стартер конфигурации
        /// </summary>
        public StarterNode Starter
        {
            get
            {
                return m_starter;
            }
        }


        /// <summary>
        /// Загружает настройки стартера
        /// </summary>
        void LoadStarterNode()
        {
            // Each call creates a new StarterNode on the current connection and adds it as a
            // child.
            m_starter = new StarterNode(_BDConnect);
            AddChild(m_starter);
        }


        /// <summary>
        /// Сохраняет все изменения в базу.
        /// </summary>
        public StorageResponce Save()
        {
            return _BDConnect.Save(this);
        }

        public class BasePattern
        {
            public int id;
            public string name;
        }

        /// <summary>
        ///  Читает все точки всех устройств автоматизации  и 
        ///  заносит их в коллекцию
        /// </summary>
        public StorageResponce LoadPointReadAll()
        {
            // For each point row, the resource parameter and the device are looked up in the
            // caches filled during the places load. The device subtree is then walked for a device
            // parameter whose NumberParametr matches the row. When all three are found, the point
            // id and that parameter are written into rp.PointNod. Rows with a missing piece are
            // logged and skipped. Only a null table gives Error.
            DataTable _table = bdconnect.GetPointReadAll();
            if (_table == null)
                return StorageResponce.Error;

            foreach (DataRow row in _table.Rows)
            {
                int id_point, id_rp, id_dp, numbvar;
                // The direct (int) casts throw on a DBNull cell.
                id_point = (int)row[GlobalTegBD.csIDPoint];
                id_dp = (int)row[GlobalTegBD.csIDDeviceparameters];
                numbvar = (int)row[GlobalTegBD.csNumberParameters];
                id_rp = (int)row[GlobalTegBD.csIDResourceparameter];

                Assessment.ResourceParameter rp;
                if (!bdconnect.CacheResourseParametrAll.TryGetValue(id_rp, out rp))
                {
                    Logger.Warn(string.Format("Не найден ресурс id_pressparameter ={0} id_para={1}", id_point, id_rp));
                    continue;
                }

                DeviceNode devnod;
                if (!bdconnect.CacheDeviceAll.TryGetValue(id_dp, out devnod))
                {
                    // есть текущие объекты с несуществующим устройством
                    Logger.Warn(string.Format("Не найден id_pressparameter ={0} id_device={1}", id_point, id_dp));
                    continue;
                }

                DeviceParametr _dps;

                _dps = null;

                // The callback stores the first match in _dps and returns false. It returns true
                // for every other node.
                Utils.Navigator.ReqursiveLoop(devnod, delegate (NodeConfig node)
                {
                    if (node.NodeType == NodeConfig.TypeNodeConfig.ParametrDevice)
                    {
                        DeviceParametr _cdp = (DeviceParametr)node;
                        if (_cdp.NumberParametr == numbvar)
                        {
                            // нашли нужную переменную
                            _dps = _cdp;
                            return false;
                        }
                    }
                    return true;
                });


                if (_dps == null)
                {
                    Logger.Warn(string.Format("Не найден id_point ={0} id_device={1} id_par={2}", id_point, id_dp, numbvar));
                    continue;
                }


                rp.PointNod.id = id_point;
                rp.PointNod.Deviceparametr = _dps;

            }

            return StorageResponce.OK;
        }


        public override void Sort()
        {
            SortChilds();
        }
    }
}
