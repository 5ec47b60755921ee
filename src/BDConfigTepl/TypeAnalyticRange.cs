namespace BDConfigTepl
{
    /// <summary>
    /// Тип аналитического диапазона в БД (range_typ); числа совпадают с TypeAnalyticParameter,
    /// которым диапазоны записываются.
    /// </summary>
    public enum TypeAnalyticRange
    {
        Contract = 0,
        User = 1,
        Metrological = 2
    }
}
