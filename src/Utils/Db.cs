namespace Utils
{
    /// <summary>
    /// Вспомогательный класс для работы с базой данных.
    /// </summary>
    public static class Db
    {
        /// <summary>
        /// Получить значение, полученное после обращения к пустому ячейке БД (вернуть null при пустом значении поля)
        /// </summary>
        public static T SafeValue<T>(object value)
        {
            // A value that is null, or of another type such as DBNull, gives default(T): null for
            // reference types and zero or false for value types such as int.
            return (value != null) && (value is T) ? (T)value : default(T);
        }
    }
}
