/*
 * Property converter for device parameters whose GetProperties returns the base rows unchanged.
 * The nested FakeProperty copies a real property's display name, component type and attributes,
 * minus its TypeConverterAttribute, and always reports as its value the fixed address string it
 * was given.
 */
using System;
using System.ComponentModel;

namespace ConvertorsEdit
{
    public class DeviceParametrConverter : NodeConverterBase
    {
        public DeviceParametrConverter() : base()
        {
        }
        
        protected class FakeProperty : SimplePropertyDescriptor
        {
            string addressValue;
            public FakeProperty(PropertyDescriptor realProperty, string FakeAddress) : base(realProperty.ComponentType, realProperty.DisplayName, typeof(object))
            {
                // The copy is one slot shorter than the source, which fits only when the source
                // carries exactly one TypeConverterAttribute. Dropping it leaves this row without
                // the source's converter.
                Attribute[] attr = new Attribute[realProperty.Attributes.Count - 1];
                int m=0;
              
                for (int j = 0; j < realProperty.Attributes.Count; j++)
                {

                    if (!(realProperty.Attributes[j] is TypeConverterAttribute))
                        attr[m++] = realProperty.Attributes[j];
                }
                this.AttributeArray = attr;
                addressValue = FakeAddress;
            }
            public override object GetValue(object component)
            {
                return addressValue;
            }
            /// <summary>
            /// Writes are ignored, so the grid cannot change the shown address.
            /// </summary>
            public override void SetValue(object component, object value)
            {

            }
        }
         
        public override System.ComponentModel.PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            var col = base.GetProperties(context, value, attributes);
            return col;

        }
    }
}
