/*
 * Supplies property-grid rows for a connection type. GetProperties starts from the base rows and,
 * for the TCP_PulsarModem4k type only, removes the ConnectSpeed row. GetPropertyDescriptTaget
 * builds a row list from just those properties of an object that carry AtrebuteTaget, each turned
 * into a row by SetNameCommentPropDescr.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ConvertorsEdit
{
    public class ConnectTypeConverter : NodeConverterBase
    {
        public ConnectTypeConverter() : base()
        {
        }



        public override System.ComponentModel.PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection cols = base.GetProperties(context, value, attributes);
            BDConfigTepl.ConnectType type = value as BDConfigTepl.ConnectType;
            if (type.TypeConnect == BDConfigTepl.ConnectType.enTypeConnect.TCP_PulsarModem4k)
                cols.Remove(Findproperty(cols,BDConfigTepl.PropertyNames.NameProperty.ConnectSpeed));
            return cols;
        }
        protected   override System.ComponentModel.PropertyDescriptorCollection GetPropertyDescriptTaget(object val)
        {
            PropertyDescriptorCollection col = new PropertyDescriptorCollection(new ProvaiderDescript[] { });
            // Any exception while reading or wrapping the properties empties the list, so callers
            // get either every tagged row or none.
            try
            {
                PropertyDescriptorCollection t = TypeDescriptor.GetProperties(val);

                foreach (PropertyDescriptor item in t)
                {
                    var at = item.Attributes[typeof(AtrebuteTaget)] as AtrebuteTaget;
                    if (at != null)
                    {
                        PropertyDescriptor prob = SetNameCommentPropDescr(item, at, val);
                        // A null from SetNameCommentPropDescr means that property gets no row.
                        if (prob != null)
                        {
                            col.Add(prob);
                        }
                    }
                }
            }
            catch { col.Clear(); }
            return col;
        }
    }
}
