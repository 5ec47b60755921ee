/*
 * Builds the property-grid view of a TypeDeviceContingencyCode. It takes the base descriptor set
 * and drops the entry named by NameTypeDeviceContingencyCode. It then turns the
 * DeviceContingencyPattern entry into a drop-down offering "Нет" plus every pattern in the
 * dictionary, which it reaches by walking up the node's parent chain. Each displayed string is
 * paired by index with the object stored when it is chosen, so the two lists must be filled in
 * step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PropertyNames = BDConfigTepl.PropertyNames;
using BDConfigTepl.Dictionary;
using BDConfigTepl.PropertyNames;

namespace ConvertorsEdit
{
    /// <summary>
    /// Конвертер для типа кода состояния устройства/канала
    /// </summary>
    public class TypeDeviceContingencyCodeConverter : NodeConverterBase
    {
        public TypeDeviceContingencyCodeConverter() : base() { }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection propertyDescriptors = base.GetProperties(context, value, attributes);           
            // Only a ProvaiderDescript match is removed; any other descriptor type found under
            // this name stays in the collection.
            ProvaiderDescript p = Findproperty(propertyDescriptors, 
                PropertyNames.NameProperty.NameTypeDeviceContingencyCode) as ProvaiderDescript;
            if (p != null && propertyDescriptors != null)
            {
                propertyDescriptors.Remove(p);
            }
            TypeDeviceContingencyCode typeDeviceContingencyCode = value as TypeDeviceContingencyCode;
            List<DevicePatternContingency> DevicePatternContingencys = new List<DevicePatternContingency>();
            List<string> listrPos = new List<string>();
           
            List<string> listPropertyVisible = new List<string>();
            foreach (PropertyDescriptor item in propertyDescriptors)
            {
                listPropertyVisible.Add(item.Name);
            }
            
            // When value is not a TypeDeviceContingencyCode, both lists stay empty and the
            // drop-down gets no choices at all.
            if (typeDeviceContingencyCode != null)
            {
                DevicePatternContingency[] DevicePatternContingencyEnums =
                              typeDeviceContingencyCode.ParentGroup.ParentDeviceType.ParentTypesDevice.ParentDictonary.
                              DevicePatternsContingency.
                              Patterns;
                // Index 0 pairs "Нет" with null, so picking it clears the pattern. With patterns A
                // and B, the names are [Нет, A, B] and the tags are [null, A, B].
                DevicePatternContingencys.Add(null);
                listrPos.Add("Нет");
                foreach (DevicePatternContingency item in DevicePatternContingencyEnums)
                {
                    listrPos.Add(item.DisplayName);
                    DevicePatternContingencys.Add(item);
                }
            }
            string[] balues = listrPos.ToArray();
                   
            object[] tags = DevicePatternContingencys.ToArray();
            ListStringConvertor dd = new ListStringConvertor(balues, tags);            
            p = Findproperty(propertyDescriptors, NameProperty.DeviceContingencyPattern)
                as ProvaiderDescript;
            // If no DeviceContingencyPattern descriptor is found, or it is not a
            // ProvaiderDescript, the null-conditional call skips the converter swap.
            p?.SetNewConverter(dd);
            return propertyDescriptors;
        }
    }
}
