/*
 * Exposes only those TypePlaceNode properties that carry AtrebuteTaget, each rewritten by
 * SetNameCommentPropDescr using that attribute and the node. Unlike the sibling converters, it
 * reads descriptors straight from TypeDescriptor instead of the base GetProperties.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using BDConfigTepl.Dictionary;

namespace ConvertorsEdit
{
    /// <summary>
    /// Конвертер для типов места/объекта/линии связи
    /// </summary>
    public class TypePlaceNodeConverter : NodeConverterBase
    {
        public TypePlaceNodeConverter() : base() { }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // A hard cast, so a value that is not a TypePlaceNode throws InvalidCastException.
            TypePlaceNode obj = (TypePlaceNode)value;
            // Passing true makes TypeDescriptor ignore custom type-description information for the
            // object.
            PropertyDescriptorCollection propertyDescriptors = TypeDescriptor.GetProperties(obj, true);
            PropertyDescriptorCollection filteredProps = new PropertyDescriptorCollection(new PropertyDescriptor[0]);
            foreach (PropertyDescriptor currentDescriptor in propertyDescriptors)
            {
                AtrebuteTaget atrebuteTaget = currentDescriptor.Attributes[typeof(AtrebuteTaget)] as AtrebuteTaget;
                // Properties without AtrebuteTaget never reach filteredProps and so never appear
                // in the grid.
                if (currentDescriptor.Attributes[typeof(AtrebuteTaget)] != null)
                {                    
                    PropertyDescriptor currPropertyDescriptor = SetNameCommentPropDescr(currentDescriptor, 
                        atrebuteTaget, obj);
                    filteredProps.Add(currPropertyDescriptor);
                }
            }
            return filteredProps;
        }
    }
}
