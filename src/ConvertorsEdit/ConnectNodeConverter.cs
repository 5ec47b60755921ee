using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace ConvertorsEdit
{
    /// <summary>
    /// Property-grid converter for a connection node: limits the connection types that can be
    /// picked, pulls in the fields of the first attached config node and shows the mobile-usage
    /// flag only where the line supports it.
    /// </summary>
    public class ConnectNodeConverter:NodeConverterBase
    {       
        public ConnectNodeConverter(): base()
        {            
        }
      
        public override System.ComponentModel.PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            BDConfigTepl.ConnectNode connect;
            PropertyDescriptorCollection col = base.GetProperties(context, value, attributes);
            //получаем не понятную настройку из ноды
            connect = value as BDConfigTepl.ConnectNode;
            if(connect==null)
                return col;
            //создаем доступных родителей  для данной ноды  
            Hashtable additionconnect = new Hashtable();
            // Below a top-level USPD node the choice comes from the parent's allowed types;
            // directly under a USPD the only choice is the node's current type.
            if (connect.ParentNode.GetType() != typeof(BDConfigTepl.USPDNode))
            {//если ей является  не верхний уровень то добавляем в подключение нам его тип
                foreach (BDConfigTepl.ConnectType type in connect.Type.ParentTypesConnect.Types.Values)
                {
                    switch (type.TypeConnect)
                    {
                        // These types are set when the node is created, so they are never offered
                        // as a choice here.
                        case BDConfigTepl.ConnectType.enTypeConnect.USPD_OUT:
                        case BDConfigTepl.ConnectType.enTypeConnect.RealCAN:
                        case BDConfigTepl.ConnectType.enTypeConnect.PLCModem:
                            //для следующих типов сетей не даем менять  их так как они определены по умолчанию при создании
                            continue;
                        default:
                            // Hashtable.Add throws on a duplicate key, so two parent types with
                            // the same display name would break the grid.
                            additionconnect.Add(type.DisplayName, type);
                            break;
                    }

                }
            }
            else
                additionconnect.Add(connect.DisplayName, connect.Type);
            //создаем конвертор подключения для данной ноды
            ((ProvaiderDescript)Findproperty(col, BDConfigTepl.PropertyNames.NameProperty.ConnectionType)).SetNewConverter(new NodeConverterBase.ListStringConvertor(additionconnect));

            // Only the first child is taken; it must be a ConnectConfigNode whose converter is a
            // ConnectConfigNodeConverter, otherwise the cast result is null and the loop throws.
            if (connect.Count > 0)
            {//если содержит данная нода какие-то подключаемые модемы то добавляем из свойства к нам в грид
                BDConfigTepl.ConnectConfigNode content = connect[0] as BDConfigTepl.ConnectConfigNode;
                ConnectConfigNodeConverter cons = TypeDescriptor.GetConverter(content) as ConnectConfigNodeConverter;
                foreach (PropertyDescriptor desc in cons.GetCollection(content))
                    col.Add(new ProvaiderDescript(typeof(BDConfigTepl.ConnectConfigNode), content, desc));
            }
          
            //если данная связь не является мобильной запрещаем у нее менять состояния мобильности
            PropertyDescriptor prop =Findproperty(col, BDConfigTepl.PropertyNames.NameProperty.ConnectionMobileUsage);
            if (prop != null)
            {
                // Without mobile support the row is removed instead of being made read-only.
                if (connect.MobileSupport)
                    ((ProvaiderDescript)prop).SetNewConverter(new TeplBooleanConverter());
                else
                    col.Remove(prop);
            }

            return col;
        }
    }
}
