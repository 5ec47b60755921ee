/*
 * Groups the string keys of database-wide settings: remoting host, port and autostart, the API
 * port and use flag, archive depths per period, and logging keys. The logging keys alias the
 * TepBlockPrefixD constants, so both classes share one spelling.
 */
namespace BDConfigTepl.Dictionary
{
    /// <summary>
    /// Ключи свойств базы, под которыми Save пишет настройки; они совпадают с ключами, которые
    /// читают узлы StarterNode, ArhivSettingsNode и LogSettingsNode.
    /// </summary>
    public static class TypeParameter
    {
        public const string Host = "remotingHost";
        public const string Port = "remotingPort";
        public const string AutoStart = "remotingAutoStart";
        public const string APIPort = "APIPORT";
        public const string APIUSE = "APIUSE";

        /// <summary>
        /// These six keys are static readonly rather than const, because StringDecryptor.GetString
        /// computes them when the type is initialized. They therefore cannot be used as attribute
        /// arguments or switch case labels, unlike the other keys here.
        /// </summary>
        public static readonly string PeriodicalDepth = StringDecryptor.GetString(-1711334486);
        public static readonly string HourlyDepth = StringDecryptor.GetString(-1711334891);
        public static readonly string DailyDepth = StringDecryptor.GetString(-1711334431);
        public static readonly string MonthlyDepth = StringDecryptor.GetString(-1711334440);
        public static readonly string HalfHourlyDepth = StringDecryptor.GetString(-1711334838);
        public static readonly string CustomDepth = StringDecryptor.GetString(-1711334551);

        public const string PeriodicalLog = TepBlockPrefixD.periodicallog;
        public const string HourlyLog = TepBlockPrefixD.hourlylog;
        public const string DailyLog = TepBlockPrefixD.dailylog;
        public const string MonthlyLog = TepBlockPrefixD.monthlylog;
        public const string HalfHourlyLog = TepBlockPrefixD.halfhourlylog;
        public const string CustomLog = TepBlockPrefixD.customlog;
        public const string DepthLog = TepBlockPrefixD.depthlog;
    }
}
