namespace BDConfigTepl
{
    public static class Constants
    {
        /// <summary>
        /// Разделитель сообщений в строке, передаваемой в кэш IoT.
        /// </summary>
        public const string cSPLitTegCache = ";";
    }
}
