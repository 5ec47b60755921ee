/*
 * Holds the database archiving settings: six on/off flags (periodic, hourly, daily, monthly,
 * half-hourly and custom messages) and an archive depth in months. The constructor stores the
 * connection and immediately loads the values from GetBDProperties. The lookup keys are the same
 * TepBlockPrefixD constants that tag each property through AtrebuteTaget. Every setter only stores
 * the value and sets isChanged. ReadProps also sets isChanged whenever a key is missing from the
 * database, so defaults filled in locally show up as a pending change.
 */
using System.Collections.Specialized;
using ConvertorsEdit;

namespace BDConfigTepl
{
    /// <summary>
    /// Класс, представляющий настройку журналирования данных в БД
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(NodeConverterBase))]
    public class LogSettingsNode : NodeConfig
    {
        private bool _periodicalLog = false;
        private bool _hourlyLog = false;
        private bool _dailyLog = false;
        private bool _monthlyLog = false;
        private bool _halfHourlyLog = false;
        private bool _customLog = false;
        /// <summary>
        /// Stays 0 only until ReadProps, which either parses the stored value or falls back to
        /// _defaultDepthLog.
        /// </summary>
        private uint _depthLog = 0;
        /// <summary>
        /// Depth in months used when the database has no depth entry.
        /// </summary>
        private readonly uint _defaultDepthLog = 45;

        /// <summary>
        /// Конструктор
        /// </summary>
        public LogSettingsNode(ConnectBDConfig bdconnect)
            : base(TypeNodeConfig.LogSettings)
        {
            // The id is fixed here, not read from the database.
            id = int.MaxValue;
            _BDConnect = bdconnect;
            displayname = "Архивирумые типы измерительных каналов";

            // Reading happens in the constructor, so a null bdconnect throws
            // NullReferenceException when GetBDProperties is called.
            ReadProps();
        }

        /// <summary>
        /// Архивирование периодических сообщений.
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(TeplBooleanConverter))]
        [AtrebuteTaget(TepBlockPrefixD.periodicallog)]
        public bool PeriodicalLog
        {
            get { return _periodicalLog; }
            set
            {
                _periodicalLog = value;
                // No validation or change event here; the flag is the only record that the value
                // differs from the database.
                isChanged = true;
            }
        }

        /// <summary>
        /// Архивирование часовых сообщений.
        /// </summary>
        [AtrebuteTaget(TepBlockPrefixD.hourlylog)]
        [System.ComponentModel.TypeConverter(typeof(TeplBooleanConverter))]
        public bool HourlyLog
        {
            get { return _hourlyLog; }
            set
            {
                _hourlyLog = value;
                isChanged = true;
            }
        }

        /// <summary>
        /// Архивирование суточных сообщений.
        /// </summary>
        [AtrebuteTaget(TepBlockPrefixD.dailylog)]
        [System.ComponentModel.TypeConverter(typeof(TeplBooleanConverter))]
        public bool DailyLog
        {
            get { return _dailyLog; }
            set
            {
                _dailyLog = value;
                isChanged = true;
            }
        }

        /// <summary>
        /// Архивирование месячных сообщений.
        /// </summary>
        [AtrebuteTaget(TepBlockPrefixD.monthlylog)]
        [System.ComponentModel.TypeConverter(typeof(TeplBooleanConverter))]
        public bool MonthlyLog
        {
            get { return _monthlyLog; }
            set
            {
                _monthlyLog = value;
                isChanged = true;
            }
        }

        /// <summary>
        /// Архивирование получасовых сообщений.
        /// </summary>
        [AtrebuteTaget(TepBlockPrefixD.halfhourlylog)]
        [System.ComponentModel.TypeConverter(typeof(TeplBooleanConverter))]
        public bool HalfHourlyLog
        {
            get { return _halfHourlyLog; }
            set
            {
                _halfHourlyLog = value;
                isChanged = true;
            }
        }

        /// <summary>
        /// Архивирование пользовательских сообщений.
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(TeplBooleanConverter))]
        [AtrebuteTaget(TepBlockPrefixD.customlog)]
        public bool CustomLog
        {
            get { return _customLog; }
            set
            {
                _customLog = value;
                isChanged = true;
            }
        }

        /// <summary>
        /// Глубина архива в месяцах
        /// </summary>
        [AtrebuteTaget(TepBlockPrefixD.depthlog)]
        public uint DepthLog
        {
            // Being uint, the depth cannot be negative; 0 is accepted as is.
            get { return _depthLog; }
            set
            {
                _depthLog = value;
                isChanged = true;
            }
        }

        /// <summary>
        /// bool.Parse accepts only "True" or "False" in any letter case, so a stored "1" throws
        /// FormatException out of the constructor. A missing key keeps the field's false
        /// initializer and marks the node changed.
        /// </summary>
        private void ReadProps()
        {
            //Получаем настройку журналирования в БД
            StringDictionary sd = _BDConnect.GetBDProperties();
            // StringDictionary lookups ignore key case, so a stored key that differs only in
            // letter case still matches.
            if (sd.ContainsKey(TepBlockPrefixD.periodicallog))
                _periodicalLog = bool.Parse(sd[TepBlockPrefixD.periodicallog]);
            else
                isChanged = true;

            if (sd.ContainsKey(TepBlockPrefixD.hourlylog))
                _hourlyLog = bool.Parse(sd[TepBlockPrefixD.hourlylog]);
            else
                isChanged = true;

            if (sd.ContainsKey(TepBlockPrefixD.dailylog))
                _dailyLog = bool.Parse(sd[TepBlockPrefixD.dailylog]);
            else
                isChanged = true;

            if (sd.ContainsKey(TepBlockPrefixD.monthlylog))
                _monthlyLog = bool.Parse(sd[TepBlockPrefixD.monthlylog]);
            else
                isChanged = true;

            if (sd.ContainsKey(TepBlockPrefixD.halfhourlylog))
                _halfHourlyLog = bool.Parse(sd[TepBlockPrefixD.halfhourlylog]);
            else
                isChanged = true;

            if (sd.ContainsKey(TepBlockPrefixD.customlog))
                _customLog = bool.Parse(sd[TepBlockPrefixD.customlog]);
            else
                isChanged = true;

            // uint.Parse throws on a negative or non-numeric entry such as "-1".
            if (sd.ContainsKey(TepBlockPrefixD.depthlog))
                _depthLog = uint.Parse(sd[TepBlockPrefixD.depthlog]);
            else
            {
                isChanged = true;
                // For example, with no depth entry in the database, DepthLog reads 45 and
                // isChanged is true.
                _depthLog = _defaultDepthLog;
            }
        }
    }
}
