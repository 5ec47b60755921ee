using System;
using System.Drawing;
using System.Globalization;

namespace BDConfigTepl
{
    /// <summary>
    /// Координаты по глобусу.
    /// </summary>
    public class GeoCoords
    {
        /// <summary>
        /// Широта.
        /// </summary>
        public float Lat;

        /// <summary>
        /// Долгота.
        /// </summary>
        public float Lon;

        /// <summary>
        /// Конструктор из строкового (S) или не значения.
        /// </summary>
        /// <param name="value">строка из двух цифр разделенных запятой.</param>
        public GeoCoords(object value = null)
        {
            // NaN in either field marks the coordinates as unset, which makes Correct false.
            Lat = float.NaN;
            Lon = float.NaN;

            // Any value that is not a string, null included, leaves both fields unset.
            string s = value as string;
            if (s == null)
            {
                return;
            }

            // The comma separates the two numbers, so each number must use a '.' decimal point.
            // "55.75, 37.62" gives Lat 55.75 and Lon 37.62. "55,75, 37,62" splits into four parts
            // and stays unset. Empty parts are dropped.
            var strCoords = s.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            if (strCoords.Length != 2)
            {
                return;
            }

            var coords = new float[2];
            for (var i = 0; i < 2; i++)
            {
                if (!float.TryParse(strCoords[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out coords[i]) || float.IsNaN(coords[i]))
                {
                    return;
                }
            }

            // Both fields are assigned only after both parts parse, so a failure in either part
            // leaves both NaN.
            Lat = coords[0];
            Lon = coords[1];
        }

        /// <summary>
        /// Правильность координат.
        /// </summary>
        /// <returns>true - если координаты заданы правильно.</returns>
        public bool Correct { get { return !(float.IsNaN(Lat) || float.IsNaN(Lon)); } }

        /// <summary>
        /// В точку.
        /// </summary>
        /// <returns>Точка по координатам (X - долгота, Y - широта, как у карты).</returns>
        public PointF ToPoint()
        {
            return new PointF(Lon, Lat);
        }

        /// <summary>
        /// В строку.
        /// </summary>
        /// <returns>Преобразованная строка координат.</returns>
        public override string ToString()
        {
            // Unset coordinates give an empty string. Otherwise the output uses invariant culture
            // in the form the constructor parses back.
            if (!Correct)
            {
                return string.Empty;
            }

            return string.Format("{0}, {1}",
                                 Lat.ToString(CultureInfo.InvariantCulture),
                                 Lon.ToString(CultureInfo.InvariantCulture));
        }
    }
}
