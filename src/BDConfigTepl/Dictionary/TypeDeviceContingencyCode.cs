/*
 * Represents one contingency (event) code of a device type as a node inside the type's
 * contingency-code parameter group. The main constructor resolves the matching pattern by id from
 * the dictionary reached through the group, device type and types collection, so the group must
 * already be attached under a device type. The display name combines the code with the pattern's
 * name, or with a fixed label when no pattern matched.
 */
namespace BDConfigTepl.Dictionary
{
    using ConvertorsEdit;
    using System;
    using System.ComponentModel;
    using System.Linq;

    [Serializable]
    [TypeConverter(typeof(TypeDeviceContingencyCodeConverter))]
    public class TypeDeviceContingencyCode : NodeConfig
    {
        private DevicePatternContingency patternContingency;
        /// <summary>
        /// Starts at -1, so the constructor's assignment of any other code counts as a change: it
        /// raises the change notification and sets isChanged during construction.
        /// </summary>
        private int deviceContingencyCode = -1;

        public TypeDeviceContingencyCode(int deviceTypeId, int contingencyCode, int devicePatternContingencyId, TypeDeviceParameterGroup group)
           : base(TypeNodeConfig.DeviceContingencyCode)
        {
            DeviceContingencyCode = contingencyCode;
            DeviceTypeId = deviceTypeId;
            // Requires the group to sit under a device type that sits in a types collection with a
            // parent dictionary; a detached group fails here.
            var patterns = group.ParentDeviceType.ParentTypesDevice.ParentDictonary.DevicePatternsContingency.Patterns;
            // If no pattern has this id, FirstOrDefault leaves the pattern null and DisplayName
            // falls back to the arbitrary label.
            patternContingency = patterns.FirstOrDefault(pc => pc.id == devicePatternContingencyId);
            // Codes built through this constructor get Int32.MaxValue as their id.
            id = Int32.MaxValue;
        }

        public TypeDeviceContingencyCode(int deviceTypeId, int contingencyCode, TypeDeviceParameterGroup group)
            : this(deviceTypeId, contingencyCode, 0, group)
        {
            // Uses pattern id 0 for the lookup, then replaces the id with -1.
            id = -1;
        }

        public TypeDeviceContingencyCode()
        {
        }

        public int DeviceTypeId { get; set; }

        [ReadOnly(true)]
        [AtrebuteTaget((int)AtributesDeviceContingencyCode.DeviceContingencyCodeValue)]
        public int DeviceContingencyCode
        {
            get
            {
                return deviceContingencyCode;
            }

            set
            {
                if (value != deviceContingencyCode)
                {
                    deviceContingencyCode = value;
                    var pc = new PropertyChangeArg((int)AtributesDeviceContingencyCode.DeviceContingencyCodeValue, value, true, false, false);
                    OnChangProperty(pc);
                    isChanged = true;
                }
            }
        }

        [ReadOnly(true)]
        [AtrebuteTaget((int)AtributesDeviceContingencyCode.DeviceContingencyCodeDisplayName)]
        public override string DisplayName
        {
            get
            {
                if (patternContingency != null)
                {
                    // For example, code 12 with a pattern named "Alarm" is shown as "12 (Alarm)".
                    return $"{DeviceContingencyCode} ({patternContingency.DisplayName})";
                }

                return $"{DeviceContingencyCode} (Произвольный)";
            }
        }

        [ReadOnly(true)]
        [AtrebuteTaget((int)AtributesDeviceContingencyCode.DeviceContingencyCodePartton)]
        public DevicePatternContingency PatternContingency
        {
            get
            {
                return patternContingency;
            }

            set
            {
                // No equality check: every assignment, even of the same pattern, marks the node
                // changed and raises the notification.
                patternContingency = value;
                var pc = new PropertyChangeArg((int)AtributesDeviceContingencyCode.DeviceContingencyCodePartton, value, true);
                isChanged = true;
                OnChangProperty(pc);
            }
        }

        public TypeDeviceParameterGroup ParentGroup
        {
            get
            {
                return (TypeDeviceParameterGroup)ParentNode;
            }
        }
    }
}
