/*
 * Defines the catalogue node for one communication-channel type, along with two enumerations whose
 * numbers act as stored codes: one for channel types and one for channel and configuration
 * properties. A ConnectType node takes its id, TypeConnect and display name from a single
 * enTypeConnect member when it is constructed, and none of them can change afterwards.
 * ConnectBDConfig.InsertPropertyConfConn uses both enumerations together. It selects a
 * configuration property when the property's AtrebuteTaget targets enPropertyTypeConnect and its
 * PropertyTypeConnectAttribute accepts the channel type, Base or Times. It then writes the value
 * with the attribute's id as the property code. The two static helpers sort channel types into
 * groups without touching any node state.
 */
using System;
using System.ComponentModel;
using BDConfigTepl.Dictionary;
using ConvertorsEdit;

namespace BDConfigTepl
{
    /// <summary>
    /// Тип канала связи (справочник TypesConnected). id равен номеру типа enTypeConnect, который
    /// хранится в базе.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ConnectTypeConverter))]
    public class ConnectType : NodeConfig
    {
        /// <summary>
        /// Типы каналов связи; Base и Times - общие группы свойств конфигурации.
        /// </summary>
        public enum enTypeConnect
        {
            /// <summary>
            /// Each member's number becomes the id of a ConnectType built from it, so renumbering
            /// an existing member changes the id that every such node carries. The Description text
            /// is what the constructor passes to GetEnumDiscription for displayname.
            /// </summary>
            [Description("RS-232")] RS232 = 1,
            [Description("TCP/IP")] TCP = 2,
            [Description("GSM")] GSM = 3,
            [Description("Модемный пул")] ModemPool = 4,
            [Description("TCP Moxa RealCom")] TCPMoxaRealCom = 5,
            [Description("Выход УСПД")] USPD_OUT = 6,
            [Description("Контейнер")] Container = 7,
            [Description("TCP Mind")] TCPMind = 8,
            [Description("Mind CSD")] MindCSD = 9,
            [Description("Сервер Пульсар")] PulsarServer = 10,
            [Description("TCP сервер Пульсар NS")] PulsarTCPServerNS = 11,
            [Description("TCP сервер ID")] TCPServerID = 12,
            [Description("UDP")] UDP = 13,
            [Description("TFTP")] TFTPVzliot = 14,
            [Description("Радиомодем Пульсар")] RadioModemPulsar = 15,
            [Description("PLC модем")] PLCModem = 16,
            [Description("TCP модем Пульсар 4k")] TCP_PulsarModem4k = 17,
            [Description("Радио USB")] RadioUSB = 18,
            [Description("RadioLink")] RadioLink = 19,
            [Description("LoRa Орион")] LoraOrion = 20,
            [Description("BacNet UDP")] BacNetUdp = 21,
            [Description("Телеофис")] Teleoffis = 22,
            [Description("OPC")] OPC = 23,
            [Description("OPC UA")] OPCUA = 24,
            [Description("PCI x RS-232")] PCIxRS232 = 25,
            /// <summary>
            /// RealCAN at 26 is the highest channel number. Numbers 27 to 99 are unused, which
            /// keeps real channels apart from the two group members that follow.
            /// </summary>
            [Description("CAN")] RealCAN = 26,
            /// <summary>
            /// Base and Times have no Description and are not channels. InsertPropertyConfConn also
            /// saves a configuration property when its PropertyTypeConnectAttribute supports either
            /// of them, so a property marked with Base or Times is written for every channel type,
            /// not only its own.
            /// </summary>
            Base = 100,
            Times = 101,
        }

        /// <summary>
        /// Свойства каналов связи и конфигураций; число хранится в базе (id_owner свойства), имя
        /// пишется в XML конфигурации УСПД.
        /// </summary>
        public enum enPropertyTypeConnect
        {
            /// <summary>
            /// The number is the property code written to the database, and the first member starts
            /// at 1. The two texts per member are a short caption and a longer one. Captions repeat
            /// across members (many are just "Порт" or "Скорость"), so a property can be told apart
            /// only by its number or member name, never by its caption.
            /// </summary>
            [CommentDescriptAttr("Наименование", "Наименование")] Name = 1,
            [CommentDescriptAttr("Примечание", "Примечание")] Comment = 2,
            /// <summary>
            /// Members up to about 108 carry their channel in the name prefix (RS232_, GSM_, TCP_
            /// and so on), so the same kind of setting appears once per channel, each copy with its
            /// own code.
            /// </summary>
            [CommentDescriptAttr("Порт", "Номер COM-порта")] RS232_PortName = 3,
            [CommentDescriptAttr("Скорость", "Скорость порта")] RS232_Speed = 4,
            [CommentDescriptAttr("IP адрес", "IP адрес")] TCP_IP = 5,
            [CommentDescriptAttr("Порт TCP", "Порт TCP")] TCP_Port = 6,
            [CommentDescriptAttr("Режим сервера", "Работа в режиме сервера")] TCP_ServerMode = 7,
            [CommentDescriptAttr("Время ожидания ответа", "Время ожидания ответа (мс)")] TimeOutAnswer = 8,
            [CommentDescriptAttr("Время после ответа", "Пауза после ответа (мс)")] TimeOutAfter = 9,
            [CommentDescriptAttr("Повторы", "Количество повторов запроса")] MaxRepeat = 10,
            [CommentDescriptAttr("Стоп-биты", "Количество стоп-битов")] RS232_StopBit = 11,
            [CommentDescriptAttr("Чётность", "Контроль чётности")] RS232_Parity = 12,
            [CommentDescriptAttr("Биты данных", "Количество бит данных")] RS232_DataBit = 13,
            [CommentDescriptAttr("Имя порта", "Имя порта")] RS232_Name = 14,
            [CommentDescriptAttr("Порт", "Номер COM-порта модема")] GSM_PortName = 15,
            [CommentDescriptAttr("Скорость", "Скорость порта модема")] GSM_Speed = 16,
            [CommentDescriptAttr("Стоп-биты", "Количество стоп-битов")] GSM_StopBit = 17,
            [CommentDescriptAttr("Чётность", "Контроль чётности")] GSM_Parity = 18,
            [CommentDescriptAttr("Биты данных", "Количество бит данных")] GSM_DataBit = 19,
            [CommentDescriptAttr("Телефон", "Номер телефона")] GSM_Tel = 20,
            [CommentDescriptAttr("Время ожидания ответа", "Время ожидания ответа (мс)")] GSM_TimeOutAnswer = 21,
            [CommentDescriptAttr("IP адрес", "IP адрес Moxa")] TCP_MoxaIP = 22,
            [CommentDescriptAttr("Порт данных", "Порт данных Moxa")] TCP_MoxaPort = 23,
            [CommentDescriptAttr("Порт команд", "Порт команд Moxa")] TCP_MoxaPortCmd = 24,
            [CommentDescriptAttr("Скорость", "Скорость порта Moxa")] TCP_MoxaSpeed = 25,
            [CommentDescriptAttr("Стоп-биты", "Количество стоп-битов")] TCP_MoxaStopBit = 26,
            [CommentDescriptAttr("Чётность", "Контроль чётности")] TCP_MoxaParity = 27,
            [CommentDescriptAttr("Период опроса", "Период опроса")] ReadPeriod = 28,
            [CommentDescriptAttr("Время опроса", "Время опроса")] ReadTimes = 29,
            [CommentDescriptAttr("Повтор при ошибке", "Повтор опроса при ошибке")] RepeatErrorRead = 30,
            [CommentDescriptAttr("IP адрес", "IP адрес OPC сервера")] OPC_IP = 31,
            [CommentDescriptAttr("Время после ответа", "Пауза после ответа (мс)")] GSM_TimeOutAfter = 32,
            [CommentDescriptAttr("DA сервер", "Имя OPC DA сервера")] OPC_DA = 33,
            [CommentDescriptAttr("HDA сервер", "Имя OPC HDA сервера")] OPC_HDA = 34,
            [CommentDescriptAttr("Повторы", "Количество повторов запроса")] GSM_MaxRepeat = 35,
            [CommentDescriptAttr("Порт TCP", "Порт TCP")] TCPMind_Port = 36,
            [CommentDescriptAttr("MAC", "MAC адрес")] TCPMind_MAC = 37,
            [CommentDescriptAttr("IP адрес", "IP адрес")] TCPMind_IP = 38,
            [CommentDescriptAttr("CAN", "Номер CAN")] TCPMind_CAN = 39,
            [CommentDescriptAttr("URL", "Адрес OPC UA сервера")] OPCUA_URL = 40,
            [CommentDescriptAttr("Пользователь", "Имя пользователя OPC UA")] OPCUA_Username = 41,
            [CommentDescriptAttr("Скорость", "Скорость порта")] TCPMind_Speed = 42,
            [CommentDescriptAttr("Пароль", "Пароль OPC UA")] OPCUA_Password = 43,
            [CommentDescriptAttr("Чётность", "Контроль чётности")] TCPMind_Parity = 44,
            [CommentDescriptAttr("Биты данных", "Количество бит данных")] TCPMind_DataBit = 45,
            [CommentDescriptAttr("Маска", "Маска подсети")] TCPMind_NetMask = 46,
            [CommentDescriptAttr("Шлюз", "Шлюз")] TCPMind_Gateway = 47,
            [CommentDescriptAttr("Режим", "Режим работы")] TCPMind_Workmode = 48,
            [CommentDescriptAttr("Порт", "Порт сервера")] PulsarServer_Port = 49,
            [CommentDescriptAttr("Порт", "Порт сервера")] PulsarTCPServerNS_Port = 50,
            [CommentDescriptAttr("IP адрес", "IP адрес")] UDP_IP = 51,
            [CommentDescriptAttr("Порт", "Порт")] UDP_Port = 52,
            [CommentDescriptAttr("IP адрес", "IP адрес")] TFTPVzliot_IP = 53,
            [CommentDescriptAttr("Порт", "Порт")] TFTPVzliot_Port = 54,
            [CommentDescriptAttr("Порт", "Порт сервера")] TCPServerID_Port = 55,
            [CommentDescriptAttr("ID клиента", "Идентификатор клиента")] TCPServerID_ClientID = 56,
            [CommentDescriptAttr("Порт", "Номер COM-порта")] RadioModemPulsar_RS232_Name = 57,
            [CommentDescriptAttr("Номер радиомодема", "Номер радиомодема")] RadioModemPulsar_RadioModem_Number = 58,
            [CommentDescriptAttr("Скорость", "Скорость порта")] RadioModemPulsar_RS232_Speed = 59,
            [CommentDescriptAttr("Стоп-биты", "Количество стоп-битов")] RadioModemPulsar_RS232_StopBit = 60,
            [CommentDescriptAttr("Чётность", "Контроль чётности")] RadioModemPulsar_RS232_Parity = 61,
            [CommentDescriptAttr("Биты данных", "Количество бит данных")] RadioModemPulsar_RS232_DataBit = 62,
            [CommentDescriptAttr("Телефон", "Номер телефона")] MindCSD_Tel = 63,
            [CommentDescriptAttr("Скорость GSM", "Скорость порта модема")] MindCSD_Speed_GSM = 64,
            [CommentDescriptAttr("Порт GSM", "Номер COM-порта модема")] MindCSD_PortName_GSM = 65,
            [CommentDescriptAttr("Стоп-биты GSM", "Количество стоп-битов")] MindCSD_StopBit_GSM = 66,
            [CommentDescriptAttr("Чётность GSM", "Контроль чётности")] MindCSD_Parity_GSM = 67,
            [CommentDescriptAttr("Время ожидания ответа", "Время ожидания ответа (мс)")] MindCSD_TimeOutAnswer_GSM = 68,
            [CommentDescriptAttr("Время после ответа", "Пауза после ответа (мс)")] MindCSD_TimeOutAfter_GSM = 69,
            [CommentDescriptAttr("Повторы", "Количество повторов запроса")] MindCSD_MaxRepeat_GSM = 70,
            [CommentDescriptAttr("Биты данных GSM", "Количество бит данных")] MindCSD_DataBit_GSM = 71,
            [CommentDescriptAttr("CAN", "Номер CAN")] MindCSD_CAN = 72,
            [CommentDescriptAttr("Скорость CAN", "Скорость CAN")] MindCSD_Speed_CAN = 73,
            [CommentDescriptAttr("Стоп-биты CAN", "Количество стоп-битов CAN")] MindCSD_StopBit_CAN = 74,
            [CommentDescriptAttr("Чётность CAN", "Контроль чётности CAN")] MindCSD_Parity_CAN = 75,
            [CommentDescriptAttr("Биты данных CAN", "Количество бит данных CAN")] MindCSD_DataBit_CAN = 76,
            [CommentDescriptAttr("Пароль", "Пароль Mind")] MindCSD_Password = 77,
            [CommentDescriptAttr("Порт", "Номер COM-порта")] PLC_RS232_Name = 78,
            [CommentDescriptAttr("Чётность", "Контроль чётности")] PLC_RS232_Parity = 79,
            [CommentDescriptAttr("Скорость", "Скорость порта")] PLC_RS232_Speed = 80,
            [CommentDescriptAttr("Биты данных", "Количество бит данных")] PLC_RS232_DataBit = 81,
            [CommentDescriptAttr("Стоп-биты", "Количество стоп-битов")] PLC_RS232_StopBit = 82,
            [CommentDescriptAttr("Размер сети", "Максимальный размер физической сети")] PLC_MaxPhysicalNetworkSize = 83,
            [CommentDescriptAttr("Адрес RS", "Адрес RS")] PLC_RS_Addr = 84,
            [CommentDescriptAttr("Порт", "Номер COM-порта")] RadioUSB_PortName = 85,
            [CommentDescriptAttr("Скорость", "Скорость порта")] RadioUSB_Speed = 86,
            [CommentDescriptAttr("Стоп-биты", "Количество стоп-битов")] RadioUSB_StopBit = 87,
            [CommentDescriptAttr("Чётность", "Контроль чётности")] RadioUSB_Parity = 88,
            [CommentDescriptAttr("Биты данных", "Количество бит данных")] RadioUSB_DataBit = 89,
            [CommentDescriptAttr("Точка сети", "Точка сети LoRa")] LoraOrion_Net_point = 90,
            [CommentDescriptAttr("Скорость", "Скорость порта")] RadioLink_Speed = 91,
            [CommentDescriptAttr("Порт", "Номер COM-порта")] RadioLink_PortName = 92,
            [CommentDescriptAttr("Стоп-биты", "Количество стоп-битов")] RadioLink_StopBit = 93,
            [CommentDescriptAttr("Чётность", "Контроль чётности")] RadioLink_Parity = 94,
            [CommentDescriptAttr("Биты данных", "Количество бит данных")] RadioLink_DataBit = 95,
            [CommentDescriptAttr("Режим порта", "Режим работы RadioLink")] RadioLink_PortMode = 96,
            /// <summary>
            /// Number 97 is skipped between RadioLink_PortMode (96) and RadioLink_TCP_IP (98), so
            /// the codes are not contiguous. Code that walks the enum must use the defined members,
            /// not a numeric range.
            /// </summary>
            [CommentDescriptAttr("IP адрес", "IP адрес")] RadioLink_TCP_IP = 98,
            [CommentDescriptAttr("Порт TCP", "Порт TCP")] RadioLink_TCP_Port = 99,
            [CommentDescriptAttr("Точка Chirpstack", "Адрес Chirpstack")] RadioLink_Chirpstack_Point = 100,
            [CommentDescriptAttr("Логин Chirpstack", "Логин Chirpstack")] RadioLink_Chirpstack_Login = 101,
            [CommentDescriptAttr("Пароль Chirpstack", "Пароль Chirpstack")] RadioLink_Chirpstack_Password = 102,
            [CommentDescriptAttr("Приложение Chirpstack", "Приложение Chirpstack")] RadioLink_Chirpstack_Application = 103,
            [CommentDescriptAttr("IP адрес", "IP адрес")] BacNet_IP = 104,
            [CommentDescriptAttr("Порт", "Порт")] BacNet_Port = 105,
            [CommentDescriptAttr("Порт", "Порт")] Teleoffis_Port = 106,
            [CommentDescriptAttr("IMEI", "IMEI")] Teleoffis_IMEI = 107,
            [CommentDescriptAttr("Проект УСПД", "Проект УСПД")] USPD_Project = 108,
            /// <summary>
            /// Number 109 is skipped here as well. From 110 onward the members mostly have no
            /// channel prefix (MaxPhysicalNetworkSize, Speed, PortName, Port, Password), yet each
            /// is still a separate code from its prefixed counterparts above.
            /// </summary>
            [CommentDescriptAttr("Размер сети", "Максимальный размер физической сети")] MaxPhysicalNetworkSize = 110,
            [CommentDescriptAttr("IP точки", "IP адрес точки")] IP_Pint = 111,
            [CommentDescriptAttr("Порт", "Порт")] IP_Port = 112,
            [CommentDescriptAttr("IP точки LoRa", "IP адрес точки LoRa")] IP_PintLora = 113,
            [CommentDescriptAttr("Телефон", "Номер телефона")] Tel_Number = 114,
            [CommentDescriptAttr("CAN", "Номер CAN")] CAN = 115,
            [CommentDescriptAttr("Скорость CAN", "Скорость CAN")] SpeedCAN = 116,
            [CommentDescriptAttr("Стоп-биты CAN", "Количество стоп-битов CAN")] StopbitCAN = 117,
            [CommentDescriptAttr("Биты данных CAN", "Количество бит данных CAN")] DataBitCAN = 118,
            [CommentDescriptAttr("Чётность CAN", "Контроль чётности CAN")] ParityCAN = 119,
            [CommentDescriptAttr("Пароль Mind", "Пароль Mind")] PasswordMind = 120,
            /// <summary>
            /// Speed (121) has the same captions as RS232_Speed (4) and RadioUSB_Speed (86), but
            /// the values stay separate: a property targeting 121 is stored under 121, not under
            /// either of the others.
            /// </summary>
            [CommentDescriptAttr("Скорость", "Скорость порта")] Speed = 121,
            [CommentDescriptAttr("URL", "Адрес сервера")] URL = 122,
            [CommentDescriptAttr("Пользователь", "Имя пользователя")] Username = 123,
            [CommentDescriptAttr("Пароль", "Пароль")] Password = 124,
            [CommentDescriptAttr("Порт", "Номер COM-порта")] RadioLinkPortName = 125,
            [CommentDescriptAttr("Скорость", "Скорость порта")] RadioLinkSpeed = 126,
            [CommentDescriptAttr("Стоп-биты", "Количество стоп-битов")] RadioLinkStopBit = 127,
            [CommentDescriptAttr("Чётность", "Контроль чётности")] RadioLinkParity = 128,
            [CommentDescriptAttr("Порт", "Номер COM-порта")] RadioUSBPortName = 129,
            [CommentDescriptAttr("Скорость", "Скорость порта")] RadioUSBSpeed = 130,
            [CommentDescriptAttr("Стоп-биты", "Количество стоп-битов")] RadioUSBStopBit = 131,
            [CommentDescriptAttr("Чётность", "Контроль чётности")] RadioUSBParity = 132,
            [CommentDescriptAttr("Порт", "Номер COM-порта")] PortName = 133,
            [CommentDescriptAttr("Стоп-биты", "Количество стоп-битов")] StopBit = 134,
            [CommentDescriptAttr("Чётность", "Контроль чётности")] Parity = 135,
            [CommentDescriptAttr("Порт", "Порт")] Port = 136,
            [CommentDescriptAttr("IMEI", "IMEI")] imei = 137,
            [CommentDescriptAttr("Пароль конфигурации", "Пароль конфигурации")] PasswordConfig = 138,
            /// <summary>
            /// SizePaket at 139 is the highest code in use, so a new member that takes a higher
            /// number cannot collide with any existing code.
            /// </summary>
            [CommentDescriptAttr("Размер пакета", "Размер пакета")] SizePaket = 139,
        }

        /// <summary>
        /// The type is fixed entirely by the argument, which is why the catalogue node needs no
        /// database row. For example, new ConnectType(enTypeConnect.UDP) gets TypeConnect UDP, id
        /// 13 and its display name from the "UDP" description. Passing Base produces id 100, with
        /// the display name coming from a member that has no Description.
        /// </summary>
        public ConnectType(enTypeConnect typeConnect)
            : base(TypeNodeConfig.ConnectType)
        {
            TypeConnect = typeConnect;
            // The id comes from the enum number rather than from a batch insert, unlike places,
            // parameters and devices, whose ids ConnectBDConfig.SetIds assigns from the database
            // in order.
            _id = (int)typeConnect;
            displayname = GetEnumDiscription(typeof(enTypeConnect), typeConnect);
        }

        /// <summary>
        /// The property is get-only and set only in the constructor, so TypeConnect, id and
        /// displayname always describe the same member.
        /// </summary>
        public enTypeConnect TypeConnect { get; }

        /// <summary>
        /// This property is null while the node is unattached or when its parent is not a
        /// TypesConnected catalogue.
        /// </summary>
        public TypesConnected ParentTypesConnect => ParentNode as TypesConnected;

        /// <summary>
        /// Канал с единственной конфигурацией (серверные каналы).
        /// </summary>
        public static bool IsSingleConfiguration(enTypeConnect type)
        {
            // Returns true for exactly four members: USPD_OUT (6) and the server channels numbered
            // 10, 11 and 12. Every other value returns false, including Base and Times. For
            // example, TCP (2) returns false and TCPServerID (12) returns true.
            return type == enTypeConnect.USPD_OUT || type == enTypeConnect.PulsarServer
                || type == enTypeConnect.PulsarTCPServerNS || type == enTypeConnect.TCPServerID;
        }

        /// <summary>
        /// Канал, поддерживающий мобильную (GSM) связь.
        /// </summary>
        public static bool IsMobileSupport(enTypeConnect type)
        {
            // Returns true only for GSM (3), ModemPool (4) and the channel numbered 9. Every other
            // member returns false, including both group members.
            return type == enTypeConnect.GSM || type == enTypeConnect.ModemPool || type == enTypeConnect.MindCSD;
        }
    }
}
