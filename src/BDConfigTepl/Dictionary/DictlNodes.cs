/*
 * Declares the connection types an object can be reached through, plus the dictionary node that
 * loads contingency (alarm) patterns from the configuration database. Each connection class passes
 * its enTypeConnect value to its base constructor (ConnectType, or TypeConnectRS for the
 * serial-style variants). Each then exposes fixed default settings as getter-only properties
 * marked ReadOnly(true) and tagged with AtrebuteTaget, which carries a number and the
 * enPropertyTypeConnect type. Several classes override DisplayName with a fixed caption.
 * PatternsContingency pulls rows through ConnectBDConfig and turns each row into a
 * PatternContingency child node.
 */
using ConvertorsEdit;
using Npgsql;
using SerialTepl;
using Storgs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.OleDb;
using System.Linq;
using System.Windows.Forms;

namespace BDConfigTepl.Dictionary
{
    /// <summary>
    ///Типы подключений к объекту как сетевых (TCP, MOXA, MIND, MODEM_POOL, RADIOM_MODEM_PULSAR, GSM) так и RS
    /// </summary>

    //Типы подключений
    #region Типы подключений

    #region Контейнер
    [Serializable()]
    public class TypeConnectContainer : ConnectType
    {

        /// <summary>
        /// The container type has no settings of its own; only its enTypeConnect value and caption
        /// tell it apart from other ConnectType instances.
        /// </summary>
        public TypeConnectContainer() : base(enTypeConnect.Container) { }

        #region Свойства
        public override string DisplayName
        {
            get
            {
                return "Контейнер";
            }
        }
        #endregion
    }
    #endregion

    #region TypeConnectGSM
    [Serializable()]
    public class TypeConnectGSM : TypeConnectRS
    {
        /// <summary>
        /// The field is never assigned in this class, so TelNumber always returns this initial
        /// value unless the field is restored some other way, such as deserialization of the
        /// [Serializable] object.
        /// </summary>
        private string _TelNumber = "ТелНомер";

        public TypeConnectGSM() : base(enTypeConnect.GSM)
        {
        }

        #region Свойства

        /// <summary>
        /// Getter-only and ReadOnly(true), so a property grid shows the value but cannot edit it.
        /// </summary>
        [AtrebuteTaget(20, typeof(enPropertyTypeConnect)), ReadOnly(true)]
        public string TelNumber
        {
            get
            {
                return _TelNumber;
            }
        }
        #endregion
    }

    #endregion

    #region TypeConnectModemPool
    [Serializable()]
    public class TypeConnectModemPool : TypeConnectRS
    {
        /// <summary>
        /// Builds on TypeConnectRS, so it inherits whatever serial settings that base defines; this
        /// class adds only a caption.
        /// </summary>
        public TypeConnectModemPool() : base(enTypeConnect.ModemPool)
        {
        }

        #region Свойства
        public override string DisplayName
        {
            get
            {
                return "Сервер Опроса";
            }
        }
        #endregion
    }
    #endregion

    [Serializable()]
    public class TypeConnectOPC : ConnectType
    {
        /// <summary>
        /// A fresh OPCInfo is built per instance, so two TypeConnectOPC objects never share
        /// settings. IPAddres, DA and HDA all read their values from this object.
        /// </summary>
        private OPCInfo _OPCinfo = new OPCInfo("127.0.0.1", "PULSAR.OPCServer", "pulsar.da");

        public TypeConnectOPC()
            : base(enTypeConnect.OPC) { }
        #region Свойства

        /// <summary>
        /// Returns the same OPCInfo instance the other properties read, so a change made through it
        /// shows up in IPAddres, DA and HDA.
        /// </summary>
        public OPCInfo OPC_Info
        {
            get
            {
                return _OPCinfo;
            }
        }

        /// <summary>
        /// Passes IPAdress from the shared OPCInfo through without copying it.
        /// </summary>
        [AtrebuteTaget(31, typeof(enPropertyTypeConnect)), ReadOnly(true)]
        public string IPAddres
        {
            get
            {
                return _OPCinfo.IPAdress;
            }
        }

        [AtrebuteTaget(33, typeof(enPropertyTypeConnect)), ReadOnly(true)]
        public string DA
        {
            get
            {
                return _OPCinfo.DA_Name;
            }
        }

        [AtrebuteTaget(34, typeof(enPropertyTypeConnect)), ReadOnly(true)]
        public string HDA
        {
            get
            {
                return _OPCinfo.HDA_Name;
            }
        }
        #endregion
    }


    #region TypeConnectPulsarServer
    [Serializable()]
    public class TypeConnectPulsarServer : ConnectType
    {
    /// <summary>
    /// Nothing in this class writes the port after initialization, so Port reports this value for
    /// every new instance.
    /// </summary>
    ushort _port=20000;
        public TypeConnectPulsarServer() : base(enTypeConnect.PulsarServer)
        {
        }

        #region Свойства

        /// <summary>
        /// Hands the 16-bit field to callers as-is; 20000 fits well within the 0 to 65535 range.
        /// </summary>
        [AtrebuteTaget(49, typeof(enPropertyTypeConnect)), ReadOnly(true)]
        public UInt16 Port
        {
            get
            {                
                return _port;
            }
        }

        public override string DisplayName
        {
            get
            {
                return "Сервер Пульсар";
            }
        }
        #endregion
    }


    #endregion

    #region TypeConnectPulsarServer
    [Serializable()]
    public class TypeConnectPulsarTCPServerNS : ConnectType
    {
        /// <summary>
        /// This has the same default as TypeConnectPulsarServer but belongs to a separate class, so
        /// the two can diverge without affecting each other.
        /// </summary>
        private UInt16 _port = 20000;
        public TypeConnectPulsarTCPServerNS()
            : base(enTypeConnect.PulsarTCPServerNS)
        {
        }

        #region Свойства

        [AtrebuteTaget(50, typeof(enPropertyTypeConnect)), ReadOnly(true)]
        public UInt16 Port
        {
            get
            {
                return _port;
            }
        }

        public override string DisplayName
        {
            get
            {
                return "Пульсар ТСР сервер NS";
            }
        }
        #endregion
    }


    #endregion

    #region TypeConnectRadioModemPulsar
    [Serializable()]
    public class TypeConnectRadioModemPulsar : TypeConnectRS
    {
        /// <summary>
        /// This is returned verbatim by ModemNumber and is not parsed anywhere in this class.
        /// </summary>
        private string _ModemNumber = "690 14 22";
        public TypeConnectRadioModemPulsar() : base(enTypeConnect.RadioModemPulsar)
        {
        }

        #region Свойства
        public override string DisplayName
        {
            get
            {
                return "Радио модем Пульсар";
            }
        }

        [AtrebuteTaget(58, typeof(enPropertyTypeConnect)), ReadOnly(true)]
        public string ModemNumber
        {
            get
            {
                return _ModemNumber;
            }
        }
        #endregion
    }

    #endregion

    #region TypeConnectTCPMoxaNode
    [Serializable()]
    public class TypeConnectTCPMoxaNode : ConnectType
    {
        private TCPInfoMoxa _TCPinfoMoxa;
        public TypeConnectTCPMoxaNode()
            : base(enTypeConnect.TCPMoxaRealCom)
        {

            // Settings are built inside the constructor rather than in a field initializer, so
            // isChanged can be reset right after they are created.
            _TCPinfoMoxa = new TCPInfoMoxa(9600, "ONE", EParity.None, 8, "127.0.0.1", 950, 966, true);
            // Clears the change flag once construction finishes, so a freshly created node starts
            // out as unchanged.
            this.isChanged = false;
         
        }

        #region Свойства

        /// <summary>
        /// Every read-only property below (IPAddres, Speed, StopBits, Parity, Port, CMD_Port)
        /// passes a member of this single object through.
        /// </summary>
        public TCPInfoMoxa TCPinfoMoxa
        {
            get
            {
                return _TCPinfoMoxa;
            }
        }

        public override string DisplayName
        {
            get
            {
                return " TCP/IP Moxa";
            }
        }

        [AtrebuteTaget(22, typeof(enPropertyTypeConnect)), ReadOnly(true)]
        public string IPAddres
        {
            get
            {
                return _TCPinfoMoxa.IPAdr;
            }
        }
        // условное Speed и условные StopBits и Parity
        //=============================================
        [AtrebuteTaget(25, typeof(enPropertyTypeConnect)), ReadOnly(true)]
        public int Speed
        {
            // Passed straight through from TCPInfoMoxa; this class does no checking of the value.
            get
            {
                return _TCPinfoMoxa.Speed;
            }
        }

        [AtrebuteTaget(26, typeof(enPropertyTypeConnect)), ReadOnly(true)]
        public string StopBits
        {
            get
            {
                return _TCPinfoMoxa.StopBit;
            }
        }
        [AtrebuteTaget(27, typeof(enPropertyTypeConnect)), ReadOnly(true)]
        public EParity Parity
        {
            get
            {
                return _TCPinfoMoxa.Parity;
            }
        }

        /// <summary>
        /// Reads nPort; CMD_Port below reads the separate nPortMoxa, so the two ports are held
        /// independently.
        /// </summary>
        [AtrebuteTaget(23, typeof(enPropertyTypeConnect)), ReadOnly(true)]
        public int Port
        {
            get
            {
                return _TCPinfoMoxa.nPort;
            }
        }

        [AtrebuteTaget(24, typeof(enPropertyTypeConnect)), ReadOnly(true)]
        public int CMD_Port
        {
            get
            {
                return _TCPinfoMoxa.nPortMoxa;
            }
        }
        #endregion
    }
    #endregion

    #region TypeTCPConnect
    [Serializable()]
    public class TypeConnectTCPNode:ConnectType
    {
        /// <summary>
        /// This field is protected so that derived classes such as TypeConnectTCPNodeMind can read
        /// it. IPAddres, Port and ServerMode all read it.
        /// </summary>
        protected TCPInfo _TCPinfo = new TCPInfo("127.0.0.1", 1234, true);

        public TypeConnectTCPNode()
            : base(enTypeConnect.TCP)
        { }
        /// <summary>
        /// Lets subclasses reuse these TCP properties under their own enTypeConnect value instead
        /// of TCP.
        /// </summary>
        public TypeConnectTCPNode(enTypeConnect idtyp)
            : base(idtyp)
        { }

        #region Свойства

        [AtrebuteTaget(5, typeof(enPropertyTypeConnect)), ReadOnly(true)]
        public string IPAddres
        {
            get
            {
                return _TCPinfo.IPAdr;
            }
        }

        [AtrebuteTaget(6, typeof(enPropertyTypeConnect)), ReadOnly(true)]
        public int Port
        {
            get
            {
                return _TCPinfo.nPort;
            }
        }

        [AtrebuteTaget(7, typeof(enPropertyTypeConnect)), ReadOnly(true)]
        public bool ServerMode
        {
            get
            {
                return _TCPinfo.ServerMode;
            }
        }
        #endregion


    }
    #endregion


    #region TypeTCPConnectMind
    [Serializable()]
    public class TypeConnectTCPNodeMind : TypeConnectTCPNode
    {
        /// <summary>
        /// The Mind settings live in their own object, beside the inherited _TCPinfo. The
        /// properties declared with new below read from this one, while ServerMode still reads
        /// _TCPinfo.
        /// </summary>
        private MindInfo _mindInfo =new MindInfo(System.Net.IPAddress.Parse("127.0.0.1"), 1460, System.Net.IPAddress.Parse("0.0.0.0"), System.Net.IPAddress.Parse("0.0.0.0"),"MIND",1,9600,EParity.None,8,0); 

        public TypeConnectTCPNodeMind()
            : base(enTypeConnect.TCPMind)
        { }

        #region Свойства
        public override string DisplayName
        {
            get
            {
                return " Mind протокол";
            }
        }

        //условное обознчение из инета-внутренний адрес сервера
        [AtrebuteTaget(5, typeof(enPropertyTypeConnect)), ReadOnly(true)]
        public new System.Net.IPAddress IPAddres
        {
            // This IPAddres is declared with new, so it hides the base string property only when
            // accessed through a TypeConnectTCPNodeMind reference. Code holding a
            // TypeConnectTCPNode reference still gets the string from _TCPinfo.
            get
            {
                return _mindInfo.IP;
            }
        }


        /// <summary>
        /// There are no base-class counterparts here. NetMask and Gateway exist only on this type
        /// and come from _mindInfo.
        /// </summary>
        [AtrebuteTaget(46, typeof(enPropertyTypeConnect)), ReadOnly(true)]
        public System.Net.IPAddress NetMask
        {
            get
            {
                return _mindInfo.NetMask;
            }
        }
        [AtrebuteTaget(47, typeof(enPropertyTypeConnect)), ReadOnly(true)]
        public System.Net.IPAddress Gateway
        {
            get
            {
                return _mindInfo.Gateway;
            }
        }

        [AtrebuteTaget(36, typeof(enPropertyTypeConnect)), ReadOnly(true)]
        public new int Port
        {
            // This Port hides the base one in the same way as IPAddres: the derived reference
            // gives nPort from _mindInfo, while a base reference gives nPort from _TCPinfo.
            get
            {
                return _mindInfo.nPort;
            }
        }

        [AtrebuteTaget(37, typeof(enPropertyTypeConnect)), ReadOnly(true)]
        public string MAC
        {
            get
            {
                return _mindInfo.MAC;
            }
        }

        [AtrebuteTaget(48, typeof(enPropertyTypeConnect)), ReadOnly(true)]
        public int WorkMode
        {
            get
            {
                return _mindInfo.Workmode;
            }
        }

        //условное обозначение СКОРОСТИ внутри модема для интерфейса RS-232
        [AtrebuteTaget(42, typeof(enPropertyTypeConnect)), ReadOnly(true)]
        public int Speed
        {
            // This is the modem's internal serial speed, taken from _mindInfo and kept separate
            // from any TCP setting.
            get
            {
                return _mindInfo.Speed;
            }
        }

        [AtrebuteTaget(44, typeof(enPropertyTypeConnect)), ReadOnly(true)]
        public EParity Parity
        {
            get
            {
                return _mindInfo.Parity;
            }
        }

        [AtrebuteTaget(45, typeof(enPropertyTypeConnect)), ReadOnly(true)]
        public int DataBit
        {
            get
            {
                return _mindInfo.Databit;
            }
        }
    

        /// <summary>
        /// Unlike the other members declared with new, this one reads the inherited _TCPinfo and
        /// carries neither AtrebuteTaget nor ReadOnly. Whichever reference type is used, it yields
        /// the same value as the base ServerMode.
        /// </summary>
        public new bool ServerMode
        {
            get
            {
                return _TCPinfo.ServerMode;
            }
        }
        #endregion
    }
    #endregion

    #region TypeConnectTCPPulsarModem4k
    [Serializable()]
    public class TypeConnectTCPPulsarModem4k : TypeConnectRS
    {
        /// <summary>
        /// This class derives from TypeConnectRS, not TypeConnectTCPNode, so it declares its own
        /// TCPInfo to offer the same TCP properties.
        /// </summary>
        protected TCPInfo _TCPinfo = new TCPInfo("127.0.0.1", 1234, true);

        /// <summary>
        /// Here the caption is set through the inherited DisplayName setter rather than through an
        /// override, so it stays assignable afterwards.
        /// </summary>
        public TypeConnectTCPPulsarModem4k()
            : base(enTypeConnect.TCP_PulsarModem4k)
        { DisplayName = "TCP Пульсар Модем 4000"; }

        #region Свойства


        [AtrebuteTaget(5, typeof(enPropertyTypeConnect)), ReadOnly(true)]
        public string IPAddres
        {
            get
            {
                return _TCPinfo.IPAdr;
            }
        }

        [AtrebuteTaget(6, typeof(enPropertyTypeConnect)), ReadOnly(true)]
        public int Port
        {
            get
            {
                return _TCPinfo.nPort;
            }
        }

        [AtrebuteTaget(7, typeof(enPropertyTypeConnect)), ReadOnly(true)]
        public bool ServerMode
        {
            get
            {
                return _TCPinfo.ServerMode;
            }
        }
        #endregion


    }
    #endregion

    #region TypeConnectTCPServerID
    [Serializable()]
    public class TypeConnectTCPServerID : ConnectType
    {
        private UInt16 _port = 20000;
        /// <summary>
        /// Starts as an empty string, and nothing in this class assigns it.
        /// </summary>
        private string _clientId = string.Empty;
        public TypeConnectTCPServerID() : base(enTypeConnect.TCPServerID)
        {
        }

        #region Свойства

        /// <summary>
        /// The port and ClientID are independent read-only values; the caption marks this as server
        /// polling by ID.
        /// </summary>
        [AtrebuteTaget(55, typeof(enPropertyTypeConnect)), ReadOnly(true)]
        public UInt16 Port
        {
            get
            {
                return _port;
            }
        }

        [AtrebuteTaget(56, typeof(enPropertyTypeConnect)), ReadOnly(true)]
        public string ClientID
        {
            get
            {
                return _clientId;
            }
        }

        public override string DisplayName
        {
            get
            {
                return "Сервер Опроса по ID";
            }
        }
        #endregion
    }
    #endregion

    #region TypeConnnect_USPDOUT
    [Serializable()]
    public class TypeConnnect_USPDOUT : ConnectType
    {
        /// <summary>
        /// There are no properties beyond the type value and caption.
        /// </summary>
        public TypeConnnect_USPDOUT() : base(enTypeConnect.USPD_OUT)
        {

        }


        #region Свойства
        public override string DisplayName
        { get { return "USPD Out"; } }
        #endregion
    }
    #endregion
    #endregion

    #region класс PatternsContingency - Шаблоны аварий
    /// <summary>
    /// NodeConverterBase is the TypeConverter used when this node appears in property editors.
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(ConvertorsEdit.NodeConverterBase))]
    public class PatternsContingency : NodeConfig
    {
        #region Свойства
        /// <summary>
        /// Cast throws InvalidCastException if the parent is some other node type; a null parent
        /// gives null.
        /// </summary>
        public DictionariesNode ParentDictonary { get { return (DictionariesNode)ParentNode; } }
        /// <summary>
        /// Возвращает массив PatternContingency
        /// </summary>
        public PatternContingency[] PatternContingency { get { return m_Childs.Cast<PatternContingency>().ToArray(); } }
        #endregion
        #region Методы
        /// <summary>
        /// Конструктор класса
        /// </summary>
        public PatternsContingency():base(TypeNodeConfig.PatternsContingency)
        {
            // The collection node itself always carries id 0; the children carry the database IDs.
            id = 0;
        }
        /// <summary>
        /// Создаёт новый PatternContingency
        /// </summary>
        /// <returns>PatternContingency - PatternContingency</returns>
        public PatternContingency NewPatternContingency()
        {
            // Adds a PatternContingency built with default values. Each call appends a new child,
            // even if identical children already exist.
            PatternContingency ret = new PatternContingency();
            AddChild(ret);
            return ret;
        }
        /// <summary>
        /// Builds a child from explicit values and attaches it at once, so the caller gets back an
        /// object that is already part of the tree.
        /// </summary>
        public PatternContingency NewPatternContingency(int contingencyId, string name,string comment, bool actionValue, string accidentComment, string normComment, int checkingInverval)
        {
            PatternContingency ret = new PatternContingency(contingencyId, name, comment, actionValue, accidentComment, normComment, checkingInverval);
            AddChild(ret);
            return ret;
        }
        /// <summary>
        /// Used by GetNodeBase for each database row.
        /// </summary>
        public PatternContingency NewPatternContingency(DSPatternContingencies.PatternContingenciesRow contingency)
        {
            PatternContingency ret = null;
            // A null row yields null and leaves the child list unchanged, so callers must check
            // the result.
            if (contingency != null)
            {
                ret = new PatternContingency(contingency.ID, contingency.Name, contingency.Comment, contingency.ActionValue, contingency.AccidentComment, contingency.NormComment, contingency.CheckingInterval);
                AddChild(ret);
            }
            return ret;
        }

        /// <summary>
        /// Returns Complite whenever the database hands back a table, even an empty one, and Fail
        /// when bdconnect is null or the table is null. For example, three rows give three new
        /// children and Complite; zero rows give no children and still Complite.
        /// </summary>
        public override StorageResponce GetNodeBase(ConnectBDConfig bdconnect)
        {
            StorageResponce ret= StorageResponce.Fail;            
            if (bdconnect != null)
            {                
                // The connection is stored before the query runs, so it is remembered even when
                // the load then fails.
                _BDConnect = bdconnect;

                // Existing children are not cleared, so each successful call appends one child per
                // row.
                DSPatternContingencies.PatternContingenciesDataTable contingencies = _BDConnect.GetPatternContingencies();
                // A null table is the only case, once a connection is given, that leaves ret at
                // Fail.
                if(contingencies!=null)
                {
                    if (contingencies.Count > 0)
                    {
                        foreach(DSPatternContingencies.PatternContingenciesRow contingency in contingencies)
                        {
                            // Typed DataSet getters throw StrongTypingException on DBNull, so the
                            // four text columns are set to empty strings first. This changes the
                            // rows in the returned table. ID, ActionValue and CheckingInterval get
                            // no such handling.
                            if (contingency.IsAccidentCommentNull()) contingency.AccidentComment = string.Empty;
                            if (contingency.IsCommentNull()) contingency.Comment = string.Empty;
                            if (contingency.IsNameNull()) contingency.Name = string.Empty;
                            if (contingency.IsNormCommentNull()) contingency.NormComment = string.Empty;

                            // The row was checked for null earlier, so this overload always
                            // creates and attaches a child here.
                            this.NewPatternContingency(contingency);
                        }
                    }
                    // This is reached both for an empty table and after all rows have been added.
                    ret = StorageResponce.Complite;
                }
            }
            return ret;
        }
        #endregion
    }
    #endregion
}
