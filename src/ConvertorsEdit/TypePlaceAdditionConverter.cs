/*
 * Prepares the grid for a TypePlaceAddition. ValueType becomes a drop-down built from the
 * TypeValueBD enum, and the Value and CanWriteProperty entries are hidden when the current value
 * type is GeoCoords. The descriptors are then passed to SortFromEnum in a fixed name, comment,
 * value, value-type order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;
using BDConfigTepl.PropertyNames;
using BDConfigTepl;

namespace ConvertorsEdit
{
    /// <summary>
    /// Конвертер для TypePlaceAddition
    /// </summary>
    public class TypePlaceAdditionConverter : NodeConverterBase
    {
        public TypePlaceAdditionConverter() : base() { }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection propertyDescriptors = base.GetProperties(context, value, attributes);            
            ProvaiderDescript provaiderDescript = Findproperty(propertyDescriptors, NameProperty.ValueType)
             as ProvaiderDescript;
            ListStringConvertor boolConverter = new ListStringConvertor(typeof(TypeValueBD));
            provaiderDescript.SetNewConverter(boolConverter);
            // The current ValueType is read through the descriptor and cast to TypeValueBD, so the
            // property must hold that enum.
            var id = provaiderDescript.GetValue(value);
            if ((TypeValueBD)id == TypeValueBD.GeoCoords)
            {                
                // Both removals happen only for GeoCoords; every other value type keeps Value and
                // CanWriteProperty visible.
                propertyDescriptors.Remove(Findproperty(propertyDescriptors, NameProperty.Value));
                propertyDescriptors.Remove(Findproperty(propertyDescriptors, NameProperty.CanWriteProperty));
            }
            return SortFromEnum(propertyDescriptors, 
                NameProperty.NameAdditionPropTypePlace,
                NameProperty.CommentAdditionPropTypePlace,
                NameProperty.Value,
                NameProperty.ValueType);
        }

    }
}
