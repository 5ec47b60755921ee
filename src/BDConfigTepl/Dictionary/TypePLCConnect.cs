using System.ComponentModel;
using ConvertorsEdit;

namespace BDConfigTepl.Dictionary
{
    /// <summary>
    /// Подключение к сети через PLC-модем
    /// </summary>
    [System.Serializable]
    public class TypePLCConnect : TypeConnectRS
    {
        /// <summary>
        /// Сетевой адрес - пароль, для проверки обращаемого к сети контроллера USPD
        /// </summary>
        private int _RS_addr = 0;

        /// <summary>
        /// Размер сети
        /// </summary>
        int _MaxPhysicalNetworkSize = 20;

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public TypePLCConnect()
            : base(ConnectType.enTypeConnect.PLCModem)
        { }

        /// <summary>
        /// Сетевой пароль
        /// </summary>
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.PasswordConfig, typeof(ConnectType.enPropertyTypeConnect))]
        [ReadOnly(true)]
        public int RS_addr
        {
            // The network password has no setter and stays 0 for every instance.
            get { return _RS_addr; }
        }

        /// <summary>
        /// Размер сети
        /// </summary>
        [AtrebuteTaget((int)ConnectType.enPropertyTypeConnect.SizePaket, typeof(ConnectType.enPropertyTypeConnect))]
        [ReadOnly(true)]
        public int MaxPhysicalNetworkSize
        {
            // The network size has no setter and is always 20, the value set at declaration.
            get { return _MaxPhysicalNetworkSize; }
        }
    }
}
