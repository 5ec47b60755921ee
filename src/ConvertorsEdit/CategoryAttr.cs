namespace ConvertorsEdit
{
    /// <summary>
    /// Имена категорий свойств в сетке свойств.
    /// </summary>
    public static class CategoryAttr
    {
        /// <summary>
        /// Сервисные свойства (коррекция времени и т.п.).
        /// </summary>
        public const string Service = "Сервисные";

        /// <summary>
        /// Коммерческие свойства (поверка, договор, серийный номер и т.п.).
        /// </summary>
        public const string Commersional = "Коммерческие";
    }
}
