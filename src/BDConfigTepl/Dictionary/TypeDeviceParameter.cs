/*
 * Represents one parameter of a device type, placed either directly under a TypeDevice or inside
 * parameter groups below it. Its read-support flags, read-only, configuration and visibility
 * flags, and a 5-bit TypeCode field share the single SupportDataInfo integer. SortOrder drives
 * CompareTo, so sorting puts parameters before groups and orders parameters by that number.
 * TypeDevice.NumbeSorting writes SortOrder across the tree. ParentDevice climbs up through any
 * groups to find the owning device type.
 */
namespace BDConfigTepl.Dictionary
{
    using ConvertorsEdit;
    using DeviceWork.DeviceStructure;
    using System;
    using System.ComponentModel;

    [Serializable]
    [TypeConverter(typeof(NodeConverterBase))]
    public class TypeDeviceParameter : NodeConfig
    {
        private string readerId;

        private string comment;

        private int fsort;

        /// <summary>
        /// Id, name and reader id keep their defaults; only comment and sort order are initialised.
        /// </summary>
        public TypeDeviceParameter()
            : base(TypeNodeConfig.ParametrDeviceType)
        {
            comment = string.Empty;
            fsort = 0;
        }

        /// <summary>
        /// Fields are assigned directly rather than through the properties, so building a parameter
        /// raises no change notification and does not set IsChanged.
        /// </summary>
        public TypeDeviceParameter(int id, string name, string comment, string readerId, int _sort)
            : base(TypeNodeConfig.ParametrDeviceType)
        {
            this.id = id;
            this.displayname = name;
            this.comment = comment;
            this.readerId = readerId;
            fsort = _sort;
        }

        /// <summary>
        /// A parameter always comes before a group (-1). Two parameters compare by SortOrder, so
        /// orders 3 and 7 give -1 and 7 and 3 give 1. Any other node type also gives -1.
        /// </summary>
        public override int CompareTo(NodeConfig target)
        {
            switch (target.NodeType)
            {
                case TypeNodeConfig.GroupParamDeviceType:
                    return -1;
                case TypeNodeConfig.ParametrDeviceType:
                    // Assumes a node of type ParametrDeviceType is a TypeDeviceParameter; the
                    // as-cast would otherwise give null.
                    return this.SortOrder.CompareTo((target as TypeDeviceParameter).SortOrder);
            }

            return -1;
        }

        /// <summary>
        /// Bit set behind all the flag properties below and the TypeCode packed at
        /// MaskSupportData.ShiftCodeType.
        /// </summary>
        public int SupportDataInfo { get; set; }

        /// <summary>
        /// Climbs from the parent through any number of group nodes and returns the first device
        /// type found. Reaching a node of another type gives null, and so does running out of
        /// parents, because node as TypeDevice on null is null.
        /// </summary>
        public TypeDevice ParentDevice
        {
            get
            {
                NodeConfig node = ParentNode;

                while (node != null)
                {
                    switch (node.NodeType)
                    {
                        case TypeDeviceParameter.TypeNodeConfig.DeviceType:
                            return node as TypeDevice;
                        case TypeDeviceParameter.TypeNodeConfig.GroupParamDeviceType:
                            node = node.ParentNode;

                            continue;
                        default:
                            return null;
                    }
                }

                return node as TypeDevice;
            }
        }

        /// <summary>
        /// Returns 0 when no owning device is found, so 0 stands for no device here.
        /// </summary>
        public int ParentDeviceID
        {
            get
            {
                TypeDevice ownertVal = ParentDevice;

                if (ownertVal != null)
                {
                    return ownertVal.id;
                }

                return 0;
            }
        }

        /// <summary>
        /// Null when the parent is the device itself rather than a group.
        /// </summary>
        public TypeDeviceParameterGroup ParentGroup
        {
            get
            {
                return ParentNode as TypeDeviceParameterGroup;
            }
        }

        /// <summary>
        /// Returns 0 when the parameter sits directly under the device.
        /// </summary>
        public int ParentGroupID
        {
            get
            {
                TypeDeviceParameterGroup ownertVal = ParentGroup;

                if (ownertVal != null)
                {
                    return ownertVal.id;
                }

                return 0;
            }
        }
        #region Касметика

        [AtrebuteTaget(AtributesDevice.DeviceParamCurrentRead)]
        [ReadOnly(true)]
        [TypeConverter(typeof(TeplBooleanConverter))]
        [System.ComponentModel.Category("Поддержка")]
        public bool CurrentDataRead
        {
            get
            {
                // Each flag reads one bit: with SupportDataInfo 6 and a mask of 2, 6 & 2 = 2 > 0,
                // so the flag is true.
                return (SupportDataInfo & MaskSupportData.CurrentValue) > 0;
            }

            set
            {
                if (value)
                {
                    SupportDataInfo |= MaskSupportData.CurrentValue;
                }
                else
                {
                    // Clears only this flag's bit; other flags and the packed type code are kept.
                    SupportDataInfo &= ~MaskSupportData.CurrentValue;
                }

                // Every flag setter sets IsChanged on each assignment, even when the bit already
                // had the requested value.
                IsChanged = true;
            }
        }

        [System.ComponentModel.Category("Поддержка")]
        [ReadOnly(true)]
        [AtrebuteTaget(AtributesDevice.DeviceParamHourRead)]
        [TypeConverter(typeof(TeplBooleanConverter))]
        public bool HourDataRead
        {
            get
            {
                return (SupportDataInfo & MaskSupportData.HourArhiv) > 0;
            }

            set
            {
                if (value)
                {
                    SupportDataInfo |= MaskSupportData.HourArhiv;
                }
                else
                {
                    SupportDataInfo &= ~MaskSupportData.HourArhiv;
                }

                IsChanged = true;
            }
        }

        [AtrebuteTaget(AtributesDevice.DeviceParamHalfHourRead)]
        [ReadOnly(true)]
        [TypeConverter(typeof(TeplBooleanConverter))]
        [System.ComponentModel.Category("Поддержка")]
        public bool HalfHourDataRead
        {
            get
            {
                return (SupportDataInfo & MaskSupportData.HalfHourhArhiv) > 0;
            }

            set
            {
                if (value)
                {
                    SupportDataInfo |= MaskSupportData.HalfHourhArhiv;
                }
                else
                {
                    SupportDataInfo &= ~MaskSupportData.HalfHourhArhiv;
                }

                IsChanged = true;
            }
        }

        [AtrebuteTaget(AtributesDevice.DeviceParamDayRead)]
        [ReadOnly(true)]
        [TypeConverter(typeof(TeplBooleanConverter))]
        [System.ComponentModel.Category("Поддержка")]
        public bool DayDataRead
        {
            get
            {
                return (SupportDataInfo & MaskSupportData.DayArhiv) > 0;
            }

            set
            {
                if (value)
                {
                    SupportDataInfo |= MaskSupportData.DayArhiv;
                }
                else
                {
                    SupportDataInfo &= ~MaskSupportData.DayArhiv;
                }

                IsChanged = true;
            }
        }

        [AtrebuteTaget(AtributesDevice.DeviceParamMonthRead)]
        [ReadOnly(true)]
        [TypeConverter(typeof(TeplBooleanConverter))]
        [System.ComponentModel.Category("Поддержка")]
        public bool MonthDataRead
        {
            get
            {
                return (SupportDataInfo & MaskSupportData.MounthArhiv) > 0;
            }

            set
            {
                if (value)
                {
                    SupportDataInfo |= MaskSupportData.MounthArhiv;
                }
                else
                {
                    SupportDataInfo &= ~MaskSupportData.MounthArhiv;
                }

                IsChanged = true;
            }
        }

        [AtrebuteTaget(AtributesDevice.DeviceParamVariantRead)]
        [ReadOnly(true)]
        [TypeConverter(typeof(TeplBooleanConverter))]
        [System.ComponentModel.Category("Поддержка")]
        public bool VariantDataRead
        {
            get
            {
                return (SupportDataInfo & MaskSupportData.VariableArhiv) > 0;
            }

            set
            {
                if (value)
                {
                    SupportDataInfo |= MaskSupportData.VariableArhiv;
                }
                else
                {
                    SupportDataInfo &= ~MaskSupportData.VariableArhiv;
                }

                IsChanged = true;
            }
        }

        [AtrebuteTaget(AtributesDevice.VariableJournals)]
        [ReadOnly(true)]
        [TypeConverter(typeof(TeplBooleanConverter))]
        [System.ComponentModel.Category("Поддержка")]
        public bool JournalDataRead
        {
            get
            {
                return (SupportDataInfo & MaskSupportData.JournalArhiv) > 0;
            }

            set
            {
                if (value)
                {
                    SupportDataInfo |= MaskSupportData.JournalArhiv;
                }
                else
                {
                    SupportDataInfo &= ~MaskSupportData.JournalArhiv;
                }

                IsChanged = true;
            }
        }

        [AtrebuteTaget(AtributesDevice.DeviceParamROnly)]
        [ReadOnly(true)]
        [TypeConverter(typeof(TeplBooleanConverter))]
        public bool ReadOnlyParametr
        {
            get
            {
                return (SupportDataInfo & MaskSupportData.ReadOnlyParametr) > 0;
            }

            set
            {
                if (value)
                {
                    SupportDataInfo |= MaskSupportData.ReadOnlyParametr;
                }
                else
                {
                    SupportDataInfo &= ~MaskSupportData.ReadOnlyParametr;
                }

                IsChanged = true;
            }
        }

        [AtrebuteTaget(AtributesDevice.DeviceParamConfigBit)]
        [ReadOnly(true)]
        [TypeConverter(typeof(TeplBooleanConverter))]
        public bool IsConfigureParametr
        {
            get
            {
                return (SupportDataInfo & MaskSupportData.ConfigParametr) > 0;
            }

            set
            {
                if (value)
                {
                    SupportDataInfo |= MaskSupportData.ConfigParametr;
                }
                else
                {
                    SupportDataInfo &= ~MaskSupportData.ConfigParametr;
                }

                IsChanged = true;
            }
        }

        [AtrebuteTaget(AtributesDevice.DeviceParamCodeType)]
        [ReadOnly(true)]
        public TypeCode CodeTypeDeviceParametr
        {
            get
            {
                // The type code takes 5 bits (0 to 31) starting at ShiftCodeType, which is enough
                // for every TypeCode member. For example, with a shift of 16 and TypeCode.Int32
                // (9) stored, (SupportDataInfo >> 16) & 0x1F gives 9.
                return (TypeCode)((SupportDataInfo >> MaskSupportData.ShiftCodeType) & 0x1F);
            }

            set
            {
                // Clears the whole 5-bit field first, so the old code cannot mix its bits with the
                // new one under OR.
                SupportDataInfo &= ~(0x1F << MaskSupportData.ShiftCodeType);
                // The value is shifted without masking, so a number above 31 would set bits above
                // the field.
                SupportDataInfo |= (int)value << MaskSupportData.ShiftCodeType;
                IsChanged = true;
            }
        }

        [TypeConverter(typeof(TeplBooleanConverter))]
        [AtrebuteTaget(AtributesDevice.DeviceParamVisible)]
        public bool IsVisibleParametr
        {
            get
            {
                return (SupportDataInfo & MaskSupportData.VisiblityParametr) > 0;
            }

            set
            {
                if (value)
                {
                    SupportDataInfo |= MaskSupportData.VisiblityParametr;
                }
                else
                {
                    SupportDataInfo &= ~MaskSupportData.VisiblityParametr;
                }

                IsChanged = true;
            }
        }

        #endregion

        [AtrebuteTaget(AtributesDevice.ReederId)]
        [ReadOnly(true)]
        public string ReaderId
        {
            get
            {
                return readerId;
            }

            set
            {
                if (readerId == value)
                {
                    return;
                }

                readerId = value;
                IsChanged = true;
            }
        }

        public int SortOrder
        {
            get
            {
                return fsort;
            }

            set
            {
                // Assigning an equal order returns early, so renumbering marks only the parameters
                // whose order actually moved.
                if (fsort == value)
                {
                    return;
                }

                fsort = value;
                IsChanged = true;
            }
        }

        [ReadOnly(true)]
        [AtrebuteTaget(AtributesDevice.ParamComment)]
        public string Comment
        {
            get
            {
                return comment;
            }

            set
            {
                if (comment == value)
                {
                    return;
                }

                comment = value;
                IsChanged = true;
            }
        }

        [ReadOnly(true)]
        [AtrebuteTaget(AtributesDevice.DeviceParamDisplayName)]
        public override string DisplayName
        {
            get
            {
                return base.DisplayName;
            }

            set
            {
                if (base.DisplayName == value)
                {
                    return;
                }

                base.DisplayName = value;
                IsChanged = true;
                // Notifies only after the name is stored and IsChanged is set, unlike Comment and
                // ReaderId, which raise no notification.
                OnChangProperty(new PropertyChangeArg((int)AtributesDevice.DeviceParamDisplayName, value, true));
            }
        }
    }
}
