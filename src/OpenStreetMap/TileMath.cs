using System;
using System.Drawing;

namespace OpenStreetMap
{
    /// <summary>
    ///     Web-Mercator (slippy map) conversions between geo-coordinates and tile coordinates.
    ///     Geo-coordinates are (X = longitude, Y = latitude) in degrees; tile coordinates are
    ///     fractional tile numbers (X from the left, Y from the top) at the given zoom.
    /// </summary>
    public static class TileMath
    {
        /// <summary>
        ///     Tile coordinate of a geo-coordinate, e.g. (0, 0) at zoom 1 gives (1, 1)
        /// </summary>
        public static PointF LatLngToTile(int zoom, PointF coord)
        {
            double n = Math.Pow(2, zoom);
            double lat = coord.Y * Math.PI / 180;
            double x = (coord.X + 180) / 360 * n;
            double y = (1 - Math.Log(Math.Tan(lat) + 1 / Math.Cos(lat)) / Math.PI) / 2 * n;
            return new PointF((float)x, (float)y);
        }

        /// <summary>
        ///     Geo-coordinate of a tile coordinate (inverse of <see cref="LatLngToTile"/>)
        /// </summary>
        public static PointF TileToLatLng(int zoom, PointF tile)
        {
            double n = Math.Pow(2, zoom);
            double lon = tile.X / n * 360 - 180;
            double lat = Math.Atan(Math.Sinh(Math.PI * (1 - 2 * tile.Y / n))) * 180 / Math.PI;
            return new PointF((float)lon, (float)lat);
        }
    }
}
