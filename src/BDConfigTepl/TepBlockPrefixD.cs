namespace BDConfigTepl
{
    /// <summary>
    /// Ключи глобальных свойств базы (журналирование, иконка). Каждый ключ - имя члена
    /// NameProperty, поэтому он же задаёт свойство в [AtrebuteTaget(key)].
    /// </summary>
    public static class TepBlockPrefixD
    {
        public const string periodicallog = "PeriodicalLog";
        public const string hourlylog = "HourlyLog";
        public const string dailylog = "DailyLog";
        public const string monthlylog = "MonthlyLog";
        public const string halfhourlylog = "HalfHourlyLog";
        public const string customlog = "CustomLog";
        public const string depthlog = "DepthLog";
        public const string pmicon = "PmIcon";
    }
}
