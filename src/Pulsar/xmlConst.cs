/*
 * Holds the element and attribute names of the USPD polling-structure XML as constants. Because
 * const values are compiled into the code that uses them, a changed value reaches other assemblies
 * only after they are rebuilt.
 */
namespace Pulsar.USPD.Xml
{
    /// <summary>
    /// Имена тегов (t_) и атрибутов (at_) XML-структуры опроса УСПД.
    /// </summary>
    public static class xmlConst
    {
        public const string t_root = "root";
        public const string t_Place = "Place";
        public const string t_ConnectionPool = "ConnectionPool";
        public const string t_Connection = "Connection";
        public const string t_Config = "Config";
        public const string t_Properys = "Properties";
        public const string t_Property = "Property";
        public const string t_Resources = "Resources";
        public const string t_Resource = "Resource";
        public const string t_NumberD = "NumberD";

        /// <summary>
        /// XML names are case-sensitive, so each value must match the stored XML letter for letter.
        /// For example, "id" and "Id" would be different attributes.
        /// </summary>
        public const string at_Port = "Port";
        public const string at_Type = "Type";
        public const string at_id = "id";
        public const string at_Speed = "Speed";
        public const string at_StopBit = "StopBit";
        public const string at_Parity = "Parity";
        public const string at_TimeOutAfter = "TimeOutAfter";
        public const string at_TimeOutAnswer = "TimeOutAnswer";
        public const string at_MaxRepeat = "MaxRepeat";
        public const string at_DataBit = "DataBit";
        public const string at_Name = "Name";
        public const string at_Value = "Value";
        public const string at_ident = "ident";
        public const string at_ResIndefer = "ResIndefer";
        public const string at_idConnect = "idConnect";
        public const string at_idDeviceType = "idDeviceType";
        public const string at_ParamCode = "ParamCode";
        public const string at_TypeTask = "TypeTask";
    }
}
