/*
 * Holds integer constants for device types and their parameters. The first group is single-bit
 * flags for a parameter's support mask or a device type's additional-info mask. The other two
 * groups are property identifiers copied from NameProperty members. Because the copies are plain
 * ints, editor code can compare or switch on them without casts. Nothing here holds state or runs
 * at run time.
 */
using BDConfigTepl.PropertyNames;

namespace DeviceWork.DeviceStructure
{
    /// <summary>
    /// Биты маски поддерживаемых данных параметра прибора (SupportDataInfo) и дополнительной
    /// информации типа прибора (AdditionInfo). Биты 16-20 маски параметра занимает код типа данных.
    /// </summary>
    public static class MaskSupportData
    {
        /// <summary>
        /// Each flag is a distinct power of two, so flags combine with | and are tested with (mask
        /// &amp; flag) != 0. For example, CurrentValue | DayArhiv = 0x9.
        /// </summary>
        public const int CurrentValue = 0x1;
        public const int HourArhiv = 0x2;
        public const int HalfHourhArhiv = 0x4;
        public const int DayArhiv = 0x8;
        public const int MounthArhiv = 0x10;
        public const int VariableArhiv = 0x20;
        public const int JournalArhiv = 0x40;
        /// <summary>
        /// Bits 7 to 9 are parameter attributes, kept apart from the data-kind bits 0 to 6 above.
        /// </summary>
        public const int ReadOnlyParametr = 0x80;
        public const int ConfigParametr = 0x100;
        public const int VisiblityParametr = 0x200;
        /// <summary>
        /// Bits 10 to 12 do not overlap any parameter flag, so one table serves both the parameter
        /// mask and the device type mask.
        /// </summary>
        public const int IoTTransiver = 0x400;
        public const int BacNetDevice = 0x800;
        public const int TeleoffisDevice = 0x1000;
        /// <summary>
        /// Shifted left by this amount, a type code sits above every flag: 3 &lt;&lt; 16 = 0x30000,
        /// while the highest flag, 0x1000, is bit 12.
        /// </summary>
        public const int ShiftCodeType = 16;
    }

    /// <summary>
    /// Идентификаторы свойств типа прибора и его параметров в редакторе.
    /// </summary>
    public static class AtributesDevice
    {
        /// <summary>
        /// Casting an enum member to int is still a compile-time constant, so these values can
        /// serve as case labels next to other int identifiers.
        /// </summary>
        public const int DeviceComment = (int)NameProperty.TypeDeviceComment;
        public const int DeviceDisplayName = (int)NameProperty.TypeDeviceDisplayName;
        public const int DeviceParamCurrentRead = (int)NameProperty.DeviceParamCurrentRead;
        public const int DeviceParamHourRead = (int)NameProperty.DeviceParamHourRead;
        public const int DeviceParamHalfHourRead = (int)NameProperty.DeviceParamHalfHourRead;
        public const int DeviceParamDayRead = (int)NameProperty.DeviceParamDayRead;
        public const int DeviceParamMonthRead = (int)NameProperty.DeviceParamMonthRead;
        public const int DeviceParamVariantRead = (int)NameProperty.DeviceParamVariantRead;
        public const int VariableJournals = (int)NameProperty.VariableJournals;
        public const int DeviceParamROnly = (int)NameProperty.DeviceParamROnly;
        public const int DeviceParamConfigBit = (int)NameProperty.DeviceParamConfigBit;
        public const int DeviceParamCodeType = (int)NameProperty.DeviceParamCodeType;
        public const int DeviceParamVisible = (int)NameProperty.DeviceParamVisible;
        public const int ReederId = (int)NameProperty.ReederId;
        public const int ParamComment = (int)NameProperty.ParamComment;
        public const int DeviceParamDisplayName = (int)NameProperty.DeviceParamDisplayName;
    }

    /// <summary>
    /// Идентификаторы свойств дополнительного свойства типа объекта в редакторе.
    /// </summary>
    public static class AtributesAdditionalParametrTypePlace
    {
        /// <summary>
        /// DeaultValue and ValueType map to the general NameProperty.Value and
        /// NameProperty.ValueType members, not to members specific to this property.
        /// </summary>
        public const int DisplayName = (int)NameProperty.NameAdditionPropTypePlace;
        public const int Comment = (int)NameProperty.CommentAdditionPropTypePlace;
        public const int DeaultValue = (int)NameProperty.Value;
        public const int ValueType = (int)NameProperty.ValueType;
        public const int CanWrite = (int)NameProperty.CanWriteProperty;
    }
}
