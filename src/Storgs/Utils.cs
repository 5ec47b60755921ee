using System;
using System.Globalization;
using System.Linq;

namespace Storgs
{
    /// <summary>
    /// Packs arrays into PostgreSQL array literals (e.g. {1,2,3}) for the text parameters of the
    /// database functions, and reads back the id lists they return.
    /// </summary>
    public static class Utils
    {
        public static string ArrayToString(int[] values) => Join(values, v => v.ToString(CultureInfo.InvariantCulture));

        public static string ArrayToString(uint[] values) => Join(values, v => v.ToString(CultureInfo.InvariantCulture));

        public static string ArrayToString(byte[] values) => Join(values, v => v.ToString(CultureInfo.InvariantCulture));

        public static string ArrayToString(double[] values) => Join(values, v => v.ToString("R", CultureInfo.InvariantCulture));

        /// <summary>Every item is quoted and escaped, so commas, quotes, braces, spaces and empty
        /// strings survive; a null item becomes NULL.</summary>
        public static string ArrayToString(string[] values) => Join(values, Quote);

        /// <summary>Dates as ISO timestamps, e.g. {"2024-01-31 13:05:00.000000"}.</summary>
        public static string ArrayToStringSQLDate(DateTime[] values) => Join(values, v => Quote(v.ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture)));

        /// <summary>Reads a list of ids such as {4,5,6}; null stays null.</summary>
        public static int[] StringToArray(string text)
        {
            if (text == null)
                return null;
            return text.Trim('{', '}', ' ').Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => int.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        }

        private static string Join<T>(T[] values, Func<T, string> item) => "{" + string.Join(",", values.Select(item)) + "}";

        private static string Quote(string s) => s == null ? "NULL" : "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
    }
}
