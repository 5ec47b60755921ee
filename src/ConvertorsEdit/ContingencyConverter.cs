/*
 * Builds the rows for a contingency node from its tagged properties through
 * GetPropertyDescriptTaget, then removes the PatternContingencyName row before returning the list.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace ConvertorsEdit
{
    public class ContingencyConverter:NodeConverterBase
    {
        public ContingencyConverter() : base()
        {
        }

        public virtual PropertyDescriptorCollection GetCollection(BDConfigTepl.ContingencyNode con)
        {
            PropertyDescriptorCollection col = GetPropertyDescriptTaget(con);
            ProvaiderDescript pat = Findproperty(col, BDConfigTepl.PropertyNames.NameProperty.PatternContingencyName) as ProvaiderDescript;
            col.Remove(pat);
            return col;
        }
    }
}
