/*
 * Lists the kinds of value a parameter can hold, each with a Description attribute that gives it a
 * Russian label; each member has an explicit integer code.
 */
using System.ComponentModel;

namespace BDConfigTepl
{
    public enum TypeValueBD
    {
        [Description("Целое число")]
        integer = 0,
        [Description("Вещественное число")]
        Real = 1,
        [Description("Строка")]
        str = 2,
        [Description("ДатаВремя")]
        DateTimeT = 3,

        [Description("Гео координаты")]
        GeoCoords = 4,

        /// <summary>
        /// Members 5 to 8 share the ISUR prefix in both their names and their descriptions.
        /// </summary>
        [Description("ИСУР url")]
        ISUR_url = 5,
        [Description("ИСУР пользователь")]
        ISUR_user = 6,
        [Description("ИСУР пароль")]
        ISUR_pasw = 7,
        [Description("ИСУР отчёт")]
        ISUR_patern = 8,
        [Description("Файл")]
        FileBinary = 9,
    }
}
