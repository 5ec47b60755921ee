/*
 * Exposes three NameProperty members as int constants, so editor code can compare contingency-code
 * property ids without casting. Because they are const, they can also appear as attribute
 * arguments and switch labels.
 */
using BDConfigTepl.PropertyNames;

namespace BDConfigTepl.Dictionary
{
    /// <summary>
    /// Идентификаторы свойств кода нештатной ситуации прибора в редакторе.
    /// </summary>
    public static class AtributesDeviceContingencyCode
    {
        public const int DeviceContingencyCodeValue = (int)NameProperty.DeviceContingencyCodeValue;
        public const int DeviceContingencyCodeDisplayName = (int)NameProperty.NameTypeDeviceContingencyCode;
        public const int DeviceContingencyCodePartton = (int)NameProperty.DeviceContingencyPattern;
    }
}
