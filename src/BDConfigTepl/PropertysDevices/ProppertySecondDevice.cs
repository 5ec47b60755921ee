
/*
 * Works like the first-sensor node, but is tagged PropertySecodDivace and owned by a DeviceNode.
 * Its id and IsChanged pass through to the wrapped PropertyDevBase, which the constructor sets
 * once.
 */
namespace BDConfigTepl.PropertysDevices
{
    public class ProppertySecondDevice : NodeConfig
    {
        private PropertyDevBase propDevice;
        private DeviceNode    OwnerDevice;
        public ProppertySecondDevice(PropertyDevBase prdev, DeviceNode own):
            base(TypeNodeConfig.PropertySecodDivace)
        {
            Property = prdev;
            Owner = own;
        } 
        /// <summary>
        /// Goes through the Property accessor rather than the field, so both paths reach the same
        /// wrapped object.
        /// </summary>
        public override int id
        {
            get
            {
                return Property.ID;
            }
            set
            {
                Property.ID = value;
            }
        }

        public override bool IsChanged
        {
            get
            {
                return Property.IsChange;
            }
            set
            {
                Property.IsChange = value;
            }
        }

        /// <summary>
        /// Private setters fix the property and owner after construction, so the node cannot be
        /// moved to another device.
        /// </summary>
        public PropertyDevBase Property { get => propDevice; private set => propDevice = value; }
        public DeviceNode Owner { get => OwnerDevice; private set => OwnerDevice = value; }
    }
}
