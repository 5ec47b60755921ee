/*
 * Models one connection in the configuration tree. It keeps the connection type, place id,
 * comment, mobile-usage flag and starter id, and its children are ConnectConfigNode
 * configurations. Constructors chain down to the DictionariesNode overload, which supplies the
 * type dictionaries and defaults the type to RS. GetNodeBase rebuilds the configurations from
 * storage by grouping result rows per resource id, collecting each group's properties and passing
 * them to type-specific builders. Property setters raise change notifications and mark the node
 * changed, and the USPD overrides write the connection type and the first configuration's settings
 * into XML.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using BDConfigTepl.Assessment;
using BDConfigTepl.Dictionary;
using ConvertorsEdit;
using Storgs;

namespace BDConfigTepl
{
    /// <summary>
    /// The property grid and the Type setter reach ConnectNodeConverter and
    /// ConnectConfigNodeConverter through TypeDescriptor.GetConverter, so these attributes are part
    /// of the node's runtime behaviour.
    /// </summary>
    [TypeConverter(typeof(ConnectNodeConverter))]
    public class ConnectNode : NodeConfig
    {
        #region [Private Fields]

        /// <summary>
        /// Marked with TeplXmlSerialize, unlike the dictionary references below, which are only
        /// taken from the DictionariesNode passed to a constructor.
        /// </summary>
        [TeplXmlSerialize]
        private int _placeId;

        private TypesDevice _typesDevice;

        private DictionariesNode _dictionaries;

        [TeplXmlSerialize]
        private string _comment = string.Empty;

        /// <summary>
        /// Each row pairs a device parameter type id (column 0) with a resource parameter type id
        /// (column 1). CreatePlCConfig_Util links the two for every row, and any id missing on
        /// either side makes the Dictionary indexer throw KeyNotFoundException.
        /// </summary>
        public int[,] releation_PLC = new int[,]
            { { 5078, 814 }, { 5079, 815 }, { 5080, 816 }, { 5081, 817 }, { 5082, 818 }, { 5083, 819 }, { 5084, 820 }, { 5085, 821 }, { 5086, 822 }, { 5087, 823 }, { 5088, 824 }, { 5089, 826 }, { 5090, 828 }, { 5091, 829 }, { 5092, 830 }, { 5093, 831 }, { 5094, 832 }, { 5095, 834 }, { 5096, 835 }, { 5097, 836 }, { 5098, 837 }, { 5099, 838 }, { 5100, 839 }, { 5101, 840 }, { 5102, 841 }, { 5103, 842 }, { 5104, 843 }, { 5105, 825 }, { 5106, 827 }, { 5107, 813 }, { 5114, 844 }, { 5125, 845 }, { 5370, 846 } };


        /// <summary>
        /// Stays null when no DictionariesNode was given. SelectConnectType then returns null and
        /// the connection type is left unset.
        /// </summary>
        private TypesConnected _typesConnect;

        [TeplXmlSerialize] private ConnectType _connectType;

        [TeplXmlSerialize] private bool _mobileUsage;

        [TeplXmlSerialize] private int _starterId;

        #endregion

        #region [Ctor's]

        /// <summary>
        /// Leaves every field at its default, including a null _connectType. TypeConnect, and
        /// members that read it such as DisplayName, need Type set first.
        /// </summary>
        public ConnectNode() : base(TypeNodeConfig.Connect)
        {
        }

        /// <summary>
        /// Конструктор поддерева соединений
        /// </summary>
        /// <param name="dictionaries">Допустимые типы в иерархии соединений</param>
        public ConnectNode(DictionariesNode dictionaries) : this()
        {
            // Starts at -1 until the full constructor or stored data supplies a real id.
            id = -1;
            displayname = StringDecryptor.GetString(-1711320328);
            // With null dictionaries, all three dictionary references stay null.
            if (dictionaries != null)
            {
                _dictionaries = dictionaries;
                _typesConnect = dictionaries.TypesConnect;
                _typesDevice = dictionaries.TypesDevice;
            }

            if (_typesConnect != null)
            {
                // RS is the default type for every overload chained through this constructor.
                _connectType = _typesConnect.ConnectRS;
            }
        }

        public ConnectNode(DictionariesNode dictionaries, ConnectBDConfig bdconn) : this(dictionaries)
        {
            // _BDConnect is handed to each configuration created by NewCongiguration, so it must
            // be set before configurations are added.
            _BDConnect = bdconn;
        }

        public ConnectNode(DictionariesNode dictionaries, ConnectType.enTypeConnect typconnect) : this(dictionaries)
        {
            if (_typesConnect != null)
            {
                // Takes the first ConnectType whose enum value matches. If none matches, the RS
                // default set by the chained constructor remains.
                foreach (ConnectType type in _typesConnect.ChildNod)
                {
                    if (type.TypeConnect == typconnect)
                    {
                        _connectType = type;
                        break;
                    }
                }
            }
        }

        public ConnectNode(DictionariesNode dictionaries, int parentId) : this(dictionaries)
        {
            // Kept only for PlaceID. The full constructor passes its parentId through here.
            _placeId = parentId;
        }

        /// <summary>
        /// Конструктор узла конкретного соединения
        /// </summary>
        /// <param name = "dictionaries">Допустимые типы в иерархии соединений</param>
        /// <param name = "name">Наименование</param>
        /// <param name = "comment">Комментарий</param>
        /// <param name = "id">Идентификатор</param>
        /// <param name = "parentId">Идентификатор родительского узла</param>
        /// <param name = "type">Тип</param>
        /// <param name = "mobile">Признак использования мобильного устройства</param>
        public ConnectNode(DictionariesNode dictionaries, int id, string name, string comment, int type, int parentId,
            bool mobile, int starterid) : this(dictionaries, parentId)
        {
            // Overwrites the defaults from the chained constructors. SelectConnectType throws for
            // an unknown type code whenever dictionaries were given. isChanged is cleared last, so
            // a node built from stored values starts unmodified.
            this.id = id;
            _mobileUsage = mobile;
            _connectType = SelectConnectType(type);
            _comment = comment ?? string.Empty;
            _starterId = starterid;
            displayname = name ?? string.Empty;
            isChanged = false;
        }


        /// <summary>
        /// Builds a node from a storage row. Integer and boolean columns are unboxed directly, so a
        /// DBNull there throws InvalidCastException, while name and comment read through 'as
        /// string' become null and then empty in the chained constructor. A null row yields ids of
        /// -1, false and 0.
        /// </summary>
        public ConnectNode(DictionariesNode dictionaries, DataRow connection) : this(dictionaries,
            (connection != null) ? (int)connection[StringDecryptor.GetString(-1711335788)] : -1,
            (connection != null) ? connection[StringDecryptor.GetString(-1711335768)] as string : null,
            (connection != null) ? connection[StringDecryptor.GetString(-1711320347)] as string : null,
            (connection != null) ? (int)connection[StringDecryptor.GetString(-1711317459)] : -1,
            (connection != null) ? (int)connection[StringDecryptor.GetString(-1711320425)] : -1,
            (connection != null) && (bool)connection[StringDecryptor.GetString(-1711341305)],
            (connection != null)
                ? (int)connection[StringDecryptor.GetString(-1711327853)]
                : 0
            )
        {
        }

        #endregion

        #region [Properties]

        /// <summary>
        /// The same category text, leading carriage returns included, is used on every property
        /// here so they appear together in one category.
        /// </summary>
        [Category("\r\r\rСоединение")]
        [AtrebuteTaget(PropertyNames.PriorityProperty.Name)]
        public string Name
        {
            get { return displayname; }
            set
            {
                // Assigning the current value is a no-op. Only a real change notifies listeners
                // and sets IsChanged.
                if (value != displayname)
                {
                    displayname = value;
                    OnChangProperty(new PropertyChangeArg(PropertyNames.PriorityProperty.Name, value, true));
                    IsChanged = true;
                }
            }
        }

        [Category("\r\r\rСоединение")]
        [AtrebuteTaget(PropertyNames.PriorityProperty.Comment)]
        public string Comment
        {
            get { return _comment; }
            set
            {
                if (value != _comment)
                {
                    _comment = value;
                    OnChangProperty(new PropertyChangeArg(PropertyNames.PriorityProperty.Comment, value, true, false,
                        false));
                    IsChanged = true;
                }
            }
        }

        [Category("\r\r\rСоединение")]
        [AtrebuteTaget(PropertyNames.PriorityProperty.Type)]
        public ConnectType Type
        {
            get { return _connectType; }
            set
            {
                // Nothing happens when the same instance is assigned again.
                if (value != _connectType)
                {
                    // Refuses a single-configuration type while more than one configuration
                    // exists, returning silently with nothing changed. For example, with Count ==
                    // 2 and such a type, the old type stays.
                    if (value != null
                        && Count > 1
                        && ConnectType.IsSingleConfiguration(value.TypeConnect))
                        return;

                    // i counts only ConnectConfigNode children. The first one is left as it is,
                    // and each later one gets the first configuration's connection properties
                    // copied onto it. With three configurations, the second and third are cloned
                    // from this[0], and all three are marked changed.
                    int i = 0;
                    _connectType = value;
                    foreach (NodeConfig t in ChildNod)
                    {
                        var node = t as ConnectConfigNode;
                        if (node != null)
                        {
                            if (i++ > 0)
                            {
                                var converter =
                                    TypeDescriptor.GetConverter(node) as ConnectConfigNodeConverter;
                                if (converter != null) converter.CloneBringToConnectNodeProperty(this[0], node);
                            }

                            node.IsChanged = true;
                        }
                    }

                    // Listeners are notified before the mobile flag is adjusted. Because that flag
                    // is cleared through the field, no separate MobileUsage notification follows.
                    OnChangProperty(new PropertyChangeArg(PropertyNames.PriorityProperty.Type, value, true, true,
                        false));


                    // Mobile usage cannot outlive a type that no longer supports it, and a null
                    // type counts as unsupported.
                    if (_mobileUsage && (value == null || !ConnectType.IsMobileSupport(value.TypeConnect)))
                        _mobileUsage = false;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Reads ParentNode.GetType(), so the node must be attached to a parent before this is
        /// read. Only an exact USPDNode parent selects the first branch, not a subclass.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                if (ParentNode.GetType() == typeof(USPDNode))
                {
                    // Under a USPD, RS232, RadioUSB and RadioLink get a type-specific prefix
                    // before Name. USPD_OUT and PLCModem get fixed text without the name, and
                    // every other type gets one common text.
                    switch (TypeConnect)
                    {
                        case ConnectType.enTypeConnect.RS232:
                            return StringDecryptor.GetString(-1711320441) + Name;
                        case ConnectType.enTypeConnect.RadioUSB:
                            return StringDecryptor.GetString(-1711320408) + Name;
                        case ConnectType.enTypeConnect.RadioLink:
                            return StringDecryptor.GetString(-1711320488) + Name;
                        case ConnectType.enTypeConnect.USPD_OUT:
                            return StringDecryptor.GetString(-1711320497);
                        case ConnectType.enTypeConnect.PLCModem:
                            return StringDecryptor.GetString(-1711320548);
                        default:
                            return StringDecryptor.GetString(-1711320517);
                    }
                }
                else
                {
                    // Outside a USPD, a modem pool shows a prefix and the name. Other types show
                    // the name, a separator and the type's display name, with a fallback text when
                    // no type is set.
                    if (TypeConnect == ConnectType.enTypeConnect.ModemPool)
                        return StringDecryptor.GetString(-1711320118) + Name;
                    return Name + StringDecryptor.GetString(-1711335076) + ((_connectType == null) ? StringDecryptor.GetString(-1711320087) : _connectType.DisplayName);
                }
                
            }
        }

        [Category("\r\r\rСоединение")]
        [AtrebuteTaget(PropertyNames.PriorityProperty.MobileUsage)]
            public bool MobileUsage
        {
            get { return _mobileUsage; }
            set
            {
                // Any change, including switching the flag off, is ignored unless MobileSupport is
                // true at that moment.
                if (value != _mobileUsage && MobileSupport)
                {
                    _mobileUsage = value;
                    OnChangProperty(new PropertyChangeArg(PropertyNames.PriorityProperty.MobileUsage, value));
                    IsChanged = true;
                }
            }
        }

        public bool MobileSupport
        {
            get
            {
                // The parent must be exactly a ConnectsNode, and the current type must allow
                // mobile use. A node under a USPD never qualifies.
                return ParentNode != null &&
                       ParentNode.GetType() == typeof(ConnectsNode) &&
                       _connectType != null &&
                       ConnectType.IsMobileSupport(_connectType.TypeConnect);
            }
        }

        [Category("\r\r\rСоединение")]
        [AtrebuteTaget(PropertyNames.PriorityProperty.Starter_id)]
        public int Starter_id
        {
            get { return _starterId; }
            set
            {
                // Unlike the other setters, this one notifies and marks the node changed even when
                // the value is unchanged.
                _starterId = value;
                OnChangProperty(new PropertyChangeArg(PropertyNames.PriorityProperty.Starter_id, value));
                IsChanged = true;
            }
        }


        public ConnectType.enTypeConnect TypeConnect
        {
            // Casts the ConnectType's id to the enum, so dictionary ids must equal the enum
            // values. It needs a non-null _connectType.
            get { return (ConnectType.enTypeConnect)_connectType.id; }
        }

        public int PlaceID
        {
            get { return _placeId; }
        }

        public ConnectsNode ParentConnects
        {
            get { return ParentNode as ConnectsNode; }
        }

        public ConnectConfigNode this[int index]
        {
            // Returns null for a child that is not a ConnectConfigNode.
            get { return m_Childs[index] as ConnectConfigNode; }
        }

        /// <summary>
        /// Кол-во конфигураций соединений
        /// </summary>
        public int Count
        {
            // Counts every child, not only ConnectConfigNode children. The single-configuration
            // checks rely on this count.
            get { return m_Childs.Count; }
        }

        public USPDNode USPD
        {
            // Null unless the parent is a USPDNode. CreatePlCConfig_Util depends on it being set.
            get { return (ParentNode as USPDNode); }
        }

        #endregion

        #region [Public Methods]
        /// <summary>
        /// Builds a PLC setup in one step. It creates a configuration holding device type 223,
        /// creates a place of type 14 under the USPD's parent place, and gives that place a
        /// resource of type 13 with every group and parameter. It then binds resource parameters to
        /// device parameters through releation_PLC. It requires a USPD parent and a type that still
        /// allows a new configuration.
        /// </summary>
        public void CreatePlCConfig_Util()
        {
            // Returns null when the type permits only one configuration and one already exists.
            // The next line would then fail.
            ConnectConfigNode conf = NewCongiguration();
            DeviceNode device = conf.NewDevice(223);

            Dictionary<int, DeviceParametr> devPar = new Dictionary<int, DeviceParametr>();
            // Keyed by parameter type id. A device with two parameters of the same type would make
            // Add throw ArgumentException.
            foreach (DeviceParametr param in device.Parameters)
            {
                devPar.Add(param.Type.id, param);
            }

            Assessment.Node plc = USPD.ParentPlaceNode.NewPlace();
            plc.TypePlace = _dictionaries.TypesPlace.CacheTypePlace(14);
            plc.NamePlace = StringDecryptor.GetString(-1711320190);

                TypeResource typeResource = _dictionaries.TypesResource.GetCacheResourse(13);
                    Resource res = plc.NewResource(typeResource);
                    Dictionary<int, ResourceParameter> devOst = new Dictionary<int, ResourceParameter>();
                    // Every parameter of every group is created and indexed by its type id, so a
                    // type id repeated across groups would also throw on Add.
                    foreach (TypeResourceGroup resGroup in typeResource.TypeResourceGroups)
                    {
                        ResourceGroup resourceGroup = res.NewResourceGroup(resGroup);
                        foreach (TypeResourceParameter typeParameter in resGroup.ChildNod)
                        {
                            ResourceParameter parameter = resourceGroup.NewResourceParametr(typeParameter);
                            devOst.Add(typeParameter.id, parameter);
                        }
                    }

                    // For the first row {5078, 814}, the resource parameter of type 814 gets its
                    // PointNod bound to the device parameter of type 5078. Every row is handled
                    // the same way.
                    for (int i = 0; i < releation_PLC.GetLength(0); i++)
                    {
                        devOst[releation_PLC[i, 1]].PointNod.Deviceparametr=  devPar[releation_PLC[i,0]];
                    }
                
            
        }
        /// <summary>
        /// Создание нового соединения
        /// </summary>
        public ConnectConfigNode NewCongiguration()
        {
            // A single-configuration type allows one child, so callers get null when asking for a
            // second.
            if (Count > 0 && _connectType != null && ConnectType.IsSingleConfiguration(_connectType.TypeConnect))
                return null;

            // A modem pool configuration is created with an extra name argument, and all other
            // types use the two-argument constructor.
            ConnectConfigNode res = (TypeConnect != ConnectType.enTypeConnect.ModemPool)
                ? new ConnectConfigNode(_BDConnect, _dictionaries)
                : new ConnectConfigNode(_BDConnect, _dictionaries, StringDecryptor.GetString(-1711320143));

            // The node is added first so that Count and this[0] in the following steps include it:
            // a later configuration copies the first one, the first one takes a free RS232 port.
            AddChild(res);

            if (Count > 1)
            {
                var converter = TypeDescriptor.GetConverter(res) as ConnectConfigNodeConverter;
                if (converter != null) converter.CloneBringToConnectNodeProperty(this[0], res);
            }
            else
            {
                if (TypeConnect == ConnectType.enTypeConnect.RS232)
                {
                    res.CheckRS232PortName();
                }
            }

            return res;
        }


        /// <summary>
        /// Создание нового соединения
        /// </summary>
        public ConnectConfigNode NewCongiguration(int typeId, string name_conf, string comment)
        {
            // Skips the single-configuration check, the cloning from the first configuration and
            // the RS232 port selection. Stored values are expected to supply all of that.
            ConnectConfigNode res = new ConnectConfigNode(_BDConnect, _dictionaries, typeId, name_conf, comment);
            AddChild(res);
            return res;
        }

        /// <summary>
        /// Reloads the configurations belonging to this connection id from storage and stores
        /// bdconnect for later use. A null bdconnect or a null result table returns Error. An empty
        /// table returns Ok with no configurations added.
        /// </summary>
        public override StorageResponce GetNodeBase(ConnectBDConfig bdconnect)
        {
            if (bdconnect != null)
            {
                _BDConnect = bdconnect;

                // Rows are expected grouped by res_id, since a new configuration starts whenever
                // res_id differs from the previous row. Rows with the same res_id that are not
                // adjacent would produce two configurations.
                DSResPlc.ResPlcDataTable cfgconn = _BDConnect.GetConfigConnect(id);
                if (cfgconn != null)
                {
                    if (cfgconn.Count > 0)
                    {
                        int idrescur = -1;
                        ConnectConfigNode currConfig = null;

                        DSPropPlc dspropplc = new DSPropPlc();
                        // The loop runs one step past the last row so the final group is flushed
                        // too. For res_id values 7, 7, 9: i=0 starts config 7, i=1 adds to it, i=2
                        // flushes 7 and starts 9, and i=3 flushes 9 and breaks.
                        for (int i = 0; ; i++)
                        {
                            bool isEnd = i == cfgconn.Count;
                            // Flushing happens before the next group's first row clears the shared
                            // property table. Reversing the order would lose the finished group's
                            // properties.
                            if (currConfig != null && (isEnd || cfgconn[i].res_id != idrescur))
                            {
                                // Turns the collected rows into typed properties. Most types add
                                // the standard set as well, GSM adds read properties instead and
                                // USPD_OUT adds only its own. UDP and TFTPVzliot reuse the TCP
                                // builder, TCP_PulsarModem4k uses both the RS232 and TCP builders,
                                // and an unlisted type builds nothing but is still loaded below.
                                switch (TypeConnect)
                                {
                                    case ConnectType.enTypeConnect.RS232:
                                        currConfig.CreatePropertyRS232(dspropplc.PropPlc);
                                        currConfig.CreateStandartProperty(dspropplc.PropPlc);
                                        break;
                                    case ConnectType.enTypeConnect.TCP:
                                        currConfig.CreatePropertyTCP(dspropplc.PropPlc);
                                        currConfig.CreateStandartProperty(dspropplc.PropPlc);
                                        break;
                                    case ConnectType.enTypeConnect.TCPMoxaRealCom:
                                        currConfig.CreatePropertyTCP_Moxa(dspropplc.PropPlc);
                                        currConfig.CreateStandartProperty(dspropplc.PropPlc);
                                        break;
                                    case ConnectType.enTypeConnect.GSM:
                                        currConfig.CreatePropertyGSM(dspropplc.PropPlc);
                                        currConfig.CreateReadProperty(dspropplc.PropPlc);
                                        break;
                                    case ConnectType.enTypeConnect.USPD_OUT:
                                        currConfig.CreatePropertyUSPDOut(dspropplc.PropPlc);
                                        break;
                                    case ConnectType.enTypeConnect.OPC:
                                        currConfig.CreatePropertyOPC(dspropplc.PropPlc);
                                        currConfig.CreateStandartProperty(dspropplc.PropPlc);
                                        break;
                                    case ConnectType.enTypeConnect.TCPMind:
                                        currConfig.CreatePropertyTCPMind(dspropplc.PropPlc);
                                        currConfig.CreateStandartProperty(dspropplc.PropPlc);
                                        break;
                                    case ConnectType.enTypeConnect.MindCSD:
                                        currConfig.CreatePropertyMindCSD(dspropplc.PropPlc);
                                        currConfig.CreateStandartProperty(dspropplc.PropPlc);
                                        break;
                                    case ConnectType.enTypeConnect.OPCUA:
                                        currConfig.CreatePropertyOPCUA(dspropplc.PropPlc);
                                        currConfig.CreateStandartProperty(dspropplc.PropPlc);
                                        break;
                                    case ConnectType.enTypeConnect.Container:
                                        currConfig.CreatePropertyContainer(dspropplc.PropPlc);
                                        currConfig.CreateStandartProperty(dspropplc.PropPlc);
                                        break;
                                    case ConnectType.enTypeConnect.PulsarServer:
                                        currConfig.CreatePropertyPulsarServer(dspropplc.PropPlc);
                                        currConfig.CreateStandartProperty(dspropplc.PropPlc);
                                        break;
                                    case ConnectType.enTypeConnect.PulsarTCPServerNS:
                                        currConfig.CreatePropertyPulsarTCPServerNS(dspropplc.PropPlc);
                                        currConfig.CreateStandartProperty(dspropplc.PropPlc);
                                        break;
                                    case ConnectType.enTypeConnect.UDP:
                                        currConfig.CreatePropertyTCP(dspropplc.PropPlc);
                                        currConfig.CreateStandartProperty(dspropplc.PropPlc);
                                        break;
                                        
                                    case ConnectType.enTypeConnect.TFTPVzliot:
                                        currConfig.CreatePropertyTCP(dspropplc.PropPlc);
                                        currConfig.CreateStandartProperty(dspropplc.PropPlc);
                                        break;
                                    case ConnectType.enTypeConnect.TCPServerID:
                                        currConfig.CreatePropertyTCPServerID (dspropplc.PropPlc);
                                        currConfig.CreateStandartProperty(dspropplc.PropPlc);
                                        break;
                                    case ConnectType.enTypeConnect.ModemPool:
                                        currConfig.CreatePropertyModemPool(dspropplc.PropPlc);
                                        currConfig.CreateStandartProperty(dspropplc.PropPlc);
                                        break;
                                    case ConnectType.enTypeConnect.RadioModemPulsar:
                                        currConfig.CreatePropertyRadioModemPulsar(dspropplc.PropPlc);
                                        currConfig.CreateStandartProperty(dspropplc.PropPlc);
                                        break;
                                    case ConnectType.enTypeConnect.PLCModem:
                                        currConfig.CreatePropertyPLCModem(dspropplc.PropPlc);
                                        currConfig.CreateStandartProperty(dspropplc.PropPlc);
                                        break;
                                    case ConnectType.enTypeConnect.TCP_PulsarModem4k:
                                        currConfig.CreatePropertyRS232(dspropplc.PropPlc);
                                        currConfig.CreatePropertyTCP(dspropplc.PropPlc);
                                        currConfig.CreateStandartProperty(dspropplc.PropPlc);
                                        break;
                                    case ConnectType.enTypeConnect.RadioUSB:
                                        currConfig.CreatePropertyRadioUSB(dspropplc.PropPlc);
                                        currConfig.CreateStandartProperty(dspropplc.PropPlc);
                                        break;
                                    case ConnectType.enTypeConnect.RadioLink:
                                        currConfig.CreatePropertyRadioLink(dspropplc.PropPlc);
                                        currConfig.CreateStandartProperty(dspropplc.PropPlc);
                                        break;
                                    case ConnectType.enTypeConnect.LoraOrion:
                                        currConfig.CreatePropertyLoraOrion(dspropplc.PropPlc);
                                        currConfig.CreateStandartProperty(dspropplc.PropPlc);
                                        break;
                                    case ConnectType.enTypeConnect.BacNetUdp:
                                        currConfig.CreatePropertyBacNetUDP(dspropplc.PropPlc);
                                        currConfig.CreateStandartProperty(dspropplc.PropPlc);
                                        break;
                                    case ConnectType.enTypeConnect.Teleoffis:
                                        currConfig.CreatePropertyTeleoffis(dspropplc.PropPlc);
                                        currConfig.CreateStandartProperty(dspropplc.PropPlc);
                                        break;
                                }


                                // The first failing configuration aborts the load with Error.
                                // Configurations already added stay in place as children.
                                StorageResponce res = currConfig.GetNodeBase(_BDConnect);
                                if (res != StorageResponce.Ok)
                                    return StorageResponce.Error;
                            }


                            if (isEnd)
                                break;

                            DSResPlc.ResPlcRow row = cfgconn[i];
                            if (row.res_id != idrescur)
                            {
                                // Null name and comment are replaced with empty strings on the row
                                // itself before they are used.
                                if (row.IsNameResourseNull()) row.NameResourse = string.Empty;
                                if (row.IsCommentResParPlcNull()) row.CommentResParPlc = string.Empty;

                                // Uses the overload that takes stored values as they are, without
                                // cloning or port selection.
                                currConfig = NewCongiguration(row.res_id, row.NameResourse, row.CommentResParPlc);

                                // One property table is reused for all groups and cleared at the
                                // start of each new one.
                                dspropplc.PropPlc.Clear();
                                idrescur = row.res_id;
                            }

                            // Copies the row's fields into the table for the current group: prp_id
                            // into id, the parameter name into ValueProp (null becomes empty), the
                            // group name into TypeProp, and typ_parm_id into id_owner.
                            DSPropPlc.PropPlcRow newrow = dspropplc.PropPlc.NewPropPlcRow();
                            newrow.id = row.prp_id;
                            if (row.IsNameParametrNull()) row.NameParametr = string.Empty;
                            newrow.ValueProp = row.NameParametr;
                            newrow.TypeProp = row.NameGroup;
                            newrow.id_owner = row.typ_parm_id;

                            dspropplc.PropPlc.AddPropPlcRow(newrow);
                        }
                    }

                    return StorageResponce.Ok;
                }
            }

            return StorageResponce.Error;
        }

        #endregion

        /// <summary>
        /// Maps a stored type code to the cached ConnectType instance from the dictionaries.
        /// Without dictionaries it returns null and the code goes unchecked. With them, a code
        /// outside the listed cases throws.
        /// </summary>
        internal ConnectType SelectConnectType(int t)
        {
            ConnectType type = null;
            if (_typesConnect != null)
            {
                switch ((ConnectType.enTypeConnect)t)
                {
                    case ConnectType.enTypeConnect.RS232:
                        type = _typesConnect.ConnectRS;
                        break;
                    case ConnectType.enTypeConnect.TCP:
                        type = _typesConnect.ConnectTCP;
                        break;
                    case ConnectType.enTypeConnect.USPD_OUT:
                        type = _typesConnect.ConnectUSPDout;
                        break;
                    case ConnectType.enTypeConnect.PLCModem:
                        type = _typesConnect.ConnectPLC;
                        break;
                    case ConnectType.enTypeConnect.GSM:
                        type = _typesConnect.ConnectGSM;
                        break;
                    case ConnectType.enTypeConnect.TCPMoxaRealCom:
                        type = _typesConnect.ConnectTCPMoxa;
                        break;
                    case ConnectType.enTypeConnect.OPC:
                        type = _typesConnect.ConnectOPC;
                        break;
                    case ConnectType.enTypeConnect.TCPMind:
                        type = _typesConnect.ConnectTCPMind;
                        break;
                    case ConnectType.enTypeConnect.MindCSD:
                        type = _typesConnect.ConnectMindCSD;
                        break;
                    case ConnectType.enTypeConnect.OPCUA:
                        type = _typesConnect.ConnectOPCUA;
                        break;
                    case ConnectType.enTypeConnect.Container:
                        type = _typesConnect.ConnectContainer;
                        break;
                    case ConnectType.enTypeConnect.PulsarServer:
                        type = _typesConnect.ConnectPulsarServer;
                        break;
                    case ConnectType.enTypeConnect.PulsarTCPServerNS:
                        type = _typesConnect.ConnectPulsarTCPServerNS;
                        break;
                    case ConnectType.enTypeConnect.UDP:
                        type = _typesConnect.TypeUDPConnect;
                        break;
                    case ConnectType.enTypeConnect.TFTPVzliot:
                        type = _typesConnect.TypeTFTPConnectVzliot;
                        break;
                    case ConnectType.enTypeConnect.TCPServerID:
                        type = _typesConnect.ConnectTCPServerID;
                        break;
                    case ConnectType.enTypeConnect.ModemPool:
                        type = _typesConnect.TypeModemPool;
                        break;
                    case ConnectType.enTypeConnect.RadioModemPulsar:
                        type = _typesConnect.ConnectRadioModemPulsar;
                        break;
                    case ConnectType.enTypeConnect.TCP_PulsarModem4k:
                        type = _typesConnect.ConnectTCP_PulsarModem4k;
                        break;
                    case ConnectType.enTypeConnect.RadioUSB:
                        type = _typesConnect.ConnectRadioUSB;
                        break;
                    case ConnectType.enTypeConnect.RadioLink:
                        type = _typesConnect.ConnectRadioLink  ;
                        break;
                    case ConnectType.enTypeConnect.LoraOrion:
                        type = _typesConnect.ConnectLoraOrion;
                        break;
                    case ConnectType.enTypeConnect.BacNetUdp:
                        type = _typesConnect.ConnectBacNetUDP;
                        break;
                    case ConnectType.enTypeConnect.Teleoffis:
                        type = _typesConnect.ConnectTeleoffis;
                        break;
                    default:
                        throw new Exception(string.Format(StringDecryptor.GetString(-1711320232), t));
                }
            }

            return type;
        }

        /// <summary>
        /// Получения списка видов
        /// </summary>
        public override ViewListObject[] GetListView()
        {
            // foreach casts every child to ConnectConfigNode, so any other child type throws
            // InvalidCastException.
            var ListDevice = new List<DeviceNode>();
            foreach (ConnectConfigNode childNod in ChildNod)
            {
                ListDevice.AddRange(childNod.Devices);
            }

            // Returns one view listing the devices of all configurations, in child order.
            ViewListObject view = new ViewListObject(StringDecryptor.GetString(-1711319637),
                StringDecryptor.GetString(-1711319714),
                null, ListDevice.ToArray());
            return new[] { view };
        }

        public override void Sort()
        {
            SortInternal();
            SortChilds();
        }

        #region [Private Methods]

        protected override void CreateXmlPropertyUSPD(XmlNode nod)
        {
            // Only the first configuration is written, and nothing is written when there are no
            // children. RS232 writes its port name, TCP writes address, port and server mode, and
            // PLCModem writes its port name and maximum network size. Other types add nothing.
            if (m_Childs.Count > 0)
            {
                switch (TypeConnect)
                {
                    case ConnectType.enTypeConnect.RS232:
                        AppendPropertyUSPD(nod, ConnectType.enPropertyTypeConnect.RS232_Name.ToString(),
                            this[0].RSInfo.PortName);
                        break;
                    case ConnectType.enTypeConnect.TCP:
                        AppendPropertyUSPD(nod, ConnectType.enPropertyTypeConnect.TCP_IP.ToString(),
                            this[0].TCPINFO.IPEnd.Address);
                        AppendPropertyUSPD(nod, ConnectType.enPropertyTypeConnect.TCP_Port.ToString(),
                            this[0].TCPINFO.IPEnd.Port);
                        AppendPropertyUSPD(nod, ConnectType.enPropertyTypeConnect.TCP_ServerMode.ToString(),
                            this[0].TCPINFO.ServerMode);
                        break;
                    case ConnectType.enTypeConnect.PLCModem:
                        AppendPropertyUSPD(nod, ConnectType.enPropertyTypeConnect.RS232_Name.ToString(),
                            this[0].PLC_RS232_Name);
                        AppendPropertyUSPD(nod, ConnectType.enPropertyTypeConnect.MaxPhysicalNetworkSize.ToString(),
                            this[0].PLCInfo.MaxPhysicalNetworkSize);
                        break;
                }
            }
        }


        protected override void CreateAtrUSPD(XmlNode nod)
        {
            // The base attributes are written first, and then the ConnectionType attribute is
            // added.
            base.CreateAtrUSPD(nod);
            if (nod.OwnerDocument != null)
            {
                XmlAttribute _attribute =
                    nod.OwnerDocument.CreateAttribute(PropertyNames.NameProperty.ConnectionType.ToString());
                // The attribute holds the numeric enum value, except for PLCModem, which gets a
                // fixed string instead.
                switch (TypeConnect)
                {
                    case ConnectType.enTypeConnect.PLCModem:
                        _attribute.Value = StringDecryptor.GetString(-1711320319);
                        break;
                    default:
                        _attribute.Value = ((int)TypeConnect).ToString();
                        break;
                }

                // When the node has no owner document or no attribute collection, the attribute is
                // not added.
                if (nod.Attributes != null) nod.Attributes.Append(_attribute);
            }
        }

        #endregion
    }
}
