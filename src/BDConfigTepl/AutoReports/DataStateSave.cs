namespace BDConfigTepl.AutoReports
{
    /// <summary>
    /// Состояние записи автоотчёта в БД.
    /// </summary>
    public enum DataStateSave
    {
        /// <summary>Записан, сохранять нечего</summary>
        NoChange = 0,
        /// <summary>Новый, добавляется при сохранении</summary>
        InsertTask = 1
    }
}
