using System;
using System.Net;

namespace SerialTepl
{
    /// <summary>
    /// Параметры TCP/IP. Адрес и порт живут в одном IPEndPoint: IPAdr и nPort читают и пишут его,
    /// а вызывающие меняют IPEnd.Address и IPEnd.Port напрямую.
    /// </summary>
    [Serializable]
    public class TCPInfo
    {
        private IPEndPoint _ipEnd = new IPEndPoint(IPAddress.Any, 0);
        private bool _serverMode;

        public TCPInfo() { }

        public TCPInfo(string ip, int port, bool serverMode)
        {
            _ipEnd.Address = IPAddress.Parse(ip);
            _ipEnd.Port = port;
            _serverMode = serverMode;
        }

        public IPEndPoint IPEnd => _ipEnd;

        public string IPAdr => _ipEnd.Address.ToString();

        public int nPort { get => _ipEnd.Port; set => _ipEnd.Port = value; }

        /// <summary>false - клиент, true - сервер</summary>
        public bool ServerMode { get => _serverMode; set => _serverMode = value; }

        /// <summary>
        /// Переписать адрес, порт и режим в target (его IPEnd остаётся тем же объектом)
        /// </summary>
        public void CopyTo(TCPInfo target)
        {
            target._ipEnd.Address = _ipEnd.Address;
            target._ipEnd.Port = _ipEnd.Port;
            target._serverMode = _serverMode;
        }
    }

    /// <summary>
    /// Moxa в режиме RealCOM: порт данных (IPEnd.Port = nPort), порт команд (nPortMoxa) и
    /// параметры последовательного порта на стороне Moxa
    /// </summary>
    [Serializable]
    public class TCPInfoMoxa : TCPInfo
    {
        private int _nPortMoxa;
        private EParity _parity;
        private int _speed;
        private string _stopBit;
        private int _dataBits;

        public TCPInfoMoxa() { }

        public TCPInfoMoxa(int speed, string stopBit, EParity parity, int dataBits, string ip, int port, int portMoxa, bool serverMode)
            : base(ip, port, serverMode)
        {
            _speed = speed;
            _stopBit = stopBit;
            _parity = parity;
            _dataBits = dataBits;
            _nPortMoxa = portMoxa;
        }

        /// <summary>Порт команд</summary>
        public int nPortMoxa { get => _nPortMoxa; set => _nPortMoxa = value; }

        public EParity Parity { get => _parity; set => _parity = value; }

        public int Speed { get => _speed; set => _speed = value; }

        public string StopBit { get => _stopBit; set => _stopBit = value; }

        public int DataBits { get => _dataBits; set => _dataBits = value; }
    }

    /// <summary>
    /// Модем Mind по TCP: сетевые настройки и последовательный порт внутри модема
    /// </summary>
    [Serializable]
    public class MindInfo
    {
        private IPEndPoint _ipEnd = new IPEndPoint(IPAddress.Any, 0);
        private IPAddress _netMask = IPAddress.Any;
        private IPAddress _gateway = IPAddress.Any;
        private string _mac;
        private byte _workmode;
        private int _speed;
        private EParity _parity;
        private byte _databit;
        private byte _can;

        public MindInfo() { }

        public MindInfo(IPAddress ip, int port, IPAddress netMask, IPAddress gateway, string mac, byte workmode, int speed, EParity parity, byte databit, byte can)
        {
            _ipEnd.Address = ip;
            _ipEnd.Port = port;
            _netMask = netMask;
            _gateway = gateway;
            _mac = mac;
            _workmode = workmode;
            _speed = speed;
            _parity = parity;
            _databit = databit;
            _can = can;
        }

        public IPAddress IP => _ipEnd.Address;

        public IPEndPoint IPEnd => _ipEnd;

        public int nPort { get => _ipEnd.Port; set => _ipEnd.Port = value; }

        public IPAddress NetMask { get => _netMask; set => _netMask = value; }

        public IPAddress Gateway { get => _gateway; set => _gateway = value; }

        public string MAC { get => _mac; set => _mac = value; }

        public byte Workmode { get => _workmode; set => _workmode = value; }

        public int Speed { get => _speed; set => _speed = value; }

        public EParity Parity { get => _parity; set => _parity = value; }

        public byte Databit { get => _databit; set => _databit = value; }

        public byte CAN { get => _can; set => _can = value; }
    }

    /// <summary>
    /// OPC-сервер: адрес узла и имена серверов DA и HDA
    /// </summary>
    [Serializable]
    public class OPCInfo
    {
        private IPEndPoint _ipEnd = new IPEndPoint(IPAddress.Any, 0);
        private string _hdaName;
        private string _daName;

        public OPCInfo() { }

        public OPCInfo(string ip, string hdaName, string daName)
        {
            _ipEnd.Address = IPAddress.Parse(ip);
            _hdaName = hdaName;
            _daName = daName;
        }

        public string IPAdress => _ipEnd.Address.ToString();

        public IPEndPoint IPEnd => _ipEnd;

        public string HDA_Name { get => _hdaName; set => _hdaName = value; }

        public string DA_Name { get => _daName; set => _daName = value; }
    }

    /// <summary>
    /// OPC UA: адрес сервера и учётные данные
    /// </summary>
    [Serializable]
    public class OPCUAInfo
    {
        private string _url;
        private string _username;
        private string _password;

        public OPCUAInfo() { }

        public OPCUAInfo(string url, string username, string password)
        {
            _url = url;
            _username = username;
            _password = password;
        }

        public string URL { get => _url; set => _url = value; }

        public string Username { get => _username; set => _username = value; }

        public string Password { get => _password; set => _password = value; }
    }

    /// <summary>
    /// Сервер Пульсар: порт прослушивания
    /// </summary>
    [Serializable]
    public class PulsarServerInfo
    {
        private ushort _port;

        public PulsarServerInfo() { }

        public PulsarServerInfo(int port) { _port = (ushort)port; }

        public ushort Port { get => _port; set => _port = value; }
    }

    /// <summary>
    /// TCP-сервер Пульсар NS: порт прослушивания
    /// </summary>
    [Serializable]
    public class PulsarTCPServerNSInfo
    {
        private ushort _port;

        public PulsarTCPServerNSInfo() { }

        public PulsarTCPServerNSInfo(int port) { _port = (ushort)port; }

        public ushort Port { get => _port; set => _port = value; }
    }

    /// <summary>
    /// TCP-сервер с опознаванием клиента по идентификатору
    /// </summary>
    [Serializable]
    public class TCPServerIDInfo
    {
        private ushort _port;
        private string _clientID;

        public TCPServerIDInfo() { }

        public TCPServerIDInfo(int port, string clientId)
        {
            _port = (ushort)port;
            _clientID = clientId;
        }

        public ushort Port { get => _port; set => _port = value; }

        public string ClientID { get => _clientID; set => _clientID = value; }
    }

    /// <summary>
    /// TCP Пульсар Модем 4000: пара из TCP- и RS232-параметров (сами объекты, не копии)
    /// </summary>
    [Serializable]
    public class TCPPulsarModem4kInfo
    {
        private TCPInfo _tcp = new TCPInfo();
        private RS232Info _rs232 = new RS232Info();

        public TCPPulsarModem4kInfo() { }

        public TCPPulsarModem4kInfo(TCPInfo tcp, RS232Info rs232)
        {
            _tcp = tcp;
            _rs232 = rs232;
        }

        public RS232Info RS232 => _rs232;

        public TCPInfo TCP => _tcp;
    }

    /// <summary>
    /// LoRa Орион: адрес точки доступа. Остальные три строки конструктора хранятся как есть;
    /// их смысл выведен по аналогии с Chirpstack в RadioLinkInfo, читателей у них нет.
    /// </summary>
    [Serializable]
    public class LoraOrionInfo
    {
        private string _ipPoint;
        private string _login;
        private string _password;
        private string _application;

        public LoraOrionInfo() { }

        public LoraOrionInfo(string ipPoint, string login, string password, string application)
        {
            _ipPoint = ipPoint;
            _login = login;
            _password = password;
            _application = application;
        }

        public string Ip_Point { get => _ipPoint; set => _ipPoint = value; }
    }

    /// <summary>
    /// BACnet/IP по UDP. В имени IpАdr буква «А» кириллическая (U+0410), как у вызывающих.
    /// </summary>
    [Serializable]
    public class BacNetUDPInfo
    {
        private string _ipAdr;
        private int _port;

        public string IpАdr { get => _ipAdr; set => _ipAdr = value; }

        public int port { get => _port; set => _port = value; }
    }

    /// <summary>
    /// Телеофис: порт и IMEI устройства
    /// </summary>
    [Serializable]
    public class TeleOffisInfo
    {
        private ulong _imei;
        private int _port;

        public ulong imei { get => _imei; set => _imei = value; }

        public int Port { get => _port; set => _port = value; }
    }
}
