using System;

namespace SerialTepl
{
    /// <summary>
    /// Параметры последовательного порта.
    /// Все классы параметров держат состояние только в полях с постоянными именами и имеют
    /// открытый конструктор без параметров: BDConfigTepl.Copyist создаёт их по имени типа и
    /// пишет/читает поля класса и его прямого базового типа. Поля здесь protected, чтобы их
    /// видел и наследник второго уровня (MindCSDInfo : GSMInfo).
    /// </summary>
    [Serializable]
    public class RS232Info
    {
        protected int _portName;
        protected int _speed;
        protected string _stopBit;
        protected EParity _parity;
        protected int _dataBits;

        public RS232Info() { }

        /// <summary>
        /// Бит данных 8, как во всех остальных начальных значениях порта у вызывающих
        /// </summary>
        public RS232Info(int portName, int speed, string stopBit, bool parity)
        {
            _portName = portName;
            _speed = speed;
            _stopBit = stopBit;
            Parity = parity;
            _dataBits = 8;
        }

        /// <summary>Номер порта</summary>
        public int PortName { get => _portName; set => _portName = value; }

        public int Speed { get => _speed; set => _speed = value; }

        /// <summary>Стоповый бит (текстом)</summary>
        public string StopBit { get => _stopBit; set => _stopBit = value; }

        /// <summary>
        /// Чётность включена. Это то же значение, что Parity2: включение без выбранного вида
        /// даёт чёт (Two, его же УСПД получает как 1), выключение - None.
        /// </summary>
        public bool Parity
        {
            get => _parity != EParity.None;
            set { if (value != Parity) _parity = value ? EParity.Two : EParity.None; }
        }

        /// <summary>Вид чётности</summary>
        public EParity Parity2 { get => _parity; set => _parity = value; }

        public int DataBits { get => _dataBits; set => _dataBits = value; }

        /// <summary>
        /// Переписать параметры порта в target (объект target остаётся тем же)
        /// </summary>
        public void CopyTo(RS232Info target)
        {
            target._portName = _portName;
            target._speed = _speed;
            target._stopBit = _stopBit;
            target._parity = _parity;
            target._dataBits = _dataBits;
        }
    }

    /// <summary>
    /// Параметры GSM-модема на последовательном порту
    /// </summary>
    [Serializable]
    public class GSMInfo : RS232Info
    {
        private string _telNumber;
        private int _timeOutAnswer;
        private int _timeOutAfter;
        private int _maxRepeat;

        public GSMInfo() { }

        public GSMInfo(int portName, int speed, string stopBit, bool parity, string telNumber, int timeOutAnswer, int timeOutAfter, int maxRepeat, int dataBit)
            : base(portName, speed, stopBit, parity)
        {
            _telNumber = telNumber;
            _timeOutAnswer = timeOutAnswer;
            _timeOutAfter = timeOutAfter;
            _maxRepeat = maxRepeat;
            _dataBits = dataBit;
        }

        public string Tel_Number { get => _telNumber; set => _telNumber = value; }

        /// <summary>Таймаут ответа, мс</summary>
        public int TimeOutAnswer { get => _timeOutAnswer; set => _timeOutAnswer = value; }

        /// <summary>Пауза после ответа, мс</summary>
        public int TimeOutAfter { get => _timeOutAfter; set => _timeOutAfter = value; }

        public int MaxRepeat { get => _maxRepeat; set => _maxRepeat = value; }

        /// <summary>Бит данных: то же значение, что DataBits</summary>
        public int DataBit { get => _dataBits; set => _dataBits = value; }
    }

    /// <summary>
    /// Mind100 по CSD: GSM-сторона и порт CAN на удалённой стороне
    /// </summary>
    [Serializable]
    public class MindCSDInfo : GSMInfo
    {
        private byte _can;
        private int _speedCAN;
        private byte _stopbitCAN;
        private EParity _parityCAN;
        private byte _databitCAN;
        private string _passwordMind;

        public MindCSDInfo() { }

        public MindCSDInfo(int portName, int speed, string stopBit, bool parity, string telNumber, int timeOutAnswer, int timeOutAfter, int maxRepeat, int dataBit,
            byte can, int speedCAN, byte stopbitCAN, EParity parityCAN, byte databitCAN, string passwordMind)
            : base(portName, speed, stopBit, parity, telNumber, timeOutAnswer, timeOutAfter, maxRepeat, dataBit)
        {
            _can = can;
            _speedCAN = speedCAN;
            _stopbitCAN = stopbitCAN;
            _parityCAN = parityCAN;
            _databitCAN = databitCAN;
            _passwordMind = passwordMind;
        }

        public byte CAN { get => _can; set => _can = value; }

        public int SpeedCAN { get => _speedCAN; set => _speedCAN = value; }

        public byte StopbitCAN { get => _stopbitCAN; set => _stopbitCAN = value; }

        public EParity ParityCAN { get => _parityCAN; set => _parityCAN = value; }

        public byte DatabitCAN { get => _databitCAN; set => _databitCAN = value; }

        public string PasswordMind { get => _passwordMind; set => _passwordMind = value; }
    }

    /// <summary>
    /// PLC-модем на последовательном порту
    /// </summary>
    [Serializable]
    public class PLCInfo : RS232Info
    {
        private int _rsAddr;
        private int _maxPhysicalNetworkSize;

        /// <summary>Сетевой адрес (пароль) контроллера</summary>
        public int RS_addr { get => _rsAddr; set => _rsAddr = value; }

        public int MaxPhysicalNetworkSize { get => _maxPhysicalNetworkSize; set => _maxPhysicalNetworkSize = value; }
    }

    /// <summary>
    /// Радиомодем Пульсар на последовательном порту
    /// </summary>
    [Serializable]
    public class RadioModemPulsarInfo : RS232Info
    {
        private string _modemNumber;

        public RadioModemPulsarInfo() { }

        public RadioModemPulsarInfo(int portName, int speed, string stopBit, bool parity, int dataBits, string modemNumber)
            : base(portName, speed, stopBit, parity)
        {
            _dataBits = dataBits;
            _modemNumber = modemNumber;
        }

        public string ModemNumber { get => _modemNumber; set => _modemNumber = value; }
    }

    /// <summary>
    /// USB-радиомодем
    /// </summary>
    [Serializable]
    public class RadioUSBInfo : RS232Info
    {
        public RadioUSBInfo() { }

        public RadioUSBInfo(int portName, int speed, string stopBit, bool parity, int dataBits)
            : base(portName, speed, stopBit, parity)
        {
            _dataBits = dataBits;
        }
    }

    /// <summary>
    /// Радиоканал: порт, режим работы, адрес и точка Chirpstack
    /// </summary>
    [Serializable]
    public class RadioLinkInfo : RS232Info
    {
        private enRadioLinkMode _radioLinkMode;
        private string _ipAddress;
        private int _ipPort;
        private string _chirpstackPoint;
        private string _chirpstackLogin;
        private string _chirpstackPassword;
        private string _chirpstackApplication;

        public RadioLinkInfo() { }

        public RadioLinkInfo(int portName, int speed, string stopBit, bool parity, int dataBits)
            : base(portName, speed, stopBit, parity)
        {
            _dataBits = dataBits;
        }

        public enRadioLinkMode RadioLinkMode { get => _radioLinkMode; set => _radioLinkMode = value; }

        public string IP_Address { get => _ipAddress; set => _ipAddress = value; }

        public int IP_Port { get => _ipPort; set => _ipPort = value; }

        public string Chirpstack_Point { get => _chirpstackPoint; set => _chirpstackPoint = value; }

        public string Chirpstack_Login { get => _chirpstackLogin; set => _chirpstackLogin = value; }

        public string Chirpstack_Password { get => _chirpstackPassword; set => _chirpstackPassword = value; }

        public string Chirpstack_Application { get => _chirpstackApplication; set => _chirpstackApplication = value; }
    }
}
