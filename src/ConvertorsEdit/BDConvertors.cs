using System;
using System.ComponentModel;
using BDConfigTepl;

namespace ConvertorsEdit
{
    /// <summary>
    /// Конвертер узла базы данных: помеченные свойства узла и настройки подключения к базе.
    /// </summary>
    public class BDNodeConvertor : NodeConverterBase
    {
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection col = base.GetProperties(context, value, attributes);
            if (value is BDNode bd)
            {
                foreach (PropertyDescriptor pd in GetPropertyDescriptTaget(bd.BdIndo.ConnectBase))
                    col.Add(pd);
            }
            return col;
        }
    }

    /// <summary>
    /// Конвертер узла списка баз данных.
    /// </summary>
    public class BDsConvertor : NodeConverterBase
    {
    }
}
