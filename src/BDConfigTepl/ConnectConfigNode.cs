/*
 * Holds the connection parameters of one configured link: one settings object per link kind, all
 * created with defaults, of which ObjectConnectConfig hands out the one matching the parent
 * ConnectNode's TypeConnect. Values arrive from the database through the Create* methods, which
 * read property rows keyed by enPropertyTypeConnect ids, while GetNodeBase loads the child
 * DeviceNode objects and their properties. The grid-facing properties write into the same settings
 * objects and set IsChanged; the port-number setters first scan the whole tree through
 * GetConnectChildrens and CheckUniquePorten to refuse a port already used by a competing link.
 * CreateXmlPropertyUSPD writes a per-link-type subset of these values to XML, and the IMoveable
 * members decide where the node may be dropped and fix up its devices afterwards.
 */
using DeviceWork.DeviceStructure;
using Npgsql;
using Storgs;
using SerialTepl;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Xml;
using System.Net;
using BDConfigTepl.Dictionary;
using BDConfigTepl.PropertysDevices;
using ConvertorsEdit;
using System.Collections;

namespace BDConfigTepl
{
    /// <summary>
    /// Конфигурация подключения
    /// </summary>
    [TypeConverterAttribute(typeof(ConnectConfigNodeConverter))]
    public class ConnectConfigNode : NodeConfig, NodeConfig.IMoveable
    {
        /// <summary>
        /// Тип устройства
        /// </summary>
        TypesDevice _TypDevice;

        /// <summary>
        /// Справочники
        /// </summary>
        private DictionariesNode _Dictionaries;

        /// <summary>
        /// Параметры RS232
        /// </summary>
        [TeplXmlSerialize]
        private SerialTepl.RS232Info _RS232 = new SerialTepl.RS232Info(0, 9600, "1", false);


        /// <summary>
        /// Параметры IP
        /// </summary>
        [TeplXmlSerialize]
        private SerialTepl.TCPInfo _TCPInfo = new SerialTepl.TCPInfo("127.0.0.1", 1234, true);

        /// <summary>
        /// Параметры IP для TCP-Moxa
        /// </summary>
        [TeplXmlSerialize]
        private SerialTepl.TCPInfoMoxa _TCPInfoMoxa = new SerialTepl.TCPInfoMoxa(9600, "1", SerialTepl.EParity.None, 8, "127.0.0.1", 950, 966, true);

        /// <summary>
        /// Параметры GSM
        /// </summary>
        [TeplXmlSerialize]
        private SerialTepl.GSMInfo _GSMInfo = new SerialTepl.GSMInfo(1,9600,"1",false,"000",3000,50,3,8);

        /// <summary>
        /// Параметры для Mind100(CSD)
        /// </summary>
        [TeplXmlSerialize]
        private SerialTepl.MindCSDInfo _MindCSDInfo = new SerialTepl.MindCSDInfo(1, 9600, "1", false, "000", 3000, 50, 3, 8, 1,9600,1,SerialTepl.EParity.None,8,"1234567890");

        /// <summary>
        /// Параметры OPC
        /// </summary>
        [TeplXmlSerialize]
        private SerialTepl.OPCInfo _OPCInfo = new SerialTepl.OPCInfo("127.0.0.1", "device.hda", "default");

        /// <summary>
        /// Параметры OPC UA
        /// </summary>
        [TeplXmlSerialize]
        private SerialTepl.OPCUAInfo _OpcUaInfo = new SerialTepl.OPCUAInfo("opc.tcp://127.0.0.1:8866", string.Empty, string.Empty);
        
        /// <summary>
        /// Параметры Mind
        /// </summary>
        [TeplXmlSerialize]
        private SerialTepl.MindInfo _MindInfo = new SerialTepl.MindInfo(IPAddress.Parse("127.0.0.1"), 1460, IPAddress.Parse("255.255.255.0"), IPAddress.Parse("255.255.255.0"), "-1", 1, 9600, SerialTepl.EParity.None, 8, 2);

        /// <summary>
        /// Параметры PulsarServer
        /// </summary>
        [TeplXmlSerialize]
        private SerialTepl.PulsarServerInfo _PulsarServerInfo = new SerialTepl.PulsarServerInfo(20000);

        /// <summary>
        /// Параметры PulsarTCPServerNS
        /// </summary>
        [TeplXmlSerialize]
        private SerialTepl.PulsarTCPServerNSInfo _PulsarTCPServerNSInfo = new SerialTepl.PulsarTCPServerNSInfo(25000);

        /// <summary>
        /// Параметры TCPServerID
        /// </summary>
        [TeplXmlSerialize]
        private SerialTepl.TCPServerIDInfo _TCPServerIDInfo = new SerialTepl.TCPServerIDInfo(22000, "");

        /// <summary>
        /// Параметры LinkRadioModemPulsarInfo
        /// </summary>
        [TeplXmlSerialize]
        private SerialTepl.RadioModemPulsarInfo _RadioModemPulsarInfo = new SerialTepl.RadioModemPulsarInfo(1, 9600,"1",false,8,"123");

        /// <summary>
        /// Параметры PLC
        /// </summary>
        [TeplXmlSerialize]
        private SerialTepl.PLCInfo _PLCInfo = new SerialTepl.PLCInfo()
        {
            RS_addr = 0,
            PortName = 1,
            DataBits = 8,
            Parity = false,
            Parity2 = EParity.None,
            Speed = 9600,
            StopBit = "1"
        };

        /// <summary>
        /// Параметры RadioUSB
        /// </summary>
        [TeplXmlSerialize]
        private SerialTepl.RadioUSBInfo _RadioUSBInfo = new SerialTepl.RadioUSBInfo(0, 921600, "1", false, 8);

        /// <summary>
        /// Параметры RadioModemLora
        /// </summary>
        [TeplXmlSerialize]
        private SerialTepl.RadioLinkInfo _RadioLink = new RadioLinkInfo(0, 921600, "1", false, 8);

        /// <summary>
        /// Параметры LoraOrion
        /// </summary>
        [TeplXmlSerialize]
        private SerialTepl.LoraOrionInfo _LoraOrionInfo = new SerialTepl.LoraOrionInfo();

        /// <summary>
        /// Параметры BacNetUDP
        /// </summary>
        [TeplXmlSerialize]
        private BacNetUDPInfo _BacNetUDPInfo = new SerialTepl.BacNetUDPInfo()
        {
            IpАdr =string.Empty,
            port = 47808
        };

        /// <summary>
        /// Settings for a Teleoffis link; besides the grid properties, DisplayName reads imei from
        /// this object whenever the parent link is of that type, so changing imei also changes the
        /// shown name.
        /// </summary>
        [TeplXmlSerialize]
        private TeleOffisInfo _TeleOffisInfo = new TeleOffisInfo()
        {
            imei = 1234567812345678,
            Port = 7000
        };

        /// <summary>
        /// Free-text note for the link; written through the Comment property, which raises a change
        /// event, or directly by the five-argument constructor, which does not.
        /// </summary>
        [TeplXmlSerialize]
        protected string _Comment = string.Empty;

        /// <summary>
        /// Link-wide answer timeout, separate from the GSM and MindCSD timeouts held inside their
        /// own settings objects; CreateStandartProperty loads it with int.Parse and
        /// AddPropertyUSPD_Times writes it to XML.
        /// </summary>
        [TeplXmlSerialize]
        private int _TimeOutAnswer = 3000;

        /// <summary>
        /// Link-wide delay value with the same life cycle as _TimeOutAnswer: grid property
        /// TimeOutAfter, database load in CreateStandartProperty, XML output in
        /// AddPropertyUSPD_Times.
        /// </summary>
        [TeplXmlSerialize]
        private int _TimeOutAfter = 50;

        /// <summary>
        /// Link-wide repeat count, loaded with int.Parse in CreateStandartProperty, so a
        /// non-numeric database value throws FormatException and stops the rest of that table from
        /// loading.
        /// </summary>
        [TeplXmlSerialize]
        private int _MaxRepeat = 3;

        /// <summary>
        /// Путь к файлу проекта
        /// </summary>
        private string _ProjectPathFile = string.Empty;

        /// <summary>
        /// Параметр Прочитать новое
        /// </summary>
        [TeplXmlSerialize]
        private String _ReadPeriod = string.Empty;

        /// <summary>
        /// Параметры расписани
        /// </summary>
        [TeplXmlSerialize]
        private String _ReadTimes = string.Empty;

        /// <summary>
        /// Read-schedule flag; both CreateStandartProperty and CreateReadProperty load it with
        /// bool.Parse, which accepts only "True" or "False" text (any letter case) and throws
        /// FormatException on anything else, such as "1".
        /// </summary>
        [TeplXmlSerialize]
        private Boolean _RepeatErrorRead = false;


        /// <summary>
        /// Every other constructor chains here; the placeholder id -1 and name "NaN" are only kept
        /// by the two-argument constructor, since the three-argument one replaces the name and the
        /// five-argument one replaces both.
        /// </summary>
        public ConnectConfigNode(): base(NodeConfig.TypeNodeConfig.ConnectConfig)
        {
            // id stays -1 until a constructor or caller sets it; GetNodeBase passes id to
            // GetDevice, so a node left at -1 asks the database for that id.
            id = -1;
            displayname = "NaN";
        }

        /// <summary>
        /// Кофигурация подключения сетевого объекта
        /// </summary>        
        public ConnectConfigNode(ConnectBDConfig bdConnect, DictionariesNode dictionaries)
            : this()
        {
            // A null connection leaves whatever _BDConnect the base class holds; GetNodeBase later
            // overwrites it with its own argument anyway.
            if (bdConnect != null)
                _BDConnect = bdConnect;

            // Without dictionaries, _Dictionaries and _TypDevice stay null; the parameterless
            // NewDevice reads _Dictionaries.TypesDevice and would then throw
            // NullReferenceException, and device constructors receive null dictionaries.
            if (dictionaries != null)
            {
                _Dictionaries = dictionaries;
                // Keeps a direct reference to the device-type dictionary taken from the same
                // DictionariesNode.
                _TypDevice = dictionaries.TypesDevice;
            }
        }

        /// <summary>
        /// Кофигурация подключения сетевого объекта
        /// </summary>       
        public ConnectConfigNode(ConnectBDConfig bdConnect, DictionariesNode dictionaries, string name)
            : this(bdConnect, dictionaries)
        {
            // Only the display name is set; id remains -1 from the parameterless constructor.
            displayname = name;
        }

        /// <summary>
        /// Кофигурация подключения сетевого объекта
        /// </summary>
        public ConnectConfigNode(ConnectBDConfig bdConnect, DictionariesNode dictionaries, int typeId, string name, string comment)
            : this(bdConnect, dictionaries)
        {
            // The value passed as typeId becomes the node's own id, which is the key GetNodeBase
            // uses to load the devices that belong to this configuration.
            id = typeId;
            displayname = name;
            _Comment = comment;
            // Fields are written directly instead of through Name and Comment, so no change events
            // fire; clearing isChanged last leaves a freshly built node marked as unmodified.
            isChanged = false;
        }

        /// <summary>
        /// вернуть приборы
        /// </summary>
        public DeviceNode[] Devices { get { return Enumerable.ToArray<DeviceNode>(Enumerable.Cast<DeviceNode>((IEnumerable)m_Childs)); } }

        /// <summary>
        /// Родительское подключение
        /// </summary>
        public ConnectNode ParentConnect { get { return ParentNode as ConnectNode; } }

        /// <summary>
        /// Параметры связи
        /// </summary>
        [TeplXmlSerialize]
        public object ObjectConnectConfig
        {
            // With a parent link, the switch below picks the settings object by link type; any
            // type without a case falls through to null. Without a parent, the first non-null
            // field in the order RS232, TCP, TCP-Moxa, GSM, OPC, OPC UA, Mind, RadioUSB, RadioLink
            // is returned; since _RS232 starts non-null, that is RSInfo unless the field has been
            // set to null.
            get
            {
                // ParentConnect is ParentNode cast with as, so it is null both for a detached node
                // and for a node placed under something other than a ConnectNode.
                if (ParentConnect != null)
                {
                    // Each case returns the live settings object, not a copy, so a caller that
                    // edits the returned object edits this node's configuration directly.
                    switch (ParentConnect.TypeConnect)
                    {
                        // USPD_OUT and RS232 share the one serial settings object, so a link of
                        // either type reads the same port, speed and parity values.
                        case ConnectType.enTypeConnect.USPD_OUT:
                        case ConnectType.enTypeConnect.RS232:
                            return RSInfo;

                        // TCP, UDP and TFTPVzliot share _TCPInfo; the separate IPAddres,
                        // IPAddresUDP and IPAddresTFTPVzliot properties therefore all read and
                        // write the same address.
                        case ConnectType.enTypeConnect.TCP:
                        case ConnectType.enTypeConnect.UDP:
                        case ConnectType.enTypeConnect.TFTPVzliot:
                            // Returned through TCPINFO, which exposes the same _TCPInfo instance.
                            return TCPINFO;

                        // TCPMoxaRealCom has its own settings object with both a data port and a
                        // command port.
                        case ConnectType.enTypeConnect.TCPMoxaRealCom:
                            return TCPINFOMOXA;

                        // GSM and ModemPool share _GSMInfo; CreatePropertyModemPool likewise loads
                        // ModemPool links with the GSM row ids.
                        case ConnectType.enTypeConnect.GSM:
                        case ConnectType.enTypeConnect.ModemPool:
                            return GSMInfo;

                        // OPC links use _OPCInfo with an address and two server names.
                        case ConnectType.enTypeConnect.OPC:
                            return OPCInfo;

                        // OPC UA links use _OpcUaInfo, holding URL, user name and password
                        // strings.
                        case ConnectType.enTypeConnect.OPCUA:
                            return OPCUAinfo;

                        // TCPMind links use _MindInfo, which carries IP, mask, gateway, port, MAC
                        // and serial settings.
                        case ConnectType.enTypeConnect.TCPMind:
                            return mindInfo;

                        // MindCSD links use _MindCSDInfo, which combines GSM-side and CAN-side
                        // serial settings.
                        case ConnectType.enTypeConnect.MindCSD:
                            return MindCSDInfo;

                        // PulsarServer links carry only a port number.
                        case ConnectType.enTypeConnect.PulsarServer:
                            return PulsarServerinfo;

                        // PulsarTCPServerNS links carry only a port; AfterMove copies that port
                        // into the AddrNet of moved devices.
                        case ConnectType.enTypeConnect.PulsarTCPServerNS:
                            return PulsarTCPServerNSinfo;

                        // TCPServerID links carry a port and a client id string.
                        case ConnectType.enTypeConnect.TCPServerID:
                            return TCPServerIDinfo;

                        // RadioModemPulsar links use serial settings plus a modem number string.
                        case ConnectType.enTypeConnect.RadioModemPulsar:
                            return RadioModemPulsarInfo;

                        // PLCModem links use _PLCInfo, whose values CreateXmlPropertyUSPD writes
                        // under RS232 property names.
                        case ConnectType.enTypeConnect.PLCModem:
                            return PLCInfo;

                        // TCP_PulsarModem4kInfo builds a new TCPPulsarModem4kInfo from TCPINFO and
                        // RSInfo on every read; the setter writes its two parts back into _RS232
                        // and _TCPInfo.
                        case ConnectType.enTypeConnect.TCP_PulsarModem4k:
                            return TCP_PulsarModem4kInfo;

                        // RadioUSB links use their own serial settings, whose port number is
                        // checked for uniqueness like the RS232 one.
                        case ConnectType.enTypeConnect.RadioUSB:
                            return RADIOUSBInfo;

                        // RadioLink links use _RadioLink, which holds serial, TCP and access-point
                        // settings together.
                        case ConnectType.enTypeConnect.RadioLink:
                            return RADIOLINKInfo;

                        // LoraOrion links hold only a network point string.
                        case ConnectType.enTypeConnect.LoraOrion:
                            return LORAORIONInfo;

                        // A Container link has no parameters; a fresh empty object is returned
                        // each time, and the setter has no case for it, so writes are ignored.
                        case ConnectType.enTypeConnect.Container:
                            return new Object();
                        // BacNetUdp links hold an address string and a port number.
                        case ConnectType.enTypeConnect.BacNetUdp:
                            return BacNetUDPInfo;
                        // Teleoffis links return the object holding the port and imei.
                        case ConnectType.enTypeConnect.Teleoffis:
                            return TeleOffisinf;


                    }
                }
                else
                {
                    // Fallback for a node with no parent link: the chain checks fields in a fixed
                    // order and returns the first that is non-null.
                    if (_RS232 != null)
                        return RSInfo;

                    if (_TCPInfo != null)
                        return TCPINFO;

                    if (_TCPInfoMoxa != null)
                        return TCPINFOMOXA;

                    if (_GSMInfo != null)
                        return GSMInfo;

                    if (_OPCInfo != null)
                        return OPCInfo;

                    if (_OpcUaInfo != null)
                        return OPCUAinfo;

                    if (_MindInfo != null)
                        return mindInfo;

                    if (_RadioUSBInfo != null)
                        return RADIOUSBInfo;

                    if (_RadioLink != null)
                        return RADIOLINKInfo;

                }
                // Reached when the parent link's type has no case above, or when every checked
                // field is null in the parentless branch.
                return null;
            }
            // The setter copies values into the existing settings objects rather than replacing
            // the fields, so references handed out earlier by the getter see the new values. No
            // change event is raised and IsChanged is not set here.
            set
            {
                // A null value is ignored; past this point ParentConnect is read without a null
                // check, so the setter requires the node to sit under a ConnectNode.
                if (value == null)
                    return;

                // Only the listed link types accept a value; for any other type, including
                // USPD_OUT, ModemPool, OPC, TCPMind, MindCSD, RadioModemPulsar, RadioUSB,
                // RadioLink, BacNetUdp and Teleoffis, the value is dropped without error.
                switch (ParentConnect.TypeConnect)
                {
                    // The value is cast with as and used directly, so an object of another type
                    // makes the cast null and CopyTo then throws NullReferenceException.
                    case ConnectType.enTypeConnect.RS232:
                        (value as SerialTepl.RS232Info).CopyTo(_RS232);
                        break;
                    // TCP, UDP and TFTPVzliot all copy into the shared _TCPInfo, with the same
                    // null-on-wrong-type behaviour as the RS232 case.
                    case ConnectType.enTypeConnect.TCP:
                    case ConnectType.enTypeConnect.UDP:
                    case ConnectType.enTypeConnect.TFTPVzliot:
                        (value as SerialTepl.TCPInfo).CopyTo(_TCPInfo);
                        break;
                    // Fields are copied one by one; the address goes through IPAddress.Parse, so
                    // invalid text throws FormatException after DataBits has already been copied,
                    // leaving the object partly updated.
                    case ConnectType.enTypeConnect.TCPMoxaRealCom:
                        {
                            // A value of the wrong type is ignored here, unlike the RS232 and TCP
                            // cases.
                            SerialTepl.TCPInfoMoxa connect = value as SerialTepl.TCPInfoMoxa;
                            if (connect == null)
                                return;

                            _TCPInfoMoxa.DataBits = connect.DataBits;
                            // The address is parsed from the source's IPAdr text and written into
                            // the existing endpoint, keeping that endpoint object in place.
                            _TCPInfoMoxa.IPEnd.Address = IPAddress.Parse(connect.IPAdr);
                            _TCPInfoMoxa.nPort = connect.nPort;
                            _TCPInfoMoxa.nPortMoxa = connect.nPortMoxa;
                            _TCPInfoMoxa.Parity = connect.Parity;
                            _TCPInfoMoxa.ServerMode = connect.ServerMode;
                            _TCPInfoMoxa.Speed = connect.Speed;
                            _TCPInfoMoxa.StopBit = connect.StopBit;
                        }
                        break;


                    // Only a GSM link takes this path; a ModemPool link reads GSMInfo in the
                    // getter but has no case in this switch.
                    case ConnectType.enTypeConnect.GSM:
                        {
                            SerialTepl.GSMInfo connect = value as SerialTepl.GSMInfo;
                            if (connect == null)
                                return;

                            // All GSM settings are copied field by field into the existing object;
                            // a wrong-typed value returned early above.
                            _GSMInfo.DataBit = connect.DataBit;
                            _GSMInfo.MaxRepeat = connect.MaxRepeat;
                            _GSMInfo.Parity = connect.Parity;
                            // Parity2 is read through a cast to RS232Info, so both the bool Parity
                            // and the EParity Parity2 of the source are carried over.
                            _GSMInfo.Parity2 = ((SerialTepl.RS232Info)connect).Parity2;
                            _GSMInfo.PortName = connect.PortName;
                            _GSMInfo.Speed = connect.Speed;
                            _GSMInfo.StopBit = connect.StopBit;
                            _GSMInfo.Tel_Number = connect.Tel_Number;
                            _GSMInfo.TimeOutAfter = connect.TimeOutAfter;
                            _GSMInfo.TimeOutAnswer = connect.TimeOutAnswer;
                        }
                        break;

                    // This case copies the three strings without checking the cast result, so a
                    // value of another type throws NullReferenceException on the first property
                    // read.
                    case ConnectType.enTypeConnect.OPCUA:
                        {
                            SerialTepl.OPCUAInfo connect = value as SerialTepl.OPCUAInfo;
                            _OpcUaInfo.Password = connect.Password;
                            _OpcUaInfo.URL = connect.URL;
                            _OpcUaInfo.Username = connect.Username;
                        }
                        break;

                    // PulsarServer takes only its port from the incoming object.
                    case ConnectType.enTypeConnect.PulsarServer:
                        {
                            SerialTepl.PulsarServerInfo connect = value as SerialTepl.PulsarServerInfo;
                            if (connect == null)
                                return;

                            _PulsarServerInfo.Port = connect.Port;
                        }
                        break;
                    // PulsarTCPServerNS likewise takes only the port.
                    case ConnectType.enTypeConnect.PulsarTCPServerNS:
                        {
                            SerialTepl.PulsarTCPServerNSInfo connect = value as SerialTepl.PulsarTCPServerNSInfo;
                            if (connect == null)
                                return;

                            _PulsarTCPServerNSInfo.Port = connect.Port;
                        }
                        break;
                    // TCPServerID copies both the client id and the port.
                    case ConnectType.enTypeConnect.TCPServerID:
                        {
                            SerialTepl.TCPServerIDInfo connect = value as SerialTepl.TCPServerIDInfo;
                            if (connect == null)
                                return;

                            _TCPServerIDInfo.ClientID = connect.ClientID;
                            _TCPServerIDInfo.Port = connect.Port;
                        }
                        break;

                    // Every PLC field is copied, including RS_addr and MaxPhysicalNetworkSize,
                    // which the grid exposes as separate properties.
                    case ConnectType.enTypeConnect.PLCModem:
                        {
                            SerialTepl.PLCInfo connect = value as SerialTepl.PLCInfo;
                            if (connect == null)
                                return;

                            _PLCInfo.DataBits = connect.DataBits;
                            _PLCInfo.Parity = connect.Parity;
                            _PLCInfo.Parity2 = connect.Parity2;
                            _PLCInfo.PortName = connect.PortName;
                            _PLCInfo.Speed = connect.Speed;
                            _PLCInfo.StopBit = connect.StopBit;
                            _PLCInfo.RS_addr = connect.RS_addr;
                            _PLCInfo.MaxPhysicalNetworkSize = connect.MaxPhysicalNetworkSize;
                        }
                        break;
                    // A direct cast is used here, so a value of another type throws
                    // InvalidCastException instead of being ignored; the RS232 half and the TCP
                    // half are each copied into this node's own objects.
                    case ConnectType.enTypeConnect.TCP_PulsarModem4k:
                        SerialTepl.TCPPulsarModem4kInfo info = (SerialTepl.TCPPulsarModem4kInfo)value;
                        info.RS232.CopyTo(_RS232);
                        info.TCP.CopyTo(_TCPInfo);
                        break;
                    // LoraOrion copies only Ip_Point; a wrong-typed value is ignored.
                    case ConnectType.enTypeConnect.LoraOrion:
                        LoraOrionInfo connect1 = value as LoraOrionInfo;
                        if (connect1 == null)
                            return;

                        _LoraOrionInfo.Ip_Point = connect1.Ip_Point;
                        break;
                }
            }
        }

        /// <summary>
        /// Получить\Установить имя устройства
        /// </summary>
        public override string DisplayName
        {
            // The name shown in the tree; for a Teleoffis parent the stored name is followed by
            // text built from TeleOffisinf.imei, for any other type it is the stored name
            // unchanged.
            get
            {
                // The link kind is read from the parent's Type id here instead of TypeConnect, and
                // the getter dereferences ParentConnect without a check, so a parentless node
                // throws NullReferenceException.
                ConnectType.enTypeConnect TypeConnect = (ConnectType.enTypeConnect)ParentConnect.Type.id;
                if(TypeConnect == ConnectType.enTypeConnect.Teleoffis)
                    return displayname + "(" +  TeleOffisinf.imei.ToString();
                else
                    return displayname;
            }
            // Writes go through the base setter, so the stored name never carries the imei suffix
            // added by the getter.
            set
            {
                base.DisplayName = value;
            }
        }

        /// <summary>
        /// Получить\Установить имя
        /// </summary>
        [Category("\r"+"\r" + "\r" + "Конфигурация")]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.Name)]
        public string Name
        {
            // Returns the stored name without the Teleoffis suffix that DisplayName adds.
            get { return displayname; }
            // Setting the current value again raises nothing; only a real change is stored,
            // announced and marked.
            set
            {
                //Если имя устройства изменилось
                if (value != displayname)
                {
                    displayname = value;
                    // The event carries the Name property id and the new text so listeners can
                    // tell which field changed.
                    PropertyChangeArg parg = new PropertyChangeArg((int)ConnectType.enPropertyTypeConnect.Name, value, true);
                    OnChangProperty(parg);
                    // IsChanged is set after listeners have been notified.
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить примечание к соеденению
        /// </summary>
        [Category("\r" + "\r" + "\r" + "Конфигурация")]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.Comment)]
        public string Comment
        {
            // Plain read of the stored note.
            get { return _Comment; }
            set
            {
                // Same pattern as Name: the field is updated only when the text differs.
                if (value != _Comment)
                {
                    _Comment = value;
                    // This event uses the five-argument PropertyChangeArg constructor, passing two
                    // extra false flags that the Name event does not pass.
                    PropertyChangeArg parg = new PropertyChangeArg((int)ConnectType.enPropertyTypeConnect.Comment, value, true, false, false);
                    OnChangProperty(parg);
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить параметры RS232
        /// </summary>
        public SerialTepl.RS232Info RSInfo { get { return _RS232; } }

        /// <summary>
        /// Получить\Установить номер порта
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.RS232, ConnectType.enTypeConnect.PCIxRS232, ConnectType.enTypeConnect.TCP_PulsarModem4k })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.RS232_PortName, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        [BringToConnectNodeProperty()]
        public int PortName
        {
            // Reads the port number from the shared serial settings used by RS232 and USPD_OUT
            // links.
            get { return RSInfo.PortName; }
            set
            {
                // The uniqueness scan runs only when the number actually changes, so re-entering
                // the current port never throws.
                if (value != RSInfo.PortName)
                {
                    ConnectConfigNode confignode;
                    // CheckUniquePorten compares the new number against ports already held by
                    // competing configurations elsewhere in the tree, as selected by
                    // GetConnectChildrens.
                    if (!CheckUniquePorten(value, out confignode))
                    {
                        // The message names the conflicting configuration by its place, its group
                        // and its link, read through three levels of parents; the throw happens
                        // before RSInfo is touched, so a rejected value leaves the old port in
                        // place.
                        throw new ArgumentException(string.Format(@"Невозможно установить номер порта в {0}, т.к. он уже используется другими подключениями с таким же типом доступа к данным.
Конфликтующее подключение: {1}\{2}\{3}.", value, Environment.NewLine, confignode.ParentConnect.ParentConnects.ParentPlaceNode.DisplayName, confignode.ParentConnect.ParentConnects.DisplayName, confignode.ParentConnect.DisplayName), "RS232.PortName");
                    }

                    // Reached only after the scan found no competing configuration holding this
                    // number.
                    RSInfo.PortName = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Collects the configurations whose port numbers compete with sender's: every
        /// ConnectConfig node under the same database root, minus sender itself, minus any under
        /// sender's own link, and keeping only links of the same type whose groups have the same
        /// node type and that are not mobile. Returns an empty array when no root is found or when
        /// sender's link is mobile.
        /// </summary>
        private ConnectConfigNode[] GetConnectChildrens(ConnectConfigNode sender)
        {
            // sender's parent link is read without a null check, so this method requires sender to
            // sit under a ConnectNode.
            ConnectNode senderconnect = sender.ParentConnect;
            List<ConnectConfigNode> Result = new System.Collections.Generic.List<ConnectConfigNode>();

            // The search root is found from this node, while the filters below compare against
            // sender; callers pass this as sender.
            BDNode bdnode = Utils.Navigator.FindBDNode(this);
            if (bdnode == null)
                return Result.ToArray();

            // A mobile sender competes with nobody: the empty result makes CheckUniquePorten
            // accept any number and CheckRS232PortName settle on 1.
            if (senderconnect.MobileUsage)
                return Result.ToArray();

            // All ConnectConfig nodes below the root are visited, so each port check costs a walk
            // over the whole configuration tree.
            IEnumerable<NodeConfig> srconfigs = Utils.Navigator.FindNodeConfType(bdnode, NodeConfig.TypeNodeConfig.ConnectConfig);
            if (srconfigs != null)
            {
                foreach (NodeConfig nod in srconfigs)
                {
                    // A direct cast, relying on FindNodeConfType having returned only
                    // ConnectConfig nodes.
                    ConnectConfigNode srconfig = (ConnectConfigNode)nod;
                    if (srconfig == sender)
                        continue;
                    // Configurations under the same link are never rivals, so configurations on
                    // one link may share a port number.
                    if (srconfig.ParentConnect == sender.ParentConnect)
                        continue;

                    ConnectNode srconect = srconfig.ParentConnect;
                    // Only links of the same type compete; an RS232 link and a RadioUSB link may
                    // both use port 1.
                    if (srconect.TypeConnect != senderconnect.TypeConnect)
                        continue;
                    // The groups above both links must be of the same node type; a link in a group
                    // of a different kind is not compared.
                    if (srconect.ParentConnects.NodeType != senderconnect.ParentConnects.NodeType)
                        continue;
                    // Mobile links are skipped as rivals, just as a mobile sender has no rivals.
                    if (srconect.MobileUsage)
                        continue;

                    // For links inside a USPD group the competition is limited to that same group;
                    // for other group kinds it spans the whole tree. Two RS232 links in different
                    // USPD groups may therefore share a port, while two RS232 links in two
                    // different non-USPD groups of the same kind may not.
                    if (senderconnect.ParentConnects.NodeType == NodeConfig.TypeNodeConfig.USPD)
                        if (srconect.ParentConnects != senderconnect.ParentConnects)
                            continue;

                    Result.Add(srconfig);
                }
            }
            // May be empty; callers treat an empty result as every port being free.
            return Result.ToArray();
        }

        /// <summary>
        /// Returns false at the first rival config whose PortName equals portname, and hands that
        /// config back through confignode so the caller can name the clash. Returns true with
        /// confignode null when no rival matches, including when the rival list is empty. The
        /// comparison reads the port property that matches each rival's link type.
        /// </summary>
        private bool CheckUniquePorten(int portname, out ConnectConfigNode confignode)
        {
            // Set first so the out parameter holds null on the success path.
            confignode = null;

            // The rival list is rebuilt on every call; CheckRS232PortName calls this once per
            // candidate number.
            ConnectConfigNode[] childConfigs = GetConnectChildrens(this);
            foreach (ConnectConfigNode childConfig in childConfigs)
            {
                // The rival's own link type decides which of its port properties is compared.
                ConnectType.enTypeConnect childType = childConfig.ParentConnect.TypeConnect;
                // RadioUSB rivals are compared by RadioUSBPortName, RadioLink rivals by
                // RadioLinkPortName, and all other rivals by the serial PortName. For example,
                // checking 3 against RadioUSB rivals holding 1 and 3 stops at the second and
                // returns false.
                int childPort = childType == ConnectType.enTypeConnect.RadioUSB ? childConfig.RadioUSBPortName
                    : childType == ConnectType.enTypeConnect.RadioLink ? childConfig.RadioLinkPortName
                    : childConfig.PortName;
                if (childPort == portname)
                {
                    confignode = childConfig;
                    // The first match ends the scan, so only one conflicting configuration is ever
                    // reported.
                    return false;
                }
            }
            // Reached when no rival holds the number, including when there are no rivals at all.
            return true;
        }

        /// <summary>
        /// Установить первый свободный номер порта RS232
        /// </summary>
        public void CheckRS232PortName()
        {
            // Picks the lowest port number, counting from 1, that no rival configuration holds.
            ConnectConfigNode confignode;
            int portname = 1;
            // Each pass tests one candidate; with rivals on 1, 2 and 4 the loop tests 1 and 2,
            // finds 3 free and stops. The loop ends because the rival set is finite.
            while (!CheckUniquePorten(portname, out confignode))
                portname++;

            // Written straight into the field instead of through PortName, so no exception, no
            // change event and no IsChanged mark result.
            _RS232.PortName = portname;
        }

        /// <summary>
        /// Получить\Установить скорость
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.RS232, ConnectType.enTypeConnect.PCIxRS232, ConnectType.enTypeConnect.TCP_PulsarModem4k })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.RS232_Speed, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public int Speed
        {
            // Speed of the shared serial settings; no range check is made here.
            get { return RSInfo.Speed; }
            set
            {
                if (value != RSInfo.Speed)
                {
                    RSInfo.Speed = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить стоповый бит
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.RS232, ConnectType.enTypeConnect.PCIxRS232, ConnectType.enTypeConnect.TCP_PulsarModem4k })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.RS232_StopBit, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public string StopBit
        {
            // Stop-bit setting is kept as text, matching how CreatePropertyRS232 loads it.
            get { return RSInfo.StopBit; }
            set
            {
                if (value != RSInfo.StopBit)
                {
                    RSInfo.StopBit = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить четность
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.RS232, ConnectType.enTypeConnect.PCIxRS232, ConnectType.enTypeConnect.TCP_PulsarModem4k })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.RS232_Parity, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public EParity Parity
        {
            // The grid edits the EParity value Parity2; the RS232 branch of CreateXmlPropertyUSPD
            // writes RSInfo.Parity instead, which this setter does not set directly.
            get { return RSInfo.Parity2; }
            set
            {
                if (value != RSInfo.Parity2)
                {
                    RSInfo.Parity2 = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить количество бит данных
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.RS232, ConnectType.enTypeConnect.PCIxRS232, ConnectType.enTypeConnect.TCP_PulsarModem4k })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.RS232_DataBit, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public int DataBit
        {
            // Data-bit count of the shared serial settings; AddPropertyUSPD_Times also writes this
            // same value to XML.
            get { return RSInfo.DataBits; }
            set
            {
                if (value != RSInfo.DataBits)
                {
                    RSInfo.DataBits = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить параметры IP
        /// </summary>
        public SerialTepl.TCPInfo TCPINFO { get { return _TCPInfo; } }

        /// <summary>
        /// Получить\Установить IP
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.TCP, ConnectType.enTypeConnect.TCP_PulsarModem4k })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.TCP_IP,typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        [BringToConnectNodeProperty()]
        public string IPAddres
        {
            // Reads the address text of the shared _TCPInfo used by TCP, UDP and TFTPVzliot links.
            get { return _TCPInfo.IPAdr; }
            set
            {
                // The new text is compared with the stored text, so only a textual difference
                // triggers parsing.
                if (value != _TCPInfo.IPAdr)
                {
                    // IPAddress.Parse throws FormatException on invalid text before IsChanged is
                    // set, so the old address stays; the parsed value is written into the existing
                    // endpoint object.
                    _TCPInfo.IPEnd.Address = IPAddress.Parse(value);
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить порт
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.TCP, ConnectType.enTypeConnect.TCP_PulsarModem4k })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.TCP_Port, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        [BringToConnectNodeProperty()]
        public int Port
        {
            // Port of the shared TCP settings, also shown by PortTFTPVzliot and PortUDP.
            get { return _TCPInfo.nPort; }
            set
            {
                if (value != _TCPInfo.nPort)
                {
                    _TCPInfo.nPort = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить режим работы\false - клиент, true - сервер.
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.TCP, ConnectType.enTypeConnect.TCP_PulsarModem4k })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.TCP_ServerMode,typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public bool ServerMode
        {
            // The client or server choice of the shared TCP settings.
            get { return _TCPInfo.ServerMode; }
            set
            {
                if (value != _TCPInfo.ServerMode)
                {
                    // The value is stored before the parent is notified, so the parent's handler
                    // already sees the new mode.
                    _TCPInfo.ServerMode = value;

                    // The change is forwarded to the parent link's handler with the parent as
                    // sender; ParentConnect must be set or this throws NullReferenceException.
                    ParentConnect.ChangPropertyHandler(ParentConnect, new NodeConfig.PropertyChangeArg((int)ConnectType.enPropertyTypeConnect.TCP_ServerMode, value,true,true,false));

                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить IP
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.TFTPVzliot })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.TFTPVzliot_IP, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public string IPAddresTFTPVzliot
        {
            // Same _TCPInfo address as IPAddres, exposed under a separate property id for
            // TFTPVzliot links.
            get { return _TCPInfo.IPAdr; }
            set
            {
                if (value != _TCPInfo.IPAdr)
                {
                    // Parsing rules are the same as IPAddres: invalid text throws before anything
                    // is marked changed.
                    _TCPInfo.IPEnd.Address = IPAddress.Parse(value);
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить порт
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.TFTPVzliot })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.TFTPVzliot_Port, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public int PortTFTPVzliot
        {
            // Same nPort as Port and PortUDP, under the TFTPVzliot property id.
            get { return _TCPInfo.nPort; }
            set
            {
                if (value != _TCPInfo.nPort)
                {
                    _TCPInfo.nPort = value;
                    IsChanged = true;
                }
            }
        }


        /// <summary>
        /// Получить\Установить IP
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.UDP })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.UDP_IP, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public string IPAddresUDP
        {
            // UDP view of the shared _TCPInfo address.
            get { return _TCPInfo.IPAdr; }
            set
            {
                if (value != _TCPInfo.IPAdr)
                {
                    // Shares the parse-and-throw behaviour of the other address setters.
                    _TCPInfo.IPEnd.Address = IPAddress.Parse(value);
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить порт
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.UDP })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.UDP_Port, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public int PortUDP
        {
            // UDP view of the shared _TCPInfo port.
            get { return _TCPInfo.nPort; }
            set
            {
                if (value != _TCPInfo.nPort)
                {
                    _TCPInfo.nPort = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить параметры IP для TCP-Moxa
        /// </summary>
        public SerialTepl.TCPInfoMoxa TCPINFOMOXA { get { return _TCPInfoMoxa; } }

        /// <summary>
        /// Получить\Установить IP
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.TCPMoxaRealCom })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.TCP_MoxaIP,typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public string IPAddresMoxa
        {
            // The address is compared in the form IPAddress.ToString produces, so text that parses
            // to the current address but is written differently still counts as a change.
            get { return _TCPInfoMoxa.IPEnd.Address.ToString(); }
            set
            {
                if (value != _TCPInfoMoxa.IPEnd.Address.ToString())
                {
                    // Invalid text throws FormatException from IPAddress.Parse, leaving the old
                    // address in place.
                    _TCPInfoMoxa.IPEnd.Address = IPAddress.Parse(value);
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить скорость
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.TCPMoxaRealCom })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.TCP_MoxaSpeed,typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public int SpeedMoxa
        {
            // Speed of the serial side of a TCPMoxaRealCom link.
            get { return _TCPInfoMoxa.Speed; }
            set
            {
                if (value != _TCPInfoMoxa.Speed)
                {
                    _TCPInfoMoxa.Speed = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить стоповый бит
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.TCPMoxaRealCom })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.TCP_MoxaStopBit,typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public string StopBits
        {
            // Stop-bit text of the TCPMoxaRealCom link, kept apart from the RS232 StopBit
            // property.
            get { return _TCPInfoMoxa.StopBit; }
            set
            {
                if (value != _TCPInfoMoxa.StopBit)
                {
                    _TCPInfoMoxa.StopBit = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить четность
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.TCPMoxaRealCom })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.TCP_MoxaParity, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public EParity ParityMoxa
        {
            // CreatePropertyTCP_Moxa fills this from fixed text values; the grid edits the EParity
            // directly.
            get { return _TCPInfoMoxa.Parity; }
            set
            {
                if (value != _TCPInfoMoxa.Parity)
                {
                    _TCPInfoMoxa.Parity = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить порт связи
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.TCPMoxaRealCom })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.TCP_MoxaPort,typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public int PortMoxa
        {
            // The data port is the Port of the IPEnd endpoint, while the command port below is the
            // separate nPortMoxa field.
            get { return _TCPInfoMoxa.IPEnd.Port; }
            set
            {
                if (value != _TCPInfoMoxa.IPEnd.Port)
                {
                    _TCPInfoMoxa.IPEnd.Port = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить порт команд
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.TCPMoxaRealCom })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.TCP_MoxaPortCmd, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public int CMD_Port
        {
            // Command port, loaded from TCP_MoxaPortCmd rows.
            get { return _TCPInfoMoxa.nPortMoxa; }
            set
            {
                if (value != _TCPInfoMoxa.nPortMoxa)
                {
                    _TCPInfoMoxa.nPortMoxa = value;
                    IsChanged = true;
                }
            }
        }

        #region Подключение по GSM
        /// <summary>
        /// Получить инициализацию GSM
        /// </summary>
        public SerialTepl.GSMInfo GSMInfo { get { return _GSMInfo; } }

        /// <summary>
        /// Phone number; the attribute lists only GSM, so ModemPool links do not show it though
        /// they share _GSMInfo.
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.GSM })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.GSM_Tel, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public string TelNumber
        {
            // Stored as text exactly as entered or loaded, without validation.
            get { return _GSMInfo.Tel_Number; }
            set
            {
                if (value != _GSMInfo.Tel_Number)
                {
                    _GSMInfo.Tel_Number = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить номер порта
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.GSM, ConnectType.enTypeConnect.ModemPool })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.GSM_PortName, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        [BringToConnectNodeProperty()]
        public int PortNameGSM
        {
            // Unlike PortName, this port is stored without any uniqueness check against other
            // links.
            get { return _GSMInfo.PortName; }
            set
            {
                if (value != _GSMInfo.PortName)
                {
                    _GSMInfo.PortName = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить скорость приема\передачи данных в порт
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.GSM, ConnectType.enTypeConnect.ModemPool })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.GSM_Speed, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        [BringToConnectNodeProperty()]
        public int SpeedGSM
        {
            // Speed of the serial port used by GSM and ModemPool links.
            get { return _GSMInfo.Speed; }
            set
            {
                if (value != _GSMInfo.Speed)
                {
                    _GSMInfo.Speed = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить стоповый бит
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.GSM, ConnectType.enTypeConnect.ModemPool })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.GSM_StopBit, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        [BringToConnectNodeProperty()]
        public string StopBitGSM
        {
            // Stop-bit text for the GSM serial side.
            get { return _GSMInfo.StopBit; }
            set
            {
                if (value != _GSMInfo.StopBit)
                {
                    _GSMInfo.StopBit = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить четность
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.GSM, ConnectType.enTypeConnect.ModemPool })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.GSM_Parity, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        [BringToConnectNodeProperty()]
        public bool ParityGSM
        {
            // GSM parity is a bool here, and CreateXmlPropertyUSPD passes that bool as is rather
            // than as 1 or 0.
            get { return _GSMInfo.Parity; }
            set
            {
                if (value != _GSMInfo.Parity)
                {
                    _GSMInfo.Parity = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить таймаут ожидания ответа
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.GSM })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.GSM_TimeOutAnswer, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public int TimeOutAnswerGSM
        {
            // GSM-only answer timeout, separate from the link-wide TimeOutAnswer; both are written
            // to XML for GSM links only through the GSM branch.
            get { return _GSMInfo.TimeOutAnswer; }
            set
            {
                if (value != _GSMInfo.TimeOutAnswer)
                {
                    _GSMInfo.TimeOutAnswer = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить таймаут между перепосылками
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.GSM })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.GSM_TimeOutAfter, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public int TimeOutAfterGSM
        {
            // GSM-only value between resends, separate from the link-wide TimeOutAfter.
            get { return _GSMInfo.TimeOutAfter; }
            set
            {
                if (value != _GSMInfo.TimeOutAfter)
                {
                    _GSMInfo.TimeOutAfter = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить кол-во перепосылок при отсутсвии ответа
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.GSM })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.GSM_MaxRepeat, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public int MaxRepeatGSM
        {
            // GSM-only resend count, separate from the link-wide MaxRepeat.
            get { return _GSMInfo.MaxRepeat; }
            set
            {
                if (value != _GSMInfo.MaxRepeat)
                {
                    _GSMInfo.MaxRepeat = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить количество бит с даннми
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.GSM, ConnectType.enTypeConnect.ModemPool })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.GSM_DataBit, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        [BringToConnectNodeProperty()]
        public int DataBitGSM
        {
            // Data-bit count of the GSM serial side.
            get { return _GSMInfo.DataBit; }
            set
            {
                if (value != _GSMInfo.DataBit)
                {
                    _GSMInfo.DataBit = value;
                    IsChanged = true;
                }
            }
        }
        #endregion

        #region Подключение по OPC
        /// <summary>
        /// Получить OPCInfo
        /// </summary>
        public SerialTepl.OPCInfo OPCInfo { get { return _OPCInfo; } }

        /// <summary>
        /// OPC address; the getter reads IPAdress text while the setter writes the endpoint
        /// address.
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.OPC })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.OPC_IP, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public string IPAddresOPC
        {
            // Compared as text, so only a textual difference causes a parse.
            get { return _OPCInfo.IPAdress; }
            set
            {
                if (value != _OPCInfo.IPAdress)
                {
                    // IPAddress.Parse throws FormatException on invalid text before IsChanged is
                    // set.
                    _OPCInfo.IPEnd.Address = IPAddress.Parse(value);
                    IsChanged = true;
                }
            }
        }


        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.OPC })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.OPC_DA, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public string DA
        {
            // One of two server name strings of the OPC link, stored without validation.
            get { return _OPCInfo.DA_Name; }
            set
            {
                if (value != _OPCInfo.DA_Name)
                {
                    _OPCInfo.DA_Name = value;
                    IsChanged = true;
                }
            }
        }

        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.OPC })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.OPC_HDA, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public string HDA
        {
            // The second OPC server name string, loaded from OPC_HDA rows.
            get { return _OPCInfo.HDA_Name; }
            set
            {
                if (value != _OPCInfo.HDA_Name)
                {
                    _OPCInfo.HDA_Name = value;
                    IsChanged = true;
                }
            }
        }
        #endregion

        #region Подключение по OPC UA
        /// <summary>
        /// Получить OPCUAInfo
        /// </summary>
        public SerialTepl.OPCUAInfo OPCUAinfo { get { return _OpcUaInfo; } }

        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.OPCUA })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.OPCUA_URL, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public string URL
        {
            // Reads and writes go through OPCUAinfo, the same object as _OpcUaInfo.
            get { return OPCUAinfo.URL; }
            set
            {
                if (value != OPCUAinfo.URL)
                {
                    OPCUAinfo.URL = value;
                    IsChanged = true;
                }
            }
        }

        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.OPCUA })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.OPCUA_Username, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public string Username
        {
            // User name string of the OPC UA link, stored as entered.
            get { return OPCUAinfo.Username; }
            set
            {
                if (value != OPCUAinfo.Username)
                {
                    OPCUAinfo.Username = value;
                    IsChanged = true;
                }
            }
        }

        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.OPCUA })]
        [Category("\r" + "\r" + "Параметры подключения")]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.OPCUA_Password, typeof(ConnectType.enPropertyTypeConnect))]
        public string Password
        {
            // Password string of the OPC UA link, held in the same settings object as the URL and
            // user name.
            get { return OPCUAinfo.Password; }
            set
            {
                if (value != OPCUAinfo.Password)
                {
                    OPCUAinfo.Password = value;
                    IsChanged = true;
                }
            }
        }
        #endregion

        #region Подключение по TCP-Mind

        /// <summary>
        /// Получить MindInfo
        /// </summary>
        public SerialTepl.MindInfo mindInfo { get { return _MindInfo; } }

        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.TCPMind })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.TCPMind_IP, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public string IPAddresMind
        {
            // The getter reads the IP member of _MindInfo and the setter writes IPEnd.Address, so
            // the grid shows whatever IP returns for that object.
            get { return _MindInfo.IP.ToString(); }
            set
            {
                if (value != _MindInfo.IP.ToString())
                {
                    // Invalid text throws FormatException before IsChanged is set.
                    _MindInfo.IPEnd.Address = IPAddress.Parse(value);
                    IsChanged = true;
                }
            }
        }

        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.TCPMind })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.TCPMind_NetMask, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public string NetMask
        {
            // The mask is held as an IPAddress and shown in its ToString form.
            get { return _MindInfo.NetMask.ToString(); }
            set
            {
                if (value != _MindInfo.NetMask.ToString())
                {
                    // A mask must parse as an address; otherwise FormatException leaves the old
                    // mask.
                    _MindInfo.NetMask = IPAddress.Parse(value);
                    IsChanged = true;
                }
            }
        }

        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.TCPMind })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.TCPMind_Gateway, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public string Gateway
        {
            // Gateway follows the same parse rules as the mask.
            get { return _MindInfo.Gateway.ToString(); }
            set
            {
                if (value != _MindInfo.Gateway.ToString())
                {
                    _MindInfo.Gateway = IPAddress.Parse(value);
                    IsChanged = true;
                }
            }
        }

        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.TCPMind })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.TCPMind_Port, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public int PortMind
        {
            // The grid reads nPort, while CreatePropertyTCPMind loads the port into IPEnd.Port.
            get { return _MindInfo.nPort; }
            set
            {
                if (value != _MindInfo.nPort)
                {
                    _MindInfo.nPort = value;
                    IsChanged = true;
                }
            }
        }

        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.TCPMind })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.TCPMind_MAC, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public string MAC
        {
            // MAC is stored as free text, without format checks.
            get { return _MindInfo.MAC; }
            set
            {
                if (value != _MindInfo.MAC)
                {
                    _MindInfo.MAC = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить режим работы
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.TCPMind })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.TCPMind_Workmode, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public byte WorkMode
        {
            // Work mode is a byte; CreatePropertyTCPMind loads it with Convert.ToByte, which
            // throws OverflowException for values above 255.
            get { return _MindInfo.Workmode; }
            set
            {
                if (value != _MindInfo.Workmode)
                {
                    _MindInfo.Workmode = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// скорости связи со связным модемом 
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.TCPMind })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.TCPMind_Speed, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public int SpeedMind
        {
            // Serial speed on the TCPMind side, loaded from TCPMind_Speed rows.
            get { return _MindInfo.Speed; }
            set
            {
                if (value != _MindInfo.Speed)
                {
                    _MindInfo.Speed = value;
                    IsChanged = true;
                }
            }
        }

        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.TCPMind })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.TCPMind_Parity, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public EParity ParityMind
        {
            // Parity as an EParity; CreatePropertyTCPMind accepts either a member name or a number
            // through Enum.Parse.
            get { return _MindInfo.Parity; }
            set
            {
                if (value != _MindInfo.Parity)
                {
                    _MindInfo.Parity = value;
                    IsChanged = true;
                }
            }
        }

        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.TCPMind })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.TCPMind_DataBit, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public byte DataBitMind
        {
            // Data bits as a byte, with the same 0 to 255 limit on database load.
            get { return _MindInfo.Databit; }
            set
            {
                if (value != _MindInfo.Databit)
                {
                    _MindInfo.Databit = value;
                    IsChanged = true;
                }
            }
        }
        #endregion

        #region Подключение по GSM-CSD для Mind100
        /// <summary>
        /// Получить контроллер Mind100(CSD) 
        /// </summary>
        public SerialTepl.MindCSDInfo MindCSDInfo { get { return _MindCSDInfo; } }

        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.MindCSD })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.MindCSD_Tel, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public string MindCSDTelNumber
        {
            // Phone number of the MindCSD link, stored as text.
            get { return _MindCSDInfo.Tel_Number; }
            set
            {
                if (value != _MindCSDInfo.Tel_Number)
                {
                    _MindCSDInfo.Tel_Number = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить скорость приема\передачи данных в порт модуля GSM
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.MindCSD })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.MindCSD_Speed_GSM, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        [BringToConnectNodeProperty()]
        public int MindCSDSpeed_GSM
        {
            // Serial speed of the GSM side of a MindCSD link.
            get { return _MindCSDInfo.Speed; }
            set
            {
                if (value != _MindCSDInfo.Speed)
                {
                    _MindCSDInfo.Speed = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить номер com порта модуля GSM
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.MindCSD })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.MindCSD_PortName_GSM, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        [BringToConnectNodeProperty()]
        public int MindCSDPortName_GSM
        {
            // Port number of the GSM side; no uniqueness check is made, unlike PortName.
            get { return _MindCSDInfo.PortName; }
            set
            {
                if (value != _MindCSDInfo.PortName)
                {
                    _MindCSDInfo.PortName = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить количество стоп-бит модуля GSM
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.MindCSD })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.MindCSD_StopBit_GSM, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        [BringToConnectNodeProperty()]
        public string MindCSDStopBit_GSM
        {
            // Stop-bit text of the GSM side.
            get { return _MindCSDInfo.StopBit; }
            set
            {
                if (value != _MindCSDInfo.StopBit)
                {
                    _MindCSDInfo.StopBit = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить чётность модуля GSM
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.MindCSD })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.MindCSD_Parity_GSM, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        [BringToConnectNodeProperty()]
        public bool MindCSDParity_GSM
        {
            // GSM-side parity is a bool, while the CAN-side parity below is an EParity.
            get { return _MindCSDInfo.Parity; }
            set
            {
                if (value != _MindCSDInfo.Parity)
                {
                    _MindCSDInfo.Parity = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить таймаут ожидания ответа модуля GSM
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.MindCSD })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.MindCSD_TimeOutAnswer_GSM, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public int MindCSDTimeOutAnswer_GSM
        {
            // Answer timeout of the GSM side, kept inside _MindCSDInfo and separate from the
            // link-wide one.
            get { return _MindCSDInfo.TimeOutAnswer; }
            set
            {
                if (value != _MindCSDInfo.TimeOutAnswer)
                {
                    _MindCSDInfo.TimeOutAnswer = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить таймаут между перепосылками модуля GSM
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.MindCSD })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.MindCSD_TimeOutAfter_GSM, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public int MindCSDTimeOutAfter_GSM
        {
            // Value between resends on the GSM side.
            get { return _MindCSDInfo.TimeOutAfter; }
            set
            {
                if (value != _MindCSDInfo.TimeOutAfter)
                {
                    _MindCSDInfo.TimeOutAfter = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить кол-во перепосылок при отсутсвии ответа модуля GSM
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.MindCSD })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.MindCSD_MaxRepeat_GSM, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public int MindCSDMaxRepeat_GSM
        {
            // Resend count on the GSM side.
            get { return _MindCSDInfo.MaxRepeat; }
            set
            {
                if (value != _MindCSDInfo.MaxRepeat)
                {
                    _MindCSDInfo.MaxRepeat = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить количество бит с даннми модуля GSM
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.MindCSD })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.MindCSD_DataBit_GSM, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        [BringToConnectNodeProperty()]
        public int MindCSDDataBit_GSM
        {
            // Data bits of the GSM side are an int here, but CreatePropertyMindCSD loads them with
            // Convert.ToByte, so a stored value above 255 throws on load.
            get { return _MindCSDInfo.DataBit; }
            set
            {
                if (value != _MindCSDInfo.DataBit)
                {
                    _MindCSDInfo.DataBit = value;
                    IsChanged = true;
                }
            }
        }

        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.MindCSD })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.MindCSD_CAN, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public byte MindCSD_CAN
        {
            // CAN value as a byte, loaded with Convert.ToByte.
            get { return _MindCSDInfo.CAN; }
            set
            {
                if (value != _MindCSDInfo.CAN)
                {
                    _MindCSDInfo.CAN = value;
                    IsChanged = true;
                }
            }
        }

        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.MindCSD })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.MindCSD_Speed_CAN, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public int MindCSDSpeed_CAN
        {
            // Speed of the CAN side, independent of the GSM-side speed.
            get { return _MindCSDInfo.SpeedCAN; }
            set
            {
                if (value != _MindCSDInfo.SpeedCAN)
                {
                    _MindCSDInfo.SpeedCAN = value;
                    IsChanged = true;
                }
            }
        }

        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.MindCSD })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.MindCSD_StopBit_CAN, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public byte MindCSDStopBit_CAN
        {
            // CAN-side stop bits are a byte, unlike the text stop bits of the GSM side.
            get { return _MindCSDInfo.StopbitCAN; }
            set
            {
                if (value != _MindCSDInfo.StopbitCAN)
                {
                    _MindCSDInfo.StopbitCAN = value;
                    IsChanged = true;
                }
            }
        }

        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.MindCSD })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.MindCSD_Parity_CAN, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public EParity MindCSDParity_CAN
        {
            // CAN-side parity as an EParity, parsed by name or number when loaded.
            get { return _MindCSDInfo.ParityCAN; }
            set
            {
                if (value != _MindCSDInfo.ParityCAN)
                {
                    _MindCSDInfo.ParityCAN = value;
                    IsChanged = true;
                }
            }
        }

        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.MindCSD })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.MindCSD_DataBit_CAN, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public byte MindCSDDataBit_CAN
        {
            // CAN-side data bits as a byte.
            get { return _MindCSDInfo.DatabitCAN; }
            set
            {
                if (value != _MindCSDInfo.DatabitCAN)
                {
                    _MindCSDInfo.DatabitCAN = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить пароль для Mind-CSD
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.MindCSD })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.MindCSD_Password, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public string PasswordMind
        {
            // Password text for the MindCSD link, stored in _MindCSDInfo alongside the other
            // settings.
            get { return _MindCSDInfo.PasswordMind; }
            set
            {
                if (value != _MindCSDInfo.PasswordMind)
                {
                    _MindCSDInfo.PasswordMind = value;
                    IsChanged = true;
                }
            }
        }
        #endregion

        #region Подключение контроллер PulsarServer
        /// <summary>
        /// Получить контроллер PulsarServer
        /// </summary>
        public SerialTepl.PulsarServerInfo PulsarServerinfo { get { return _PulsarServerInfo; } }

        /// <summary>
        /// Получить\Установить порт
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.PulsarServer })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.PulsarServer_Port, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public ushort PortPulsarServer
        {
            // The ushort type limits the port to 0 to 65535; CreatePropertyPulsarServer loads it
            // with Convert.ToUInt16, which throws OverflowException outside that range.
            get { return _PulsarServerInfo.Port; }
            set
            {
                if (value != _PulsarServerInfo.Port)
                {
                    _PulsarServerInfo.Port = value;
                    IsChanged = true;
                }
            }
        }
        #endregion

        #region Подключение контроллер PulsarTCPServerNS
        /// <summary>
        /// Получить контроллер PulsarTCPServerNS
        /// </summary>
        public SerialTepl.PulsarTCPServerNSInfo PulsarTCPServerNSinfo { get { return _PulsarTCPServerNSInfo; } }

        /// <summary>
        /// Получить\Установить порт
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.PulsarTCPServerNS })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.PulsarTCPServerNS_Port, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public ushort PortPulsarTCPServerNS
        {
            // Same range and load rules as the PulsarServer port; AfterMove also copies this port
            // into the AddrNet of devices moved under such a link.
            get { return _PulsarTCPServerNSInfo.Port; }
            set
            {
                if (value != _PulsarTCPServerNSInfo.Port)
                {
                    _PulsarTCPServerNSInfo.Port = value;
                    IsChanged = true;
                }
            }
        }
        #endregion

        #region Подключение TCPServerID
        /// <summary>
        /// Получить параметры TCPServerID
        /// </summary>
        public SerialTepl.TCPServerIDInfo TCPServerIDinfo { get { return _TCPServerIDInfo; } }

        /// <summary>
        /// Получить\Установить порт
        /// </summary>
        [BringToConnectNodeProperty()]
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.TCPServerID })]
        [Category("\r" + "\r" + "Параметры подключения")]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.TCPServerID_Port, typeof(ConnectType.enPropertyTypeConnect))]
        public ushort PortTCPServerID
        {
            // ushort port of a TCPServerID link, loaded with Convert.ToUInt16.
            get { return _TCPServerIDInfo.Port; }
            set
            {
                if (value != _TCPServerIDInfo.Port)
                {
                    _TCPServerIDInfo.Port = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить идентификатор клиента
        /// </summary>
        [Category("\r" + "\r" + "Параметры подключения")]
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.TCPServerID })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.TCPServerID_ClientID, typeof(ConnectType.enPropertyTypeConnect))]
        public string ClientIDTCPServerID
        {
            // Client id text, stored as entered.
            get { return _TCPServerIDInfo.ClientID; }
            set
            {
                if (value != _TCPServerIDInfo.ClientID)
                {
                    _TCPServerIDInfo.ClientID = value;
                    IsChanged = true;
                }
            }
        }
        #endregion

        #region Подключение PLC модем
        /// <summary>
        /// Получить PLC модем
        /// </summary>
        public SerialTepl.PLCInfo PLCInfo { get { return _PLCInfo; } }

        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.PLCModem })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.PLC_RS232_Name, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        [BringToConnectNodeProperty()]
        public int PLC_RS232_Name
        {
            // Port number of the PLC modem's serial side; no uniqueness check is made.
            get { return _PLCInfo.PortName; }
            set
            {
                if (value != _PLCInfo.PortName)
                {
                    _PLCInfo.PortName = value;
                    IsChanged = true;
                }
            }
        }

        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.PLCModem})]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.PLC_MaxPhysicalNetworkSize, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        [BringToConnectNodeProperty()]
        public int MaxPhysicalNetworkSize
        {
            // Stored as given; loaded from PLC_MaxPhysicalNetworkSize rows.
            get { return _PLCInfo.MaxPhysicalNetworkSize; }
            set
            {
                if (value != _PLCInfo.MaxPhysicalNetworkSize)
                {
                    _PLCInfo.MaxPhysicalNetworkSize = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// PLC parity is a bool; CreateXmlPropertyUSPD turns it into 1 or 0 under the RS232_Parity
        /// name.
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.PLCModem })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.PLC_RS232_Parity, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public bool PLC_Parity
        {
            get { return _PLCInfo.Parity; }
            set
            {
                if (value != _PLCInfo.Parity)
                {
                    _PLCInfo.Parity = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Written to XML under the RS232_Speed name for PLC links.
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.PLCModem })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.PLC_RS232_Speed, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public int PLC_Speed
        {
            get { return _PLCInfo.Speed; }
            set
            {
                if (value != _PLCInfo.Speed)
                {
                    _PLCInfo.Speed = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// PLC data bits; the PLC XML branch writes _RS232.DataBits through AddPropertyUSPD_Times,
        /// not this value.
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.PLCModem })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.PLC_RS232_DataBit, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public int PLC_DataBit
        {
            get { return _PLCInfo.DataBits; }
            set
            {
                if (value != _PLCInfo.DataBits)
                {
                    _PLCInfo.DataBits = value;
                    IsChanged = true;
                }
            }
        }
 
        /// <summary>
        /// Written to XML under the RS232_StopBit name.
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.PLCModem })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.PLC_RS232_StopBit, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public string PLC_StopBit
        {
            get { return _PLCInfo.StopBit; }
            set
            {
                if (value != _PLCInfo.StopBit)
                {
                    _PLCInfo.StopBit = value;
                    IsChanged = true;
                }
            }
        }
 
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.PLCModem })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.PLC_RS_Addr, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public int PLC_RS_Addr
        {
            // Address value of the PLC link, written to XML as PLC_RS_Addr.
            get { return _PLCInfo.RS_addr; }
            set
            {
                if (value != _PLCInfo.RS_addr)
                {
                    _PLCInfo.RS_addr = value;
                    IsChanged = true;
                }
            }
        }
        #endregion

        #region Подключение модем - Pulsar
        /// <summary>
        /// Получить модем - Pulsar
        /// </summary>
        public SerialTepl.RadioModemPulsarInfo RadioModemPulsarInfo { get { return _RadioModemPulsarInfo; } }

        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.RadioModemPulsar })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.RadioModemPulsar_RS232_Name, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        [BringToConnectNodeProperty()]
        public int RadioModemPulsarPortName
        {
            // Serial port number of a RadioModemPulsar link, with no uniqueness check.
            get { return _RadioModemPulsarInfo.PortName; }
            set
            {
                if (value != _RadioModemPulsarInfo.PortName)
                {
                    _RadioModemPulsarInfo.PortName = value;
                    IsChanged = true;
                }
            }
        }

        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.RadioModemPulsar })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.RadioModemPulsar_RS232_Speed, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        [BringToConnectNodeProperty()]
        public int RadioModemPulsarSpeed
        {
            // Serial speed of a RadioModemPulsar link.
            get { return _RadioModemPulsarInfo.Speed; }
            set
            {
                if (value != _RadioModemPulsarInfo.Speed)
                {
                    _RadioModemPulsarInfo.Speed = value;
                    IsChanged = true;
                }
            }
        }

        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.RadioModemPulsar })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.RadioModemPulsar_RS232_StopBit, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        [BringToConnectNodeProperty()]
        public string RadioModemPulsarStopBit
        {
            // Stop-bit text of a RadioModemPulsar link.
            get { return _RadioModemPulsarInfo.StopBit; }
            set
            {
                if (value != _RadioModemPulsarInfo.StopBit)
                {
                    _RadioModemPulsarInfo.StopBit = value;
                    IsChanged = true;
                }
            }
        }

        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.RadioModemPulsar })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.RadioModemPulsar_RS232_Parity, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        [BringToConnectNodeProperty()]
        public bool RadioModemPulsarParity
        {
            // Parity as a bool, loaded with Convert.ToBoolean.
            get { return _RadioModemPulsarInfo.Parity; }
            set
            {
                if (value != _RadioModemPulsarInfo.Parity)
                {
                    _RadioModemPulsarInfo.Parity = value;
                    IsChanged = true;
                }
            }
        }

        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.RadioModemPulsar })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.RadioModemPulsar_RadioModem_Number, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public string RadioModemPulsarNumber
        {
            // Modem number kept as text, so leading zeros typed by the user are preserved.
            get { return _RadioModemPulsarInfo.ModemNumber; }
            set
            {
                if (value != _RadioModemPulsarInfo.ModemNumber)
                {
                    _RadioModemPulsarInfo.ModemNumber = value;
                    IsChanged = true;
                }
            }
        }

        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.RadioModemPulsar })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.RadioModemPulsar_RS232_DataBit, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        [BringToConnectNodeProperty()]
        public int RadioModemPulsarDataBit
        {
            // Data bits of a RadioModemPulsar link.
            get { return _RadioModemPulsarInfo.DataBits; }
            set
            {
                if (value != _RadioModemPulsarInfo.DataBits)
                {
                    _RadioModemPulsarInfo.DataBits = value;
                    IsChanged = true;
                }
            }
        }
        #endregion

        #region Подключение TCP_PulsarModem4k
        /// <summary>
        /// A new wrapper is built on each read, so two reads return two distinct objects; the
        /// values come from TCPINFO and RSInfo at the time of the read.
        /// </summary>
        public SerialTepl.TCPPulsarModem4kInfo TCP_PulsarModem4kInfo { get { return new TCPPulsarModem4kInfo(TCPINFO, RSInfo); } }
        #endregion

        #region Подключение RadioUSB
        
        /// <summary>
        /// The RadioUSB settings object itself, not a copy.
        /// </summary>
        public SerialTepl.RadioUSBInfo RADIOUSBInfo { get { return _RadioUSBInfo; } }


        /// <summary>
        /// Получить\Установить номер порта
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.RadioUSB })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.RadioUSB_PortName, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        [BringToConnectNodeProperty()]
        public int RadioUSBPortName
        {
            // Port number of a RadioUSB link; rivals of this type are compared by this same
            // property in CheckUniquePorten.
            get { return _RadioUSBInfo.PortName; } 
            set
            {
                // The scan runs only when the number changes.
                if (value != _RadioUSBInfo.PortName)
                {
                    ConnectConfigNode confignode;
                    // Rivals are other RadioUSB configurations chosen by GetConnectChildrens,
                    // compared through their RadioUSBPortName.
                    if (!CheckUniquePorten(value, out confignode))
                    {
                        // Same message as the RS232 setter, including the parameter name
                        // RS232.PortName; the throw leaves the old port unchanged.
                        throw new ArgumentException(string.Format(@"Невозможно установить номер порта в {0}, т.к. он уже используется другими подключениями с таким же типом доступа к данным.
Конфликтующее подключение: {1}\{2}\{3}.", value, Environment.NewLine, confignode.ParentConnect.ParentConnects.ParentPlaceNode.DisplayName, confignode.ParentConnect.ParentConnects.DisplayName, confignode.ParentConnect.DisplayName), "RS232.PortName");
                    }

                    // Stored only after the scan found no rival holding this number.
                    _RadioUSBInfo.PortName = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить скорость
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.RadioUSB })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.RadioUSB_Speed, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public int RadioUSBSpeed
        {
            // Speed of the RadioUSB serial side.
            get { return _RadioUSBInfo.Speed; }
            set
            {
                if (value != _RadioUSBInfo.Speed)
                {
                    _RadioUSBInfo.Speed = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить стоповый бит
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.RadioUSB })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.RadioUSB_StopBit, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public string RadioUSBStopBit
        {
            // Stop-bit text of the RadioUSB link.
            get { return _RadioUSBInfo.StopBit; }
            set
            {
                if (value != _RadioUSBInfo.StopBit)
                {
                    _RadioUSBInfo.StopBit = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить четность
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.RadioUSB })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.RadioUSB_Parity, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public bool RadioUSBParity
        {
            // Parity as a bool; the database load recognises only two text values and leaves it
            // unchanged otherwise.
            get { return _RadioUSBInfo.Parity; }
            set
            {
                if (value != _RadioUSBInfo.Parity)
                {
                    _RadioUSBInfo.Parity = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить количество бит данных
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.RadioUSB })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.RadioUSB_DataBit, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public int RadioUSBDataBit
        {
            // Data bits of the RadioUSB link; the RadioUSB XML branch writes _RS232.DataBits
            // instead through AddPropertyUSPD_Times.
            get { return _RadioUSBInfo.DataBits; }
            set
            {
                if (value != _RadioUSBInfo.DataBits)
                {
                    _RadioUSBInfo.DataBits = value;
                    IsChanged = true;
                }
            }
        }
        #endregion

        #region Подключение Lora Orion
        
        /// <summary>
        /// The LoraOrion settings object, which holds only Ip_Point.
        /// </summary>
        public SerialTepl.LoraOrionInfo LORAORIONInfo { get { return _LoraOrionInfo; } }


        /// <summary>
        /// Получить\Установить точку сети
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.LoraOrion })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.LoraOrion_Net_point, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        [BringToConnectNodeProperty()]
        public string Lora_Orion_Net_point
        {
            // Network point text of the LoraOrion link.
            get { return _LoraOrionInfo.Ip_Point; }
            set
            {
                if (value != _LoraOrionInfo.Ip_Point)
                {
                    // Stored before the parent is notified, so the parent's handler sees the new
                    // value.
                    _LoraOrionInfo.Ip_Point = value;
                    // The parent link is told of the change, with flags true, true, false;
                    // ParentConnect must be set.
                    ParentConnect.ChangPropertyHandler(ParentConnect, new NodeConfig.PropertyChangeArg((int)ConnectType.enPropertyTypeConnect.LoraOrion_Net_point, value, true, true, false));

                    IsChanged = true;
                }
            }
        }
        #endregion

        #region BACnet/IP(UDP)
        /// <summary>
        /// The BacNetUdp settings object, holding an address string and a port.
        /// </summary>
        public SerialTepl.BacNetUDPInfo BacNetUDPInfo { get { return _BacNetUDPInfo; } }

        /// <summary>
        /// Получить\Установить  IP "BACnet/IP(UDP)"
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.BacNetUdp })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.BacNet_IP, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        [BringToConnectNodeProperty()]
        public string BacNetUDPIP
        {
            // The address is plain text here; no IPAddress parsing takes place, so any text is
            // accepted.
            get { return _BacNetUDPInfo.IpАdr; }
            set
            {
                if (value != _BacNetUDPInfo.IpАdr)
                {
                    _BacNetUDPInfo.IpАdr = value;
                    // Like the LoraOrion point, the change is forwarded to the parent link's
                    // handler.
                    ParentConnect.ChangPropertyHandler(ParentConnect, new NodeConfig.PropertyChangeArg((int)ConnectType.enPropertyTypeConnect.BacNet_IP, value, true, true, false));
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить  порт "BACnet/IP(UDP)"
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.BacNetUdp })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.BacNet_Port, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        [BringToConnectNodeProperty()]
        public int BacNetUDPPort
        {
            // Port of the BacNetUdp link, starting from the declared default until loaded or
            // edited.
            get { return _BacNetUDPInfo.port; }
            set
            {
                if (value != _BacNetUDPInfo.port)
                {
                    _BacNetUDPInfo.port = value;
                    // Forwarded to the parent link with the BacNet_Port id.
                    ParentConnect.ChangPropertyHandler(ParentConnect, new NodeConfig.PropertyChangeArg((int)ConnectType.enPropertyTypeConnect.BacNet_Port, value, true, true, false));
                    IsChanged = true;
                }
            }
        }
        #endregion

        #region Подключение RadioModemLora
        /// <summary>
        /// The RadioLink settings object, shared by the serial, TCP and access-point properties
        /// below.
        /// </summary>
        public SerialTepl.RadioLinkInfo RADIOLINKInfo { get { return _RadioLink; } }

        /// <summary>
        /// Получить\Установить Режим работы порта
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.RadioLink })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.RadioLink_PortMode, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        [BringToConnectNodeProperty()]
        public enRadioLinkMode RadioLinkPortMode
        {
            // Port mode of the RadioLink link; the database load casts any integer to
            // enRadioLinkMode without a range check.
            get { return _RadioLink.RadioLinkMode; }
            set
            {
                if (value != _RadioLink.RadioLinkMode)
                {
                    _RadioLink.RadioLinkMode = value;
                    // The mode change is forwarded to the parent link's handler.
                    ParentConnect.ChangPropertyHandler(ParentConnect, new NodeConfig.PropertyChangeArg((int)ConnectType.enPropertyTypeConnect.RadioLink_PortMode, value, true, true, false));
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить номер порта
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.RadioLink })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.RadioLink_PortName, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        [BringToConnectNodeProperty()]
        public int RadioLinkPortName
        {
            // Port number of a RadioLink link, checked like the RS232 and RadioUSB port numbers.
            get { return _RadioLink.PortName; }
            set
            {
                if (value != _RadioLink.PortName)
                {
                    ConnectConfigNode confignode;
                    // Rivals of this type are compared by their RadioLinkPortName.
                    if (!CheckUniquePorten(value, out confignode))
                    {
                        throw new ArgumentException(string.Format(@"Невозможно установить номер порта в {0}, т.к. он уже используется другими подключениями с таким же типом доступа к данным.
Конфликтующее подключение: {1}\{2}\{3}.", value, Environment.NewLine, confignode.ParentConnect.ParentConnects.ParentPlaceNode.DisplayName, confignode.ParentConnect.ParentConnects.DisplayName, confignode.ParentConnect.DisplayName), "RS232.PortName");
                    }

                    // Stored only when no rival holds the number.
                    _RadioLink.PortName = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить скорость
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.RadioLink })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.RadioLink_Speed, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public int RadioLinkSpeed
        {
            // Serial speed of the RadioLink link.
            get { return _RadioLink.Speed; }
            set
            {
                if (value != _RadioLink.Speed)
                {
                    _RadioLink.Speed = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить стоповый бит
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.RadioLink })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.RadioLink_StopBit, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public string RadioLinkStopBit
        {
            // Stop-bit text of the RadioLink link.
            get { return _RadioLink.StopBit; }
            set
            {
                if (value != _RadioLink.StopBit)
                {
                    _RadioLink.StopBit = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить четность
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.RadioLink })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.RadioLink_Parity, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public bool RadioLinkParity
        {
            // Parity as a bool, loaded from the same two text values as RadioUSB.
            get { return _RadioLink.Parity; }
            set
            {
                if (value != _RadioLink.Parity)
                {
                    _RadioLink.Parity = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить количество бит данных
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.RadioLink })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.RadioLink_DataBit, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public int RadioLinkDataBit
        {
            // Data bits of the RadioLink link.
            get { return _RadioLink.DataBits; }
            set
            {
                if (value != _RadioLink.DataBits)
                {
                    _RadioLink.DataBits = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить IP - Адрес точки доступа
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.RadioLink })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.RadioLink_TCP_IP, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public string RadioLink_TCP_IP
        {
            // Address text of the RadioLink TCP side, stored without parsing.
            get { return _RadioLink.IP_Address; }
            set
            {
                if (value != _RadioLink.IP_Address)
                {
                    _RadioLink.IP_Address = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить порт точки доступа
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.RadioLink })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.RadioLink_TCP_Port, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public int RadioLink_TCP_Port
        {
            // Port of the RadioLink TCP side.
            get { return _RadioLink.IP_Port; }
            set
            {
                if (value != _RadioLink.IP_Port)
                {
                    _RadioLink.IP_Port = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить IP-адрес точки доступа в конфигураторе
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.RadioLink })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.RadioLink_Chirpstack_Point, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public string RadioLink_Chirpstack_Point
        {
            // Address text of the access point, stored as entered.
            get { return _RadioLink.Chirpstack_Point; }
            set
            {
                if (value != _RadioLink.Chirpstack_Point)
                {
                    _RadioLink.Chirpstack_Point = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить имя пользователя
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.RadioLink })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.RadioLink_Chirpstack_Login, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public string RadioLink_Chirpstack_Login
        {
            // Login text for the access point.
            get { return _RadioLink.Chirpstack_Login; }
            set
            {
                if (value != _RadioLink.Chirpstack_Login)
                {
                    _RadioLink.Chirpstack_Login = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить пароль
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.RadioLink })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.RadioLink_Chirpstack_Password, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public string RadioLink_Chirpstack_Password
        {
            // Password text for the access point, stored in the same settings object.
            get { return _RadioLink.Chirpstack_Password; }
            set
            {
                if (value != _RadioLink.Chirpstack_Password)
                {
                    _RadioLink.Chirpstack_Password = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить приложение
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.RadioLink })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.RadioLink_Chirpstack_Application, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public string RadioLink_Chirpstack_Application
        {
            // Application text for the access point.
            get { return _RadioLink.Chirpstack_Application; }
            set
            {
                if (value != _RadioLink.Chirpstack_Application)
                {
                    _RadioLink.Chirpstack_Application = value;
                    IsChanged = true;
                }
            }
        }
        #endregion

        #region Подключение TeleOffis

        /// <summary>
        /// The Teleoffis settings object; DisplayName also reads imei from it.
        /// </summary>
        public SerialTepl.TeleOffisInfo TeleOffisinf { get { return _TeleOffisInfo; } }

        /// <summary>
        /// Получить\Установить порт
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.Teleoffis })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.Teleoffis_Port, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        [BringToConnectNodeProperty()]
        public int PortTeleoffis
        {
            // Port of the Teleoffis link, loaded with int.Parse.
            get { return _TeleOffisInfo.Port; }
            set
            {
                if (value != _TeleOffisInfo.Port)
                {
                    _TeleOffisInfo.Port = value;
                    // Unlike the other forwarded changes, this one passes false for all three
                    // flags.
                    ParentConnect.ChangPropertyHandler(ParentConnect, new NodeConfig.PropertyChangeArg((int)ConnectType.enPropertyTypeConnect.Teleoffis_Port, value, false, false, false));
                    IsChanged = true;
                }
            }
        }
       
        /// <summary>
        /// Получить\Установить IMEI
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.Teleoffis })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.Teleoffis_IMEI, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "\r" + "Параметры подключения")]
        public ulong IMEITeleoffis
        {
            // The imei, also appended to DisplayName for a Teleoffis link.
            get { return _TeleOffisInfo.imei; }
            // This setter has no equality check, so every assignment, even of the current value,
            // raises the event and marks the node changed.
            set
            {
                _TeleOffisInfo.imei = value;
                // The event goes to this node's own handler with this node as sender, not to the
                // parent link as the port change does.
                ChangPropertyHandler(this, new PropertyChangeArg((int)ConnectType.enPropertyTypeConnect.Teleoffis_IMEI, value, true, true, false));
                IsChanged = true;
            }
        }
        #endregion

        #region Распиания работы датчика

        /// <summary>
        /// Получить\Установить Прочитать в течении
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.Times })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.ReadPeriod, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("Расписание")]
        public string ReadPeriod
        {
            // Schedule text kept as is; no format check is made here.
            get { return _ReadPeriod; }
            set
            {
                if (value != _ReadPeriod)
                {
                    _ReadPeriod = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить Расписание
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.Times })]
        [Category("Расписание")]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.ReadTimes, typeof(ConnectType.enPropertyTypeConnect))]
        public string ReadTimes
        {
            // Schedule text, loaded by both CreateStandartProperty and CreateReadProperty.
            get { return _ReadTimes; }
            set
            {
                if (value != _ReadTimes)
                {
                    _ReadTimes = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// A custom Boolean converter is used for display in the grid; the stored value is a plain
        /// bool.
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.Times })]
        [TypeConverter(typeof(ConvertorsEdit.TeplBooleanConverter))]
        [Category("Расписание")]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.RepeatErrorRead, typeof(ConnectType.enPropertyTypeConnect))]
        public Boolean RepeatErrorRead
        {
            // Loaded from the database with bool.Parse, so only "True" or "False" text is accepted
            // there.
            get { return _RepeatErrorRead; }
            set
            {
                if (value != _RepeatErrorRead)
                {
                    _RepeatErrorRead = value;
                    IsChanged = true;
                }
            }
        }

        #endregion

        #region Таймауты

        /// <summary>
        /// Получить\Установить таймаут ожидания ответа
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.Base })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.TimeOutAnswer, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "Таймауты")]
        public int TimeOutAnswer
        {
            // Link-wide timeout written to XML for PLC, RS232, RadioUSB, RadioLink and TCP links.
            get { return _TimeOutAnswer; }
            set
            {
                if (value != _TimeOutAnswer)
                {
                    _TimeOutAnswer = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить таймаут между отправкой команды и ответом
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.Base })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.TimeOutAfter, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "Таймауты")]
        public int TimeOutAfter
        {
            // Link-wide delay value with the same XML output path as TimeOutAnswer.
            get { return _TimeOutAfter; }
            set
            {
                if (value != _TimeOutAfter)
                {
                    _TimeOutAfter = value;
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Получить\Установить кол-во ошибок после которого связь считается потерянной если нет ответа
        /// </summary>
        [PropertyTypeConnect(new[] { ConnectType.enTypeConnect.Base })]
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.MaxRepeat, typeof(ConnectType.enPropertyTypeConnect))]
        [Category("\r" + "Таймауты")]
        public int MaxRepeat
        {
            // Link-wide repeat count with the same XML output path.
            get { return _MaxRepeat; }
            set
            {
                if (value != _MaxRepeat)
                {
                    _MaxRepeat = value;
                    IsChanged = true;
                }
            }
        }

        #endregion

        /// <summary>
        /// Creates a device of a type chosen by the parent link's type, adds it as a child and
        /// builds its sub-nodes. Three link types use fixed type ids; Container, BacNetUdp and
        /// Teleoffis take the first visible dictionary type carrying a matching AdditionInfo flag;
        /// every other type gets id 1 when any visible type exists. When no type qualifies, id
        /// stays -1 and is passed to DeviceNode as is.
        /// </summary>
        public DeviceNode NewDevice() 
        {
            DeviceNode device;
            // ParentConnect must be set; the parent link's type drives every branch below.
            ConnectType.enTypeConnect typeconnect = ParentConnect.TypeConnect;
            if (typeconnect == ConnectType.enTypeConnect.USPD_OUT)
            {
                // USPD_OUT links always get device type 113.
                device = new DeviceNode(_Dictionaries, 113, "Название", String.Empty, this);
            }
            else if (typeconnect == ConnectType.enTypeConnect.TFTPVzliot)
            {
                device = new DeviceNode(_Dictionaries, 167, "Название", String.Empty, this);
            }
            else if (typeconnect == ConnectType.enTypeConnect.PulsarTCPServerNS)
            {
                device = new DeviceNode(_Dictionaries, 187, "Название", String.Empty, this);
            }
            else if (typeconnect == ConnectType.enTypeConnect.Container)
            {
                // -1 is kept when the loop finds nothing and is then passed to DeviceNode.
                int id = -1;
                // Types are tried in the order ChildNod holds them, so the first qualifying type
                // wins.
                foreach (TypeDevice typdev in _Dictionaries.TypesDevice.ChildNod)
                {
                    // Hidden types are never chosen.
                    if (!typdev.Visible)
                        continue;
                    // A type qualifies only if every bit of the IoTTransiver mask is set in its
                    // AdditionInfo, since the masked value must equal the whole mask.
                    if ((typdev.AdditionInfo & MaskSupportData.IoTTransiver) != MaskSupportData.IoTTransiver)
                        continue;

                    // The id of the first visible type with the flag is used and the search stops.
                    id = typdev.id;
                    break;
                }
                device = new DeviceNode(_Dictionaries, id, "Название", String.Empty, this);
            }
            else if (typeconnect == ConnectType.enTypeConnect.BacNetUdp)
            {
                // Same search as the Container branch, with the BacNetDevice mask.
                int id = -1;
                foreach (TypeDevice typdev in _Dictionaries.TypesDevice.ChildNod)
                {
                    if (!typdev.Visible)
                        continue;
                    // All bits of BacNetDevice must be present in AdditionInfo.
                    if ((typdev.AdditionInfo & MaskSupportData.BacNetDevice) != MaskSupportData.BacNetDevice)
                        continue;

                    id = typdev.id;
                    break;
                }
                device = new DeviceNode(_Dictionaries, id, "Название", String.Empty, this);
            }
            else if (typeconnect == ConnectType.enTypeConnect.Teleoffis)
            {
                // Same search, with the TeleoffisDevice mask.
                int id = -1;
                foreach (TypeDevice typdev in _Dictionaries.TypesDevice.ChildNod)
                {
                    if (!typdev.Visible)
                        continue;
                    // All bits of TeleoffisDevice must be present in AdditionInfo.
                    if ((typdev.AdditionInfo & MaskSupportData.TeleoffisDevice) != MaskSupportData.TeleoffisDevice)
                        continue;

                    id = typdev.id;
                    break;
                }
                device = new DeviceNode(_Dictionaries, id, "Название", String.Empty, this);
            }
            else
            {
                // For all other link types the loop only tests whether any visible type exists.
                int id = -1;
                foreach (TypeDevice typdev in _Dictionaries.TypesDevice.ChildNod)
                {
                    if (!typdev.Visible)
                        continue;

                    // The fixed id 1 is used once a visible type is found; the found type's own id
                    // is not read.
                    id = 1;
                    break;
                }
                // With no visible type at all, id -1 reaches the constructor.
                device = new DeviceNode(_Dictionaries, id, "Название", String.Empty, this);
            }
            // The device is attached under this node before AddAllChildren builds its children,
            // and is returned so the caller can edit it.
            AddChild(device);
            device.AddAllChildren();
            return device;
        }
        /// <summary>
        /// The caller picks the device type; no visibility or flag check is made here.
        /// </summary>
        public DeviceNode NewDevice(int typdevice) 
        {

            // The same placeholder name and empty address are used as in the overload above.
            DeviceNode device = new DeviceNode(_Dictionaries, typdevice, "Название", String.Empty, this);
            AddChild(device);
            device.AddAllChildren();
            return device;
        }

        /// <summary>
        /// Создать новый
        /// </summary>
        /// <returns></returns>
        public DeviceNode NewDevice(DictionariesNode dictionari, int deviceId, int typeId, string netAddress, string comments, ConnectConfigNode configuration)
        {
            // Builds the device with the given ids, address, comment and configuration, yet always
            // adds it under this node, whatever configuration is passed.
            DeviceNode device = new DeviceNode(dictionari, deviceId, typeId, netAddress, comments, configuration);
            AddChild(device);
            device.AddAllChildren();
            return device;
        }

        /// <summary>
        /// Offers one list, of the devices currently under this node, to views that show child
        /// lists.
        /// </summary>
        public override ViewListObject[] GetListView()
        {
            // Short title of the single list.
            String stPlacesConnectName = "Устр-ва";

            String stPlacesConnectListName = "Permissible device numbers for the current connection link.";
            // Devices is read when the list is built, so later additions need a new call.
            ViewListObject vCNODevices = new ViewListObject(stPlacesConnectName, stPlacesConnectListName, null, Devices);
            ViewListObject[] object_view = new ViewListObject[] { vCNODevices };
            return object_view;
        }


        /// <summary>
        /// Упорядочить дочерние объекты по приоритету
        /// </summary>
        public override void Sort()
        {
            // Child ordering is delegated to the base class's SortInternal.
            SortInternal();
        }

        #region Методы БД #####################

        /// <summary>
        /// Получить данные о Устройствах
        /// </summary>
        /// <param name="bdconnect"></param>
        /// <returns></returns>
        public override StorageResponce GetNodeBase(ConnectBDConfig bdconnect)
        {
            // Loads this configuration's devices and their properties from the database. A null
            // connection returns DatabaseNull, a failing child load returns DatabaseNull straight
            // away, a null property table returns NoExecuted and a null device table returns
            // DatabaseNull. Devices added before an early return stay attached and cached.
            if (bdconnect == null)
                return StorageResponce.DatabaseNull;

            // The given connection replaces the stored one and is used for all queries below.
            this._BDConnect = bdconnect;

            DeviceNode adddevice;

            // Device rows are selected by this node's id, so id must match the stored
            // configuration.
            DSDevice.DeviceDataTable devices = this._BDConnect.GetDevice(-1, this.id);
            if (devices != null)
            {
                // Collects every loaded id so that properties for all devices come back in one
                // query.
                List<int> allDeviceId = new List<int>();
                // Maps id to node so each property row can find its device directly.
                Dictionary<int, DeviceNode> deviceNodes = new Dictionary<int, DeviceNode>();

                foreach (DSDevice.DeviceRow row in devices)
                {
                    // Null columns are replaced in the row itself with empty text, so the
                    // DataTable is changed as a side effect.
                    if (row.IsNumbeNull())
                        row.Numbe = "";

                    if (row.IsCommentNull())
                        row.Comment = "";

                    // Name is normalised too, though only dev_id, dev_typ_id, Numbe and Comment
                    // reach the constructor.
                    if (row.IsNameNull())
                        row.Name = "";

                    // The ids are cast from the row's column types to int.
                    adddevice = new DeviceNode(this._Dictionaries, (int)row.dev_id,
                                                    (int)row.dev_typ_id,
                                                    row.Numbe,
                                                    row.Comment,
                                                    this);
                    // Each device is attached before its own data is loaded.
                    this.AddChild(adddevice);
                    allDeviceId.Add(adddevice.id);

                    deviceNodes.Add(adddevice.id, adddevice);
                    // The device is also registered in the connection-wide cache keyed by id; the
                    // local Dictionary.Add throws ArgumentException if the same id appears twice
                    // in the rows.
                    bdconnect.CacheDeviceAll.Add(adddevice.id, adddevice);

                    // Each device loads its own data before the next row is processed.
                    StorageResponce pars = adddevice.GetNodeBase(this._BDConnect);
                    // One failing device stops the whole load and reports DatabaseNull, whatever
                    // the device actually returned.
                    if (pars != StorageResponce.OK)
                        return StorageResponce.DatabaseNull;
                }

                // One batched query for all collected ids; with no devices an empty array is
                // passed.
                DSDeviceProp.DEVPROPDataTable propDevices = bdconnect.GetDeviceProperty(allDeviceId.ToArray());
                if (propDevices != null)
                {
                    PropertyDevBase prprt;
                    foreach (DSDeviceProp.DEVPROPRow row in propDevices)
                    {
                        // Rows with a null value are skipped, leaving the device's default
                        // property untouched.
                        if (!row.IsPropert_ValueNull())
                        {
                            // The row's device id must be one loaded above, or the dictionary
                            // indexer throws KeyNotFoundException; id_type_property is cast to
                            // enAdditionPropDev to pick the property.
                            prprt = deviceNodes[(int)row.dev_id].PropertyDevice[(PropertyDevBase.enAdditionPropDev)row.id_type_property];
                            // The row's own id is kept on the property.
                            prprt.ID = (int)row.prop_id;
                            // The value is assigned as text; the property object does any
                            // conversion.
                            prprt.StringValue = row.Propert_Value;
                        }
                    }
                }
                else
                    return StorageResponce.NoExecuted;

                // OK means devices and their properties were both loaded.
                return StorageResponce.OK;
            }
            else
                return StorageResponce.DatabaseNull;
        }


        #region Создать конфигурацию из базы

        #region Стандартные значения
        /// <summary>
        /// Applies link-wide timeouts and schedule values from property rows; rows are matched by
        /// id_owner against enPropertyTypeConnect values, unknown ids are ignored, and a later row
        /// with the same id overwrites an earlier one. Fields are set directly, so no change events
        /// fire and IsChanged is untouched.
        /// </summary>
        public void CreateStandartProperty(DSPropPlc.PropPlcDataTable propertyTable)
        {
            if (propertyTable == null)
                return;

            // Rows are applied in table order, which decides the winner when ids repeat.
            for (int i = 0; i < propertyTable.Count; i++)
            {
                DSPropPlc.PropPlcRow propertyRow = propertyTable[i];
                // id_owner is compared against enum values cast to long.
                switch (propertyRow.id_owner)
                {
                    case (long)ConnectType.enPropertyTypeConnect.TimeOutAnswer:
                        // int.Parse throws FormatException on non-numeric text, stopping the rest
                        // of the table.
                        _TimeOutAnswer = int.Parse(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.TimeOutAfter:
                        _TimeOutAfter = int.Parse(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.MaxRepeat:
                        _MaxRepeat = int.Parse(propertyRow.ValueProp);
                        break;

                    case (long)ConnectType.enPropertyTypeConnect.ReadPeriod:
                        _ReadPeriod = propertyRow.ValueProp;
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.ReadTimes:
                        _ReadTimes = propertyRow.ValueProp;
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.RepeatErrorRead:
                        // bool.Parse accepts only "True" or "False" text.
                        _RepeatErrorRead = bool.Parse(propertyRow.ValueProp);
                        break;
                }
            }
        }

        /// <summary>
        /// Loads only the three schedule values, leaving the timeouts as they are.
        /// </summary>
        public void CreateReadProperty(DSPropPlc.PropPlcDataTable propertyTable)
        {
            if (propertyTable == null)
                return;

            for (int i = 0; i < propertyTable.Count; i++)
            {
                DSPropPlc.PropPlcRow propertyRow = propertyTable[i];
                switch (propertyRow.id_owner)
                {
                    case (long)ConnectType.enPropertyTypeConnect.ReadPeriod:
                        _ReadPeriod = propertyRow.ValueProp;
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.ReadTimes:
                        _ReadTimes = propertyRow.ValueProp;
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.RepeatErrorRead:
                        _RepeatErrorRead = bool.Parse(propertyRow.ValueProp);
                        break;
                }
            }
        }
        #endregion

        #region Свойства связи
        /// <summary>
        /// Loads the shared serial settings from rows keyed by RS232_* ids. Numbers go through
        /// Convert.ToInt32, which throws FormatException on non-numeric text; stop bits are kept as
        /// text.
        /// </summary>
        public void CreatePropertyRS232(DSPropPlc.PropPlcDataTable propertyTable)
        {
            if (propertyTable == null)
                return;

            for (int i = 0; i < propertyTable.Count; i++)
            {
                DSPropPlc.PropPlcRow propertyRow = propertyTable[i];
                switch (propertyRow.id_owner)
                {
                    // A null value would become 0 through Convert.ToInt32.
                    case (long)ConnectType.enPropertyTypeConnect.RS232_Speed:
                        _RS232.Speed = Convert.ToInt32(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.RS232_PortName:
                        _RS232.PortName = Convert.ToInt32(propertyRow.ValueProp);
                        break;

                    case (long)ConnectType.enPropertyTypeConnect.RS232_StopBit:
                        _RS232.StopBit = propertyRow.ValueProp;
                        break;
                    // Parity accepts two fixed words or a number, and always writes Parity2, not
                    // the bool Parity.
                    case (long)ConnectType.enPropertyTypeConnect.RS232_Parity:
                        {
                            // Matching is done on the lower-cased text: нет gives None, чет gives
                            // Two, and anything else is read as a number and cast, so "3" yields
                            // (EParity)3 with no range check, while other text throws
                            // FormatException.
                            if (propertyRow.ValueProp.ToLower() == "нет")
                                _RS232.Parity2 = EParity.None;
                            else if (propertyRow.ValueProp.ToLower() == "чет")
                                _RS232.Parity2 = EParity.Two;
                            else
                                _RS232.Parity2 = (EParity)Convert.ToInt32(propertyRow.ValueProp);

                        }
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.RS232_DataBit:
                        _RS232.DataBits = Convert.ToInt32(propertyRow.ValueProp);
                        break;
                }
            }
        }

        /// <summary>
        /// Loads the shared TCP settings; TCP, UDP and TFTPVzliot ids all write the same fields, so
        /// the last matching row wins.
        /// </summary>
        public void CreatePropertyTCP(DSPropPlc.PropPlcDataTable propertyTable)
        {
            if (propertyTable == null)
                return;

            for (int i = 0; i < propertyTable.Count; i++)
            {
                DSPropPlc.PropPlcRow propertyRow = propertyTable[i];
                switch (propertyRow.id_owner)
                {
                    // Any of the three address ids sets the one endpoint address; invalid text
                    // throws FormatException.
                    case (long)ConnectType.enPropertyTypeConnect.TCP_IP:
                    case (long)ConnectType.enPropertyTypeConnect.UDP_IP:
                    case (long)ConnectType.enPropertyTypeConnect.TFTPVzliot_IP:
                        _TCPInfo.IPEnd.Address = IPAddress.Parse(propertyRow.ValueProp);
                        break;

                    // Any of the three port ids sets the endpoint's Port.
                    case (long)ConnectType.enPropertyTypeConnect.TCP_Port:
                    case (long)ConnectType.enPropertyTypeConnect.UDP_Port:
                    case (long)ConnectType.enPropertyTypeConnect.TFTPVzliot_Port:
                        _TCPInfo.IPEnd.Port = Convert.ToInt32(propertyRow.ValueProp);
                        break;

                    // Server mode goes through Convert.ToBoolean, which accepts only "True" or
                    // "False" text.
                    case (long)ConnectType.enPropertyTypeConnect.TCP_ServerMode:
                        _TCPInfo.ServerMode = Convert.ToBoolean(propertyRow.ValueProp);
                        break;
                }
            }
        }

        /// <summary>
        /// Loads the TCPMind settings; byte fields go through Convert.ToByte, which throws
        /// OverflowException above 255, and addresses through IPAddress.Parse.
        /// </summary>
        public void CreatePropertyTCPMind(DSPropPlc.PropPlcDataTable propertyTable)
        {
            if (propertyTable == null)
                return;

            for (int i = 0; i < propertyTable.Count; i++)
            {
                DSPropPlc.PropPlcRow propertyRow = propertyTable[i];
                switch (propertyRow.id_owner)
                {
                    // The address is written into the existing endpoint.
                    case (long)ConnectType.enPropertyTypeConnect.TCPMind_IP:
                        _MindInfo.IPEnd.Address = IPAddress.Parse(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.TCPMind_Port:
                        _MindInfo.IPEnd.Port = Convert.ToInt32(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.TCPMind_CAN:
                        // The CAN value is loaded here, though no TCPMind grid property exposes
                        // it.
                        _MindInfo.CAN = Convert.ToByte(propertyRow.ValueProp);
                        break;

                    case (long)ConnectType.enPropertyTypeConnect.TCPMind_Speed:
                        _MindInfo.Speed = Convert.ToInt32(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.TCPMind_Parity:
                        // Enum.Parse accepts a member name or a number; other text throws
                        // ArgumentException.
                        _MindInfo.Parity = (EParity)Enum.Parse(typeof(SerialTepl.EParity), propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.TCPMind_MAC:
                        _MindInfo.MAC = propertyRow.ValueProp;
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.TCPMind_NetMask:
                        _MindInfo.NetMask = IPAddress.Parse(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.TCPMind_Gateway:
                        _MindInfo.Gateway = IPAddress.Parse(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.TCPMind_DataBit:
                        // Data bits must fit in a byte.
                        _MindInfo.Databit = Convert.ToByte(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.TCPMind_Workmode:
                        _MindInfo.Workmode = Convert.ToByte(propertyRow.ValueProp);
                        break;
                }
            }
        }

        /// <summary>
        /// Loads the MindCSD settings, covering the GSM side, the CAN side and the password; each
        /// id sets exactly one field.
        /// </summary>
        public void CreatePropertyMindCSD(DSPropPlc.PropPlcDataTable propertyTable)
        {
            if (propertyTable == null)
                return;

            for (int i = 0; i < propertyTable.Count; i++)
            {
                DSPropPlc.PropPlcRow propertyRow = propertyTable[i];
                switch (propertyRow.id_owner)
                {
                    case (long)ConnectType.enPropertyTypeConnect.MindCSD_Tel:
                        _MindCSDInfo.Tel_Number = propertyRow.ValueProp;
                        break;

                    case (long)ConnectType.enPropertyTypeConnect.MindCSD_Speed_GSM:
                        _MindCSDInfo.Speed = Convert.ToInt32(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.MindCSD_PortName_GSM:
                        _MindCSDInfo.PortName = Convert.ToInt32(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.MindCSD_StopBit_GSM:
                        _MindCSDInfo.StopBit = propertyRow.ValueProp;
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.MindCSD_Parity_GSM:
                        // Convert.ToBoolean accepts only "True" or "False" text.
                        _MindCSDInfo.Parity = Convert.ToBoolean(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.MindCSD_TimeOutAnswer_GSM:
                        _MindCSDInfo.TimeOutAnswer = Convert.ToInt32(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.MindCSD_TimeOutAfter_GSM:
                        _MindCSDInfo.TimeOutAfter = Convert.ToInt32(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.MindCSD_MaxRepeat_GSM:
                        _MindCSDInfo.MaxRepeat = Convert.ToInt32(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.MindCSD_DataBit_GSM:
                        _MindCSDInfo.DataBit = Convert.ToByte(propertyRow.ValueProp);
                        break;

                    case (long)ConnectType.enPropertyTypeConnect.MindCSD_CAN:
                        _MindCSDInfo.CAN = Convert.ToByte(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.MindCSD_Speed_CAN:
                        _MindCSDInfo.SpeedCAN = Convert.ToInt32(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.MindCSD_StopBit_CAN:
                        _MindCSDInfo.StopbitCAN = Convert.ToByte(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.MindCSD_Parity_CAN:
                        // Parity of the CAN side is parsed by name or number through Enum.Parse.
                        _MindCSDInfo.ParityCAN = (EParity)Enum.Parse(typeof(SerialTepl.EParity), propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.MindCSD_DataBit_CAN:
                        _MindCSDInfo.DatabitCAN = Convert.ToByte(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.MindCSD_Password:
                        _MindCSDInfo.PasswordMind = propertyRow.ValueProp;
                        break;
                }
            }
        }

        /// <summary>
        /// Loads the TCPMoxaRealCom settings; addresses and numbers follow the same parse rules as
        /// the other loaders.
        /// </summary>
        public void CreatePropertyTCP_Moxa(DSPropPlc.PropPlcDataTable propertyTable)
        {
            if (propertyTable == null)
                return;

            for (int i = 0; i < propertyTable.Count; i++)
            {
                DSPropPlc.PropPlcRow propertyRow = propertyTable[i];
                switch (propertyRow.id_owner)
                {
                    // The address is written into the existing endpoint; invalid text throws
                    // FormatException.
                    case (long)ConnectType.enPropertyTypeConnect.TCP_MoxaIP:
                        _TCPInfoMoxa.IPEnd.Address = IPAddress.Parse(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.TCP_MoxaPort:
                        // The data port goes into the endpoint, while the command port below goes
                        // into nPortMoxa.
                        _TCPInfoMoxa.IPEnd.Port = Convert.ToInt32(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.TCP_MoxaPortCmd:
                        _TCPInfoMoxa.nPortMoxa = Convert.ToInt32(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.TCP_MoxaSpeed:
                        _TCPInfoMoxa.Speed = Convert.ToInt32(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.TCP_MoxaStopBit:
                        _TCPInfoMoxa.StopBit = propertyRow.ValueProp;
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.TCP_MoxaParity:
                        {
                            // Parity is matched on exact text, with letter case significant,
                            // unlike the RS232 loader; text matching none of the cases leaves the
                            // previous parity.
                            switch (propertyRow.ValueProp)
                            {
                                // Each fixed word maps to one EParity member.
                                case "Нет":
                                    _TCPInfoMoxa.Parity = EParity.None;
                                    break;
                                case "Чет":
                                    _TCPInfoMoxa.Parity = EParity.Two;
                                    break;
                                // Two spellings map to the same member, One.
                                case "Неч":
                                case "Нечет":
                                    _TCPInfoMoxa.Parity = EParity.One;
                                    break;
                                case "Метка":
                                    _TCPInfoMoxa.Parity = EParity.Three;
                                    break;
                                case "Пробел":
                                    _TCPInfoMoxa.Parity = EParity.Four;
                                    break;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Loads GSM settings; CreatePropertyModemPool also uses this method, so ModemPool rows
        /// must carry GSM_* ids.
        /// </summary>
        public void CreatePropertyGSM(DSPropPlc.PropPlcDataTable propertyTable)
        {
            if (propertyTable == null)
                return;

            for (int i = 0; i < propertyTable.Count; i++)
            {
                DSPropPlc.PropPlcRow propertyRow = propertyTable[i];
                switch (propertyRow.id_owner)
                {
                    case (long)ConnectType.enPropertyTypeConnect.GSM_Tel:
                        _GSMInfo.Tel_Number = propertyRow.ValueProp;
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.GSM_Speed:
                        _GSMInfo.Speed = Convert.ToInt32(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.GSM_PortName:
                        _GSMInfo.PortName = Convert.ToInt32(propertyRow.ValueProp);
                        break;

                    case (long)ConnectType.enPropertyTypeConnect.GSM_StopBit:
                        _GSMInfo.StopBit = propertyRow.ValueProp;
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.GSM_Parity:
                        // Convert.ToBoolean accepts only "True" or "False" text.
                        _GSMInfo.Parity = Convert.ToBoolean(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.GSM_TimeOutAnswer:
                        _GSMInfo.TimeOutAnswer = Convert.ToInt32(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.GSM_TimeOutAfter:
                        _GSMInfo.TimeOutAfter = Convert.ToInt32(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.GSM_MaxRepeat:
                        _GSMInfo.MaxRepeat = Convert.ToInt32(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.GSM_DataBit:
                        _GSMInfo.DataBit = Convert.ToInt32(propertyRow.ValueProp);
                        break;
                }
            }
        }

        /// <summary>
        /// Loads the PLC modem settings; parity sets only the bool Parity, leaving Parity2 at its
        /// default.
        /// </summary>
        public void CreatePropertyPLCModem(DSPropPlc.PropPlcDataTable propertyTable)
        {
            if (propertyTable == null)
                return;

            for (int i = 0; i < propertyTable.Count; i++)
            {
                DSPropPlc.PropPlcRow propertyRow = propertyTable[i];
                switch (propertyRow.id_owner)
                {
                    case (long)ConnectType.enPropertyTypeConnect.PLC_RS_Addr:
                        _PLCInfo.RS_addr = Convert.ToInt32(propertyRow.ValueProp);
                        break;

                    case (long)ConnectType.enPropertyTypeConnect.PLC_RS232_Speed:
                        _PLCInfo.Speed = Convert.ToInt32(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.PLC_RS232_Name:
                        _PLCInfo.PortName = Convert.ToInt32(propertyRow.ValueProp);
                        break;

                    case (long)ConnectType.enPropertyTypeConnect.PLC_RS232_StopBit:
                        _PLCInfo.StopBit = propertyRow.ValueProp;
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.PLC_RS232_Parity:
                        // Parity text must be "True" or "False".
                        _PLCInfo.Parity = Convert.ToBoolean(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.PLC_RS232_DataBit:
                        _PLCInfo.DataBits = Convert.ToInt32(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.PLC_MaxPhysicalNetworkSize:
                        _PLCInfo.MaxPhysicalNetworkSize = Convert.ToInt32(propertyRow.ValueProp);
                        break;
                }
            }
        }
           
        /// <summary>
        /// Only the project path is read for USPD_OUT links; the other rows are ignored.
        /// </summary>
        public void CreatePropertyUSPDOut(DSPropPlc.PropPlcDataTable propertyTable)
        {
            if (propertyTable == null)
                return;

            for (int i = 0; i < propertyTable.Count; i++)
            {
                DSPropPlc.PropPlcRow propertyRow = propertyTable[i];
                switch (propertyRow.id_owner)
                {
                    case (long)ConnectType.enPropertyTypeConnect.USPD_Project:
                        // The path is kept in a field without TeplXmlSerialize, so unlike the
                        // other settings it is not part of the serialized state.
                        _ProjectPathFile = propertyRow.ValueProp;
                        break;
                }
            }
        }

        /// <summary>
        /// Loads the OPC address and the two server names.
        /// </summary>
        public void CreatePropertyOPC(DSPropPlc.PropPlcDataTable propertyTable)
        {
            if (propertyTable == null)
                return;

            for (int i = 0; i < propertyTable.Count; i++)
            {
                DSPropPlc.PropPlcRow propertyRow = propertyTable[i];
                switch (propertyRow.id_owner)
                {
                    case (long)ConnectType.enPropertyTypeConnect.OPC_IP:
                        // The address must parse, or FormatException is thrown.
                        _OPCInfo.IPEnd.Address = IPAddress.Parse(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.OPC_DA:
                        _OPCInfo.DA_Name = propertyRow.ValueProp;
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.OPC_HDA:
                        _OPCInfo.HDA_Name = propertyRow.ValueProp;
                        break;
                }
            }
        }

        /// <summary>
        /// Loads the three OPC UA strings as stored, without validation.
        /// </summary>
        public void CreatePropertyOPCUA(DSPropPlc.PropPlcDataTable propertyTable)
        {
            if (propertyTable == null)
                return;

            for (int i = 0; i < propertyTable.Count; i++)
            {
                DSPropPlc.PropPlcRow propertyRow = propertyTable[i];
                switch (propertyRow.id_owner)
                {
                    case (long)ConnectType.enPropertyTypeConnect.OPCUA_URL:
                        _OpcUaInfo.URL = propertyRow.ValueProp;
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.OPCUA_Username:
                        _OpcUaInfo.Username = propertyRow.ValueProp;
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.OPCUA_Password:
                        _OpcUaInfo.Password = propertyRow.ValueProp;
                        break;
                }
            }
        }

        /// <summary>
        /// Параметры контейнера
        /// </summary>
        /// <param name="propertyTable"></param>
        public void CreatePropertyContainer(DSPropPlc.PropPlcDataTable propertyTable)
        {
        }

        /// <summary>
        /// Loads the PulsarServer port; Convert.ToUInt16 throws OverflowException outside 0 to
        /// 65535.
        /// </summary>
        public void CreatePropertyPulsarServer(DSPropPlc.PropPlcDataTable propertyTable)
        {
            if (propertyTable == null)
                return;

            for (int i = 0; i < propertyTable.Count; i++)
            {
                DSPropPlc.PropPlcRow propertyRow = propertyTable[i];
                switch (propertyRow.id_owner)
                {
                    case (long)ConnectType.enPropertyTypeConnect.PulsarServer_Port:
                        // The value is converted to the ushort type of the port field.
                        _PulsarServerInfo.Port = Convert.ToUInt16(propertyRow.ValueProp);
                        break;
                }
            }
        }

        /// <summary>
        /// Same range rule as the PulsarServer port.
        /// </summary>
        public void CreatePropertyPulsarTCPServerNS(DSPropPlc.PropPlcDataTable propertyTable)
        {
            if (propertyTable == null)
                return;

            for (int i = 0; i < propertyTable.Count; i++)
            {
                DSPropPlc.PropPlcRow propertyRow = propertyTable[i];
                switch (propertyRow.id_owner)
                {
                    case (long)ConnectType.enPropertyTypeConnect.PulsarTCPServerNS_Port:
                        // The value must fit in a ushort.
                        _PulsarTCPServerNSInfo.Port = Convert.ToUInt16(propertyRow.ValueProp);
                        break;
                }
            }
        }

        /// <summary>
        /// Loads the TCPServerID port, which must fit in a ushort, and the client id text.
        /// </summary>
        public void CreatePropertyTCPServerID(DSPropPlc.PropPlcDataTable propertyTable)
        {
            if (propertyTable == null)
                return;

            for (int i = 0; i < propertyTable.Count; i++)
            {
                DSPropPlc.PropPlcRow propertyRow = propertyTable[i];
                switch (propertyRow.id_owner)
                {
                    case (long)ConnectType.enPropertyTypeConnect.TCPServerID_Port:
                        // Out-of-range text throws OverflowException.
                        _TCPServerIDInfo.Port = Convert.ToUInt16(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.TCPServerID_ClientID:
                        _TCPServerIDInfo.ClientID = propertyRow.ValueProp;
                        break;
                }
            }
        }

        /// <summary>
        /// ModemPool links share _GSMInfo, so loading delegates to the GSM loader with the same row
        /// ids.
        /// </summary>
        public void CreatePropertyModemPool(DSPropPlc.PropPlcDataTable propertyTable)
        {
            // A null table returns early inside CreatePropertyGSM.
            CreatePropertyGSM(propertyTable);
        }

        /// <summary>
        /// Loads the RadioModemPulsar settings; parity uses Convert.ToBoolean rather than the word
        /// matching of RadioUSB.
        /// </summary>
        public void CreatePropertyRadioModemPulsar(DSPropPlc.PropPlcDataTable propertyTable)
        {
            if (propertyTable == null)
                return;

            for (int i = 0; i < propertyTable.Count; i++)
            {
                DSPropPlc.PropPlcRow propertyRow = propertyTable[i];
                switch (propertyRow.id_owner)
                {
                    case (long)ConnectType.enPropertyTypeConnect.RadioModemPulsar_RadioModem_Number:
                        _RadioModemPulsarInfo.ModemNumber = propertyRow.ValueProp;
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.RadioModemPulsar_RS232_Name:
                        _RadioModemPulsarInfo.PortName = Convert.ToInt32(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.RadioModemPulsar_RS232_Speed:
                        _RadioModemPulsarInfo.Speed = Convert.ToInt32(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.RadioModemPulsar_RS232_StopBit:
                        _RadioModemPulsarInfo.StopBit = propertyRow.ValueProp;
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.RadioModemPulsar_RS232_Parity:
                        // Parity text must be "True" or "False".
                        _RadioModemPulsarInfo.Parity = Convert.ToBoolean(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.RadioModemPulsar_RS232_DataBit:
                        _RadioModemPulsarInfo.DataBits = Convert.ToInt32(propertyRow.ValueProp);
                        break;
                }
            }
        }

        /// <summary>
        /// Loads the RadioUSB settings; numbers go through Convert.ToInt32.
        /// </summary>
        public void CreatePropertyRadioUSB(DSPropPlc.PropPlcDataTable propertyTable)
        {
            if (propertyTable == null)
                return;

            for (int i = 0; i < propertyTable.Count; i++)
            {
                DSPropPlc.PropPlcRow propertyRow = propertyTable[i];
                switch (propertyRow.id_owner)
                {
                    case (long)ConnectType.enPropertyTypeConnect.RadioUSB_Speed:
                        _RadioUSBInfo.Speed = Convert.ToInt32(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.RadioUSB_PortName:
                        _RadioUSBInfo.PortName = Convert.ToInt32(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.RadioUSB_StopBit:
                        _RadioUSBInfo.StopBit = propertyRow.ValueProp;
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.RadioUSB_Parity:
                        {
                            // Matching is done on the lower-cased text: нет gives false, чет gives
                            // true, and any other text leaves the parity as it was, without error.
                            if (propertyRow.ValueProp.ToLower() == "нет")
                                _RadioUSBInfo.Parity = false;
                            else if (propertyRow.ValueProp.ToLower() == "чет")
                                _RadioUSBInfo.Parity = true;
                        }
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.RadioUSB_DataBit:
                        _RadioUSBInfo.DataBits = Convert.ToInt32(propertyRow.ValueProp);
                        break;
                }
            }
        }

        /// <summary>
        /// Loads the RadioLink serial, TCP, mode and access-point settings, one field per id.
        /// </summary>
        public void CreatePropertyRadioLink(DSPropPlc.PropPlcDataTable propertyTable)
        {
            if (propertyTable == null)
                return;

            for (int i = 0; i < propertyTable.Count; i++)
            {
                DSPropPlc.PropPlcRow propertyRow = propertyTable[i];
                switch (propertyRow.id_owner)
                {
                    case (long)ConnectType.enPropertyTypeConnect.RadioLink_Speed:
                        _RadioLink.Speed = Convert.ToInt32(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.RadioLink_PortName:
                        _RadioLink.PortName = Convert.ToInt32(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.RadioLink_StopBit:
                        _RadioLink.StopBit = propertyRow.ValueProp;
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.RadioLink_Parity:
                        {
                            if (propertyRow.ValueProp.ToLower() == "нет")
                                _RadioLink.Parity = false;
                            else if (propertyRow.ValueProp.ToLower() == "чет")
                                _RadioLink.Parity = true;
                        }
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.RadioLink_DataBit:
                        _RadioLink.DataBits = Convert.ToInt32(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.RadioLink_TCP_IP:
                        _RadioLink.IP_Address = propertyRow.ValueProp;
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.RadioLink_TCP_Port:
                        _RadioLink.IP_Port = Convert.ToInt32(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.RadioLink_PortMode:
                        // Any integer is cast to enRadioLinkMode without a range check.
                        _RadioLink.RadioLinkMode = (enRadioLinkMode)Convert.ToInt32(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.RadioLink_Chirpstack_Point:
                        _RadioLink.Chirpstack_Point = propertyRow.ValueProp;
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.RadioLink_Chirpstack_Login:
                        _RadioLink.Chirpstack_Login = propertyRow.ValueProp;
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.RadioLink_Chirpstack_Password:
                        _RadioLink.Chirpstack_Password = propertyRow.ValueProp;
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.RadioLink_Chirpstack_Application:
                        _RadioLink.Chirpstack_Application = propertyRow.ValueProp;
                        break;
                }
            }
        }

        /// <summary>
        /// Loads the BacNetUdp address text and port.
        /// </summary>
        public void CreatePropertyBacNetUDP(DSPropPlc.PropPlcDataTable propertyTable)
        {
            if (propertyTable == null)
                return;

            for (int i = 0; i < propertyTable.Count; i++)
            {
                DSPropPlc.PropPlcRow propertyRow = propertyTable[i];
                switch (propertyRow.id_owner)
                {
                    case (long)ConnectType.enPropertyTypeConnect.BacNet_IP:
                        _BacNetUDPInfo.IpАdr = propertyRow.ValueProp;
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.BacNet_Port:
                        // Convert.ToInt32 throws FormatException on non-numeric text.
                        _BacNetUDPInfo.port = Convert.ToInt32(propertyRow.ValueProp);
                        break;
                }
            }
        }


        /// <summary>
        /// Loads the Teleoffis port and imei; a bad port throws, while a bad imei becomes 0.
        /// </summary>
        public void CreatePropertyTeleoffis(DSPropPlc.PropPlcDataTable propertyTable)
        {
            if (propertyTable == null)
                return;

            for (int i = 0; i < propertyTable.Count; i++)
            {
                DSPropPlc.PropPlcRow propertyRow = propertyTable[i];
                switch (propertyRow.id_owner)
                {
                    case (long)ConnectType.enPropertyTypeConnect.Teleoffis_Port:
                        // int.Parse throws FormatException on non-numeric text or
                        // ArgumentNullException on null.
                        _TeleOffisInfo.Port = int.Parse(propertyRow.ValueProp);
                        break;
                    case (long)ConnectType.enPropertyTypeConnect.Teleoffis_IMEI:
                        // Any parse failure is caught, whether null, non-numeric or out of range;
                        // for example "-5" overflows ulong and ends as imei 0.
                        try
                        {
                            _TeleOffisInfo.imei = ulong.Parse(propertyRow.ValueProp);
                        }
                        catch 
                        {
                            // 0 stands in for an unreadable imei, and DisplayName would then show
                            // 0.
                            _TeleOffisInfo.imei = 0;
                        }
                        break;

                }
            }
        }




        /// <summary>
        /// Loads only the LoraOrion network point text.
        /// </summary>
        public void CreatePropertyLoraOrion(DSPropPlc.PropPlcDataTable propertyTable)
        {
            if (propertyTable == null)
                return;

            for (int i = 0; i < propertyTable.Count; i++)
            {
                DSPropPlc.PropPlcRow propertyRow = propertyTable[i];
                switch (propertyRow.id_owner)
                {
                    case (long)ConnectType.enPropertyTypeConnect.LoraOrion_Net_point:
                        _LoraOrionInfo.Ip_Point = propertyRow.ValueProp;
                        break;
                }
            }
        }
        #endregion
        #endregion

        #endregion

        #region Создать XML из конфигурации
        /// <summary>
        /// Adds the three link-wide timeout values and the serial data bits to an XML node; used by
        /// the PLC, RS232, RadioUSB, RadioLink and TCP branches of CreateXmlPropertyUSPD.
        /// </summary>
        private void AddPropertyUSPD_Times(XmlNode node)
        {
            AppendPropertyUSPD(node, ConnectType.enPropertyTypeConnect.TimeOutAfter.ToString(), _TimeOutAfter);
            AppendPropertyUSPD(node, ConnectType.enPropertyTypeConnect.TimeOutAnswer.ToString(), _TimeOutAnswer);
            AppendPropertyUSPD(node, ConnectType.enPropertyTypeConnect.MaxRepeat.ToString(), _MaxRepeat);

            // The data bits written here are _RS232.DataBits for every caller.
            AppendPropertyUSPD(node, ConnectType.enPropertyTypeConnect.RS232_DataBit.ToString(), _RS232.DataBits);
        }

        /// <summary>
        /// Сгенерировать XML соот. задания
        /// </summary>        
        protected override void CreateXmlPropertyUSPD(XmlNode nod)
        {
            // Writes per-type properties for the parent link; ParentConnect must be set, and types
            // with no case add nothing.
            switch (ParentConnect.TypeConnect)
            {
                // PLC values are written under RS232 property names, so the XML does not
                // distinguish them from a plain serial link; the port number is not written.
                case ConnectType.enTypeConnect.PLCModem:
                    // The address is the only value written under a PLC-specific name.
                    AppendPropertyUSPD(nod, ConnectType.enPropertyTypeConnect.PLC_RS_Addr.ToString(), PLC_RS_Addr);
                    AppendPropertyUSPD(nod, ConnectType.enPropertyTypeConnect.RS232_Speed.ToString(), PLC_Speed);
                    AppendPropertyUSPD(nod, ConnectType.enPropertyTypeConnect.RS232_StopBit.ToString(), PLC_StopBit);
                    // The bool parity is written as 1 or 0.
                    if (PLC_Parity == true)
                        AppendPropertyUSPD(nod, ConnectType.enPropertyTypeConnect.RS232_Parity.ToString(), 1);
                    else
                        AppendPropertyUSPD(nod, ConnectType.enPropertyTypeConnect.RS232_Parity.ToString(), 0);
                    AddPropertyUSPD_Times(nod);
                    break;
                // RS232 writes speed, stop bits and the bool parity, then the shared timeouts.
                case ConnectType.enTypeConnect.RS232:
                    AppendPropertyUSPD(nod, ConnectType.enPropertyTypeConnect.RS232_Speed.ToString(), RSInfo.Speed);
                    AppendPropertyUSPD(nod, ConnectType.enPropertyTypeConnect.RS232_StopBit.ToString(), RSInfo.StopBit);
                    // The bool Parity is written as 1 or 0; the EParity Parity2 edited in the grid
                    // is not written here.
                    AppendPropertyUSPD(nod, ConnectType.enPropertyTypeConnect.RS232_Parity.ToString(), RSInfo.Parity ? 1 : 0);
                    AddPropertyUSPD_Times(nod);
                    break;
                // RadioUSB uses its own speed, stop bits and parity names, then the shared
                // timeouts.
                case ConnectType.enTypeConnect.RadioUSB:
                    AppendPropertyUSPD(nod, ConnectType.enPropertyTypeConnect.RadioUSB_Speed.ToString(), _RadioUSBInfo.Speed);
                    AppendPropertyUSPD(nod, ConnectType.enPropertyTypeConnect.RadioUSB_StopBit.ToString(), _RadioUSBInfo.StopBit);
                    AppendPropertyUSPD(nod, ConnectType.enPropertyTypeConnect.RadioUSB_Parity.ToString(), _RadioUSBInfo.Parity ? 1 : 0);
                    AddPropertyUSPD_Times(nod);
                    break;
                // RadioLink follows the same pattern with its own names.
                case ConnectType.enTypeConnect.RadioLink:
                    AppendPropertyUSPD(nod, ConnectType.enPropertyTypeConnect.RadioLink_Speed.ToString(), _RadioLink.Speed);
                    AppendPropertyUSPD(nod, ConnectType.enPropertyTypeConnect.RadioLink_StopBit.ToString(), _RadioLink.StopBit);
                    AppendPropertyUSPD(nod, ConnectType.enPropertyTypeConnect.RadioLink_Parity.ToString(), _RadioLink.Parity ? 1 : 0);
                    AddPropertyUSPD_Times(nod);
                    break;
                // USPD_OUT links add no properties.
                case ConnectType.enTypeConnect.USPD_OUT:

                    break;
                // TCP links write only the shared timeouts and the serial data bits, not their
                // address or port.
                case ConnectType.enTypeConnect.TCP:

                    AddPropertyUSPD_Times(nod);
                    break;
                // GSM writes its own timeouts and repeat count from _GSMInfo instead of calling
                // AddPropertyUSPD_Times, so the link-wide values are not written for GSM.
                case ConnectType.enTypeConnect.GSM:
                    AppendPropertyUSPD(nod, ConnectType.enPropertyTypeConnect.GSM_PortName.ToString(), GSMInfo.PortName);
                    // The parity is passed as a bool rather than as the 1 or 0 used in the serial
                    // branches.
                    AppendPropertyUSPD(nod, ConnectType.enPropertyTypeConnect.GSM_Parity.ToString(), GSMInfo.Parity);
                    AppendPropertyUSPD(nod, ConnectType.enPropertyTypeConnect.GSM_Speed.ToString(), GSMInfo.Speed);
                    AppendPropertyUSPD(nod, ConnectType.enPropertyTypeConnect.GSM_StopBit.ToString(), GSMInfo.StopBit);
                    AppendPropertyUSPD(nod, ConnectType.enPropertyTypeConnect.GSM_Tel.ToString(), GSMInfo.Tel_Number);
                    AppendPropertyUSPD(nod, ConnectType.enPropertyTypeConnect.GSM_TimeOutAfter.ToString(), GSMInfo.TimeOutAfter);
                    AppendPropertyUSPD(nod, ConnectType.enPropertyTypeConnect.GSM_TimeOutAnswer.ToString(), GSMInfo.TimeOutAnswer);
                    AppendPropertyUSPD(nod, ConnectType.enPropertyTypeConnect.GSM_DataBit.ToString(), GSMInfo.DataBit);
                    AppendPropertyUSPD(nod, ConnectType.enPropertyTypeConnect.GSM_MaxRepeat.ToString(), GSMInfo.MaxRepeat);
                    break;
            }
        }

        #endregion

        #region INodeConfigMoveable

        /// <summary>
        /// A configuration may only be dropped onto a Connect node of the same link type as its
        /// current parent; a node without a parent can't be moved.
        /// </summary>
        bool IMoveable.CanMoveTo(NodeConfig a)
        {
            // Checking NodeType first makes the as-cast below yield a ConnectNode for every node
            // that gets past this test.
            if (a.NodeType != NodeConfig.TypeNodeConfig.Connect)
                return false;
            // The target is the link the configuration would move to.
            ConnectNode connect2 = a as ConnectNode;
            ConnectNode connect1 = ParentConnect;
            // Links of different types hold different settings objects, so the move is refused.
            if (connect1 == null || connect2.TypeConnect != connect1.TypeConnect)
                return false;

            return true;
        }

        /// <summary>
        /// After a move the node is queued in the move list, values marked
        /// BringToConnectNodeProperty are copied from the target link's first configuration when
        /// the link holds more than one, and devices under the target link are updated and marked
        /// changed.
        /// </summary>
        void IMoveable.AfterMove(NodeConfig node, NodeConfig parentTo)
        {
            // Queued before any values change.
            AddToMoveList();
            ConnectNode connect = parentTo as ConnectNode;
            // Count above 1 means the target link already had another configuration besides this
            // one.
            if (connect.Count > 1)
            {
                // TypeDescriptor.GetConverter honours the class's TypeConverterAttribute and
                // returns ConnectConfigNodeConverter; the as-cast skips the copy if another
                // converter is returned.
                ConnectConfigNodeConverter cconv = TypeDescriptor.GetConverter(this) as ConnectConfigNodeConverter;
                if (cconv != null)
                    cconv.CloneBringToConnectNodeProperty(connect[0], this);
            }

            // Every node below this one is visited; only devices pass the filters.
            Utils.Navigator.ReqursiveLoop (this, (cfg) =>
                {
                    // Non-device nodes are left as they are.
                    if (cfg.NodeType != NodeConfig.TypeNodeConfig.Device)
                        return;
                    // Only devices whose Parent is the target link are updated.
                    if (((DeviceNode)cfg).Parent != connect)
                        return;
                    // For PulsarTCPServerNS links the device address becomes the text of the
                    // owning configuration's port; a port of 25000 gives AddrNet "25000".
                    if (connect.TypeConnect == ConnectType.enTypeConnect.PulsarTCPServerNS)
                        ((DeviceNode)cfg).AddrNet = ((ConnectConfigNode)cfg.ParentNode).PortPulsarTCPServerNS.ToString();
                    // The moved devices keep their ids and are saved as changed, with the new
                    // configuration and place.
                    cfg.IsChanged = true;
                });
        }
        #endregion
    }
}
