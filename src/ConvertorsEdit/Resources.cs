/*
 * Returns fixed Russian strings, the same literal on every call. IsUsedPoint begins with a space,
 * so it can be appended to other text without a separator.
 */
namespace ConvertorsEdit
{
    /// <summary>
    /// Тексты редактора точек чтения.
    /// </summary>
    public static class Resources
    {
        public static string NotDefined => "<не задано>";

        public static string IsUsedPoint => " (используется)";

        public static string StructingPoint => "Структура точки";

        public static string UndefinedPlace => "<объект не определён>";
    }
}
