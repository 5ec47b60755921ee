/*
 * Converter for device contingency patterns. GetProperties passes the base rows through unchanged.
 * GetCollection returns a separate list built from the pattern's tagged properties, with the
 * DeviceContingencyPattern row removed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;

namespace ConvertorsEdit
{
    //конвертор редактора перечней устройств
    public class DevicePatternContingencyConverter : NodeConverterBase
    {
        public DevicePatternContingencyConverter() : base()
        {
        }

        public override System.ComponentModel.PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection col = base.GetProperties(context, value, attributes);
            return col;
        }

        /// <summary>
        /// This method is virtual, so a derived converter can change which tagged rows the pattern
        /// contributes.
        /// </summary>
        public virtual PropertyDescriptorCollection GetCollection(BDConfigTepl.Dictionary.DevicePatternContingency con)
        {
            PropertyDescriptorCollection col = GetPropertyDescriptTaget(con);
            ProvaiderDescript pat = Findproperty(col, BDConfigTepl.PropertyNames.NameProperty.DeviceContingencyPattern) as ProvaiderDescript;
            col.Remove(pat);
            return col;
        }
    }
}
