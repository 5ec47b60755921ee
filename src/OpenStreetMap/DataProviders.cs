using System;

namespace OpenStreetMap
{
    /// <summary>
    ///     Tile servers; the viewer requests "{server}/{zoom}/{x}/{y}.png"
    /// </summary>
    public static class DataProviders
    {
        /// <summary>
        ///     Base address of the OpenStreetMap tile server: the environment variable
        ///     OSM_TILE_SERVER, or http://127.0.0.1:8090 when it is not set
        /// </summary>
        public static string OpenStreetMap =>
            Environment.GetEnvironmentVariable("OSM_TILE_SERVER") is string server && server.Length > 0
                ? server
                : "http://127.0.0.1:8090";
    }
}
