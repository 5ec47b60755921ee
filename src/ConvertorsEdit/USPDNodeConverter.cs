/*
 * Shapes the grid for a USPDNode. The property found by the number 4 gets a two-item drop-down,
 * and the interface type gets an ETH1/PPP drop-down. Entries are removed according to slave mode
 * and interface. A final pass keeps only AtrebuteTaget-marked descriptors, skipping those whose
 * PropertyTypeIntefaceAttribute names a different, non-zero interface.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;
using BDConfigTepl.PropertyNames;
using BDConfigTepl;

namespace ConvertorsEdit
{
    /// <summary>
    ///  Конвертер для конфигурационной ноды УСПД
    /// </summary>
    public class USPDNodeConverter : NodeConverterBase
    {
        public USPDNodeConverter() : base() { }        

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, System.Attribute[] attributes)
        {
            PropertyDescriptorCollection properties = base.GetProperties(context, value, attributes);
            PropertyDescriptorCollection filteredProps = new PropertyDescriptorCollection(new PropertyDescriptor[0]);
            ProvaiderDescript p;
            p = Findproperty(properties, 4) as ProvaiderDescript;
            // Text and value are paired by index: "Не активен" stores true and "Активен" stores
            // false.
            ListStringConvertor stringConvertor = new ListStringConvertor(new string[] { "Не активен", "Активен" },
             new object[] { true, false });
            p.SetNewConverter(stringConvertor);
            p = Findproperty(properties, NameProperty.TypeInterfaceUSPDNode) as ProvaiderDescript;
            stringConvertor = new ListStringConvertor(new string[] { "ETH1", "PPP" },
             new object[] { USPDNode.enTypeInterface.ETH1, USPDNode.enTypeInterface.PPP });
            p.SetNewConverter(stringConvertor);
            USPDNode uSPDNode = value as USPDNode;
            // The interface is read once and used both for the PPP removals and for the
            // per-descriptor filter below.
            USPDNode.enTypeInterface typeInterface = uSPDNode.typeInterface;
            // In slave mode the NetAddress, Address and EthernetAdapter entries go and Port stays;
            // otherwise only Port is removed.
            if (uSPDNode.SlaveOn)
            {
                properties.Remove(properties.Find("NetAddress", false));
                properties.Remove(properties.Find("Address", false));
                properties.Remove(properties.Find("EthernetAdapter", false));
            }
            else
            {
                properties.Remove(properties.Find("Port", false));
            }
            // Under PPP the FromIpAddress and GlobalIpAddress entries are hidden; under ETH1 they
            // stay.
            if (typeInterface == USPDNode.enTypeInterface.PPP)
            {
                properties.Remove(properties.Find("FromIpAddress", false));
                properties.Remove(properties.Find("GlobalIpAddress", false));
            }
            if (uSPDNode != null)
            {
                foreach (PropertyDescriptor currentDescriptor in properties)
                {
                    AtrebuteTaget atrebuteTaget = currentDescriptor.Attributes[typeof(AtrebuteTaget)] as AtrebuteTaget;
                    if (currentDescriptor.Attributes[typeof(AtrebuteTaget)] != null)
                    {
                        var propertyTypeIntefaceAttribute = currentDescriptor.Attributes[typeof(PropertyTypeIntefaceAttribute)]
                            as PropertyTypeIntefaceAttribute;
                        // With a node on ETH1, a descriptor tagged PPP is skipped, while one
                        // tagged with interface value 0 is kept for either interface.
                        if (currentDescriptor.Attributes[typeof(PropertyTypeIntefaceAttribute)] != null &&
                            propertyTypeIntefaceAttribute.TypeInterface != typeInterface &&
                            (int)propertyTypeIntefaceAttribute.TypeInterface != 0)
                        {
                            continue;
                        }
                        // Descriptors with no PropertyTypeIntefaceAttribute are kept whenever they
                        // carry AtrebuteTaget.
                        filteredProps.Add(currentDescriptor);
                    }
                }
            }
            return filteredProps;
        }
    }
}
