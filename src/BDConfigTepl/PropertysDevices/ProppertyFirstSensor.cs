
/*
 * Wraps a device property object as a config node of kind PropertyFistSensor and keeps a link to
 * its owning FirstSensor. The node stores no id or change flag of its own: both are read from and
 * written to the wrapped property, so the node and the property always agree.
 */
using System.Xml.Serialization;

namespace BDConfigTepl.PropertysDevices
{
    public class ProppertyFirstSensor : NodeConfig
    {
        private PropertyDevBase prSensor;
        private FirstSensor OwnerSensor;
        public ProppertyFirstSensor(PropertyDevBase prsens, FirstSensor own) : 
            base(TypeNodeConfig.PropertyFistSensor)
        {
            prSensor = prsens;
            OwnerSensor = own;
        }
        /// <summary>
        /// Reads and writes go straight to prSensor.ID, so setting the node's id also changes the
        /// wrapped property object.
        /// </summary>
        public override int id
        {
            get
            {
                return prSensor.ID;    
            }
            set
            {
                prSensor.ID = value;
            }
        }

        /// <summary>
        /// A null prsens passed to the constructor makes this throw a NullReferenceException.
        /// </summary>
        public override bool IsChanged
        {
            get
            {
                return prSensor.IsChange;
            }
            set
            {
                prSensor.IsChange = value;
            }
        }
        public PropertyDevBase Propert
        {
            get { return prSensor; }
        }
        public FirstSensor Owner
        {
            get { return OwnerSensor; }
        }

    }
}
