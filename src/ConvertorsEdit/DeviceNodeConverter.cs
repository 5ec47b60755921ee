/*
 * Builds the property-grid rows for a device node. The TypeDevice row gets a drop-down limited to
 * the device types that the node's parent connection allows. Every additional device property key
 * except ShiftValue and Password is appended as its own row, with a converter and a category
 * chosen by key. When value is not a DeviceNode, the base rows come back unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace ConvertorsEdit
{
    //конвертор к свойствам устройства
    public class DeviceNodeConverter : NodeConverterBase
    {
        public DeviceNodeConverter() : base()
        {
            
        }
        public override System.ComponentModel.PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {

            PropertyDescriptorCollection col = base.GetProperties(context, value, attributes);

            //получаем конвертор по типу прибора  (в принципе оно  все вроде запихнуто в дискрипшн но так можно зачем усложнять боком вылезет не в то время)
            BDConfigTepl.DeviceNode node = value as BDConfigTepl.DeviceNode;
            if (node != null)
            {
                //подключаем поиск прибора по ограниченному списку в данной связи
                Hashtable device = new Hashtable();
                // Candidates are the sibling types of the node's current type. Each is keyed by
                // DisplayName, so two offered types that share a DisplayName make Hashtable.Add
                // throw.
                foreach (BDConfigTepl.Dictionary.TypeDevice item in node.Type.ParentTypesDevice.TypeDevices)
                {
                    // Hidden types are skipped, except the node's current type, which stays in the
                    // list so the present value remains selectable.
                    if (item.Visible || (object)node.Type == (object)item)
                    {
                        // Some connection types accept only fixed type ids or flagged types. Each
                        // such case adds a match and continues, which skips the general add below.
                        // Example: under USPD_OUT a type with id 113 is added and any other type
                        // is skipped; under RealCAN only id 151 gets through.
                        switch (node.ParentConfigNode.ParentConnect.TypeConnect)
                        {
                            case BDConfigTepl.ConnectType.enTypeConnect.USPD_OUT:
                                if(item.id != 113) continue;
                                device.Add(item.DisplayName, item);
                                continue;
                            case BDConfigTepl.ConnectType.enTypeConnect.RealCAN:
                                if(item.id != 151) continue;
                                device.Add(item.DisplayName, item);
                                continue;
                            case BDConfigTepl.ConnectType.enTypeConnect.TFTPVzliot:
                                if(item.id != 167 && item.id != 169&& item.id != 135 && item.id != 195) continue;
                                device.Add(item.DisplayName, item);
                                continue;
                            case BDConfigTepl.ConnectType.enTypeConnect.PulsarTCPServerNS:
                                if (item.id != 187) continue;
                                device.Add(item.DisplayName, item);
                                continue;
                            // Container, BacNetUdp and Teleoffis filter by a flag on the type
                            // rather than by id.
                            case BDConfigTepl.ConnectType.enTypeConnect.Container:
                                if (item.IotTransiver== false) continue;
                                device.Add(item.DisplayName, item);
                                continue;
                            case BDConfigTepl.ConnectType.enTypeConnect.BacNetUdp:                          
                                if (item.IsBacNetDevice == false) continue;
                                device.Add(item.DisplayName, item);
                                continue;

                            case BDConfigTepl.ConnectType.enTypeConnect.Teleoffis:
                                if (item.IsTeleOffisDevice == false) continue;
                                device.Add(item.DisplayName, item);
                                continue;
                        }
                        // Any other connection type ends up here and gets every candidate except
                        // ids 113, 151 and 187, so those three ids are never offered through this
                        // general path.
                        if (item.id != 113 && item.id != 151 && item.id != 187)
                            device.Add(item.DisplayName, item);
                    }
                }
                // The filtered table replaces the converter on the existing TypeDevice row, so the
                // grid's list of types comes from this filter.
                NodeConverterBase.SortedListStringConvertor typeDeviceConverter = new NodeConverterBase.SortedListStringConvertor(device);
                ProvaiderDescript typeDeviceDescriptor = Findproperty(col, BDConfigTepl.PropertyNames.NameProperty.TypeDevice) as ProvaiderDescript;
                typeDeviceDescriptor.SetNewConverter(typeDeviceConverter);
            }

             //устанавливаем свой конвертор на время локальный для  спец параметров устройства
            if (node != null)
            foreach (BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev key in Enum.GetValues(typeof(BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev)))
            {
                // PropertyDevice is indexed by the key; the returned object is both the row's
                // component and the source of its DisplayName descriptor.
                var additionProperty = node.PropertyDevice[key];
                PropertyDescriptorCollection propCol = TypeDescriptor.GetProperties(additionProperty);

                // The caption descriptor is looked up by the exact name DisplayName,
                // case-sensitively because ignoreCase is false.
                PropertyDescriptor displayNameDescriptor = propCol.Find("DisplayName", false);

                string cat = String.Empty;
               

                TypeConverter converter;
                CommentDescriptAttr Comm;
                // The key picks the converter and the category: numeric deltas and boolean flags
                // go to Service, while dates and identifying strings go to Commersional.
                switch (key)
                
                {
                    case BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev.ShiftValue:
                    case BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev.Password:
                        // These two keys get no row at all.
                        continue;
                    case BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev.DeltaTime:
                    case BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev.MaxDeltaTime:
                        converter = new System.ComponentModel.Int32Converter();
                        cat = CategoryAttr.Service;
                        break;
                    case BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev.AutoCorrectTime:
                    case BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev.ArhivDeltaTime:
                        converter = new TeplBooleanConverter();
                        cat = CategoryAttr.Service;
                        break;
                    case BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev.DateLastCheck:
                    case BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev.DateNextCheck:
                    case BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev.DateInstal:
                        converter = new System.ComponentModel.DateTimeConverter();
                        cat = CategoryAttr.Commersional;
                        break;
                    case BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev.SerialNumbe:
                    case BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev.NumbeAgreement:
                    case BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev.NameDevelop:
                    case BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev.AdditionID1:
                    case BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev.AdditionID2:
                    case BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev.AdditionID3:
                    case BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev.AdditionID4:
                    case BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev.AdditionID5:
                        converter = new System.ComponentModel.StringConverter();
                        cat = CategoryAttr.Commersional;
                        break;
                    // Keys not listed above are shown as plain strings under Commersional.
                    default:
                        converter = new StringConverter();
                        cat = CategoryAttr.Commersional;
                        break;

                }
                // The row's title and help text come from the CommentDescriptAttr placed on the
                // enum member for this key.
                Comm =
              BDConfigTepl.NodeConfig.GetAttributeIsEnum(typeof(BDConfigTepl.PropertysDevices.PropertyDevBase.enAdditionPropDev), key, typeof(CommentDescriptAttr)) as CommentDescriptAttr;
                // The row edits the additionProperty object and takes its caption from
                // additionProperty's DisplayName descriptor.
                ProvaiderDescript h = new ProvaiderDescript(typeof(BDConfigTepl.DeviceNode),additionProperty, Comm.Description, cat, Comm.Comment, displayNameDescriptor, false);
                h.SetNewConverter(converter);
                col.Add((PropertyDescriptor)h);
            }
            return col;
        } 
      
    }
}
