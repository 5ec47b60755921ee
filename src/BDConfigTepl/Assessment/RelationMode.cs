namespace BDConfigTepl.Assessment
{
    /// <summary>
    /// Отношение параметра к другому параметру
    /// </summary>
    public enum RelationMode
    {
        /// <summary>
        /// Независимый параметр
        /// </summary>
        NoRelation = 0,

        /// <summary>
        /// Основной параметр
        /// </summary>
        MasterRelation = 1,

        /// <summary>
        /// Параметр, зависимый от других параметров
        /// </summary>
        DependRelation = 2
    }
}
