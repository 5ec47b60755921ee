/*
 * Filters and adapts the property-grid descriptors of a ConnectConfigNode according to the
 * connection type of its parent ConnectNode. GetProperties decides which settings the child grid
 * shows. It hides settings the connection type does not use and, except on a ModemPool host,
 * settings marked BringToConnectNodeProperty. GetCollection picks out those marked settings so the
 * parent node can show them, wrapping each in NodePropertyDescriptor, whose SetValue writes the
 * edited value into every child by looking it up through GetAllProperties.
 * CloneBringToConnectNodeProperty copies the same marked settings from one child to another.
 */
using BDConfigTepl;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ConvertorsEdit
{
    /// <summary>
    /// Descriptor lists built here are matched by the numeric id carried in each descriptor's
    /// AtrebuteTaget.
    /// </summary>
    public class ConnectConfigNodeConverter : NodeConverterBase
    {
        public ConnectConfigNodeConverter()
        {
        }

        /// <summary>
        /// Метод вывод свойств для ConnectConfigNode и наложения канверторов и параметров доступности в таблице свойств
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            AtrebuteTaget atreb;
            ConnectType.enTypeConnect type;
            PropertyTypeConnectAttribute atrebutType;

            // The result starts empty and receives only descriptors that carry AtrebuteTaget and
            // survive every filter below. A value that is not a ConnectConfigNode, a null base
            // collection, or a node with no ParentConnect all give an empty collection rather than
            // the unfiltered base one.
            PropertyDescriptorCollection asd = base.GetProperties(context, value, attributes);
            ConnectConfigNode conn;
            PropertyDescriptorCollection result = new PropertyDescriptorCollection(new PropertyDescriptor[0]);
            //Проверка является ли параметр ConnectConfigNode , если да то проверяем типы соединения у упстройст  и добавляем либо удаляем параметры у порпертисов
            if ((conn = value as ConnectConfigNode) != null && asd != null)
            {
                ConnectNode host = conn.ParentConnect;
                if (host != null)
                {
                    // Set when any ConnectNode child of host.ParentConnects is a ModemPool. It is
                    // used near the end of the loop to hide settings that support both GSM and
                    // ModemPool from the non-ModemPool connections under that parent.
                    bool last_modem = false;
                    if (host.ParentConnects != null)
                    {
                        foreach (NodeConfig ne in host.ParentConnects.ChildNod)
                        {
                            ConnectNode el;
                            if ((el = ne as ConnectNode) != null)
                            {
                                if (el.TypeConnect == ConnectType.enTypeConnect.ModemPool)
                                {
                                    last_modem = true;
                                    break;
                                }
                            }
                        }
                    }
                    // Read once before the loop, so every filter below compares against the host's
                    // connection type.
                    type = host.TypeConnect;
                    // For TCP hosts the descriptor with id 7 gets a list converter showing two
                    // choices mapped to true and false. For TCP_PulsarModem4k the same descriptor
                    // is later dropped from this list by the id 5/6/7 rule and can instead appear
                    // on the parent through GetCollection.
                    if (type == ConnectType.enTypeConnect.TCP || type == ConnectType.enTypeConnect.TCP_PulsarModem4k)
                    {
                        ConnectConfigNodeConverter.ListStringConvertor converter1 = new ConnectConfigNodeConverter.ListStringConvertor(new string[]
                        {
                            "Да",
                            "Нет"
                        }, new object[]
                        {
                            true,
                            false
                        });
                        ConnectConfigNodeConverter.ProvaiderDescript item = Findproperty(asd, 7) as ConnectConfigNodeConverter.ProvaiderDescript;
                        item.SetNewConverter(converter1);
                    }
                    foreach (PropertyDescriptor pr in asd)
                    {
                        // Descriptors without AtrebuteTaget are never added to the result.
                        atreb = pr.Attributes[typeof(AtrebuteTaget)] as AtrebuteTaget;
                        if (pr.Attributes[typeof(AtrebuteTaget)] != null)
                        {
                            atrebutType = pr.Attributes[typeof(PropertyTypeConnectAttribute)] as PropertyTypeConnectAttribute;
                            // Without PropertyTypeConnectAttribute the connection-type checks are
                            // skipped, and only the RadioLink and modem rules below apply.
                            // atrebutType is then null, which the check before the final add
                            // allows for.
                            if (pr.Attributes[typeof(PropertyTypeConnectAttribute)] != null)
                            {
                                // A setting whose attribute does not list the host type is hidden
                                // by default. It stays visible only when it supports Base or Times
                                // and the host type is not one of the listed exceptions; a
                                // Container host hides every such setting. Example: on a TCP host
                                // a setting tagged only Base passes, but on a GSM host it is
                                // hidden. A Times setting is hidden on LoraOrion, and also
                                // whenever the host's parent is a USPDNode.
                                if (!atrebutType.SupportConnect(type))
                                {
                                    if (((type == ConnectType.enTypeConnect.GSM || type == ConnectType.enTypeConnect.ModemPool) &&
                                        atrebutType.SupportConnect(ConnectType.enTypeConnect.Base)) ||
                                        (type == ConnectType.enTypeConnect.LoraOrion && atrebutType.SupportConnect(ConnectType.enTypeConnect.Times)) ||
                                        (type == ConnectType.enTypeConnect.USPD_OUT &&
                                        (atrebutType.SupportConnect(ConnectType.enTypeConnect.Base))) ||
                                        (type == ConnectType.enTypeConnect.PulsarTCPServerNS && atrebutType.SupportConnect(ConnectType.enTypeConnect.Base)) ||
                                        ((type == ConnectType.enTypeConnect.PulsarServer) && atrebutType.SupportConnect(ConnectType.enTypeConnect.PulsarServer)) ||
                                           ((type == ConnectType.enTypeConnect.Container)) ||
                                        (!atrebutType.SupportConnect(ConnectType.enTypeConnect.Base) && !atrebutType.SupportConnect(ConnectType.enTypeConnect.Times)))
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        if (host.ParentConnects is USPDNode && atrebutType.SupportConnect(ConnectType.enTypeConnect.Times))
                                            continue;
                                    }
                                }
                                else
                                {
                                    // Even when supported, ids 5, 6 and 7 are kept out of the
                                    // TCP_PulsarModem4k child grid; GetCollection handles them for
                                    // the parent.
                                    if (type == ConnectType.enTypeConnect.TCP_PulsarModem4k && (atreb.id == 7 || atreb.id == 5 || atreb.id == 6))
                                        continue;
                                }
                            }
                            //Скрываем не нужные настройки для RadioLink
                            if (pr.Attributes[typeof(BringToConnectNodePropertyAttribute)] == null || type == ConnectType.enTypeConnect.ModemPool)
                            {
                                // For RadioLink the visible settings depend on the port mode.
                                // Repeater hides ids 98 to 103, RepeaterBuilder hides 91 to 95,
                                // and Client hides 8 to 10, 28 to 30, 91 to 95 and 98; other modes
                                // hide none. A continue inside a case skips to the next
                                // descriptor, while break only leaves the switch and goes on to
                                // the modem check.
                                if (type == ConnectType.enTypeConnect.RadioLink)
                                {
                                    switch (conn.RadioLinkPortMode)
                                    {
                                        case SerialTepl.enRadioLinkMode.Repeater:
                                            {
                                                if (atreb.id == 98 || atreb.id == 99 || atreb.id == 100 || atreb.id == 101 || atreb.id == 102)
                                                    continue;
                                                else
                                                {
                                                    if (atreb.id == 103)
                                                        continue;
                                                }
                                                break;
                                            }
                                        case SerialTepl.enRadioLinkMode.RepeaterBuilder:
                                            {
                                                if (atreb.id == 92 || atreb.id == 95 || atreb.id == 94 || atreb.id == 91)
                                                {
                                                    continue;
                                                }
                                                else
                                                {
                                                    if (atreb.id == 93)
                                                        continue;
                                                }
                                                break;
                                            }
                                        case SerialTepl.enRadioLinkMode.Client:
                                            {
                                                if (atreb.id == 98 || atreb.id == 92 || atreb.id == 95 || atreb.id == 94 || atreb.id == 91 ||
                                                    atreb.id == 93 || atreb.id == 93 || atreb.id == 8 || atreb.id == 9 || atreb.id == 10 ||
                                                    atreb.id == 30 || atreb.id == 28 || atreb.id == 29)
                                                {
                                                    continue;
                                                }
                                                break;
                                            }
                                    }
                                }

                                // Under a parent that holds a ModemPool connection, settings that
                                // support both GSM and ModemPool are shown only on the ModemPool
                                // child itself.
                                if (atrebutType != null && atrebutType.SupportConnect(ConnectType.enTypeConnect.GSM) &&
                                    atrebutType.SupportConnect(ConnectType.enTypeConnect.ModemPool) && type != ConnectType.enTypeConnect.ModemPool && last_modem)
                                {
                                    continue;
                                }
                                result.Add(pr);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds the descriptors the parent ConnectNode shows for this child's settings, each
        /// wrapped so that an edit applies to all children. conn must have a ParentConnect, since
        /// it is read here without a check.
        /// </summary>
        public PropertyDescriptorCollection GetCollection(ConnectConfigNode conn)
        {
            AtrebuteTaget atreb2;
            PropertyDescriptorCollection asd = base.GetPropertyDescriptTaget(conn);
            PropertyDescriptorCollection result = new PropertyDescriptorCollection(new PropertyDescriptor[0]);
            bool last_modem = false;
            if (conn.ParentConnect.ParentConnects != null)
            {
                foreach (NodeConfig ne in conn.ParentConnect.ParentConnects.ChildNod)
                {
                    ConnectNode el;
                    if ((el = ne as ConnectNode) != null)
                    {
                        if (el.TypeConnect == ConnectType.enTypeConnect.ModemPool)
                        {
                            last_modem = true;
                            break;
                        }
                    }
                }
            }

            // When the id 7 setting of a TCP_PulsarModem4k connection is true, the id 5 descriptor
            // is removed from asd, so only ids 7 and 6 can reach the parent grid. The cast
            // requires id 7 to hold a bool.
            if (conn.ParentConnect.TypeConnect == ConnectType.enTypeConnect.TCP_PulsarModem4k && (bool)Findproperty(asd, 7).GetValue(conn))
            {
                asd.Remove(Findproperty(asd, 5));
            }

            foreach (PropertyDescriptor pr in asd)
            {
                if (pr.Attributes[typeof(AtrebuteTaget)] != null && pr.Attributes[typeof(PropertyTypeConnectAttribute)] != null)
                {
                    PropertyTypeConnectAttribute prAtr = pr.Attributes[typeof(PropertyTypeConnectAttribute)] as PropertyTypeConnectAttribute;
                    // Passes only when the setting supports the parent's type, the parent is not a
                    // ModemPool, and no ModemPool sits beside it under the grandparent. For a
                    // ModemPool parent the result therefore stays empty, matching GetProperties
                    // keeping these settings on the ModemPool child.
                    if (!(!prAtr.SupportConnect(conn.ParentConnect.TypeConnect) || conn.ParentConnect.TypeConnect ==
                        ConnectType.enTypeConnect.ModemPool || last_modem))
                    {
                        atreb2 = pr.Attributes[typeof(AtrebuteTaget)] as AtrebuteTaget;
                        // For TCP_PulsarModem4k only ids 5, 6 and 7 are collected, with or without
                        // BringToConnectNodeProperty, and id 7 gets the same two-choice true/false
                        // converter used in GetProperties.
                        if (conn.ParentConnect.TypeConnect == ConnectType.enTypeConnect.TCP_PulsarModem4k)
                        {
                            if (atreb2.id == 7 || atreb2.id == 5 || atreb2.id == 6)
                            {
                                if (atreb2.id == 7)
                                {
                                    (pr as ConnectConfigNodeConverter.ProvaiderDescript).SetNewConverter(new ConnectConfigNodeConverter.ListStringConvertor(new string[]
                                {
                                    "Да",
                                    "Нет"
                                   }, new object[]
                                    {
                                    true,
                                    false
                                    }));
                                }
                                result.Add(new NodePropertyDescriptor(conn.ParentConnect, pr));
                            }
                        }
                        else
                        {
                            // Outside TCP_PulsarModem4k, id 92 is left off a RadioLink parent in
                            // RepeaterBuilder and Client modes, and only settings marked
                            // BringToConnectNodeProperty are collected.
                            if (conn.ParentConnect.TypeConnect != ConnectType.enTypeConnect.RadioLink || atreb2.id != 92 || conn.RadioLinkPortMode != SerialTepl.enRadioLinkMode.RepeaterBuilder)
                            {
                                if (conn.ParentConnect.TypeConnect != ConnectType.enTypeConnect.RadioLink || atreb2.id != 92 || conn.RadioLinkPortMode != SerialTepl.enRadioLinkMode.Client)
                                {
                                    if (pr.Attributes[typeof(BringToConnectNodePropertyAttribute)] != null)
                                    {
                                        result.Add(new NodePropertyDescriptor(conn.ParentConnect, pr));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Presents one child setting on the parent node. Name, type, category, display text and
        /// converter come from the wrapped descriptor, reads go to the component passed in, and
        /// writes fan out to every child connection.
        /// </summary>
        private sealed class NodePropertyDescriptor : SimplePropertyDescriptor
        {
            private ConnectNode connectNode;
            private PropertyDescriptor baseDescriptor;

            public NodePropertyDescriptor(ConnectNode node, PropertyDescriptor descriptor) : base(typeof(ConnectConfigNode), descriptor.Name, descriptor.PropertyType)
            {
                baseDescriptor = descriptor;
                connectNode = node;
            }
            public override string Category
            {
                get { return baseDescriptor.Category; }
            }
            public override string DisplayName
            {
                get { return baseDescriptor.DisplayName; }
            }
            public override string Description
            {
                get { return baseDescriptor.Description; }
            }
            public override TypeConverter Converter
            {
                get { return baseDescriptor.Converter; }
            }
            public override object GetValue(object component)
            {
                // Reads through the wrapped descriptor from whatever component the grid passes,
                // not from connectNode.
                return baseDescriptor.GetValue(component);
            }
            public override void SetValue(object component, object value)
            {
                // The value is written to each child of connectNode. Each child's full
                // AtrebuteTaget set is fetched with GetAllProperties, and the target is matched by
                // the attribute's Type and id rather than by name. Every child is cast to
                // ConnectConfigNode and its converter to ConnectConfigNodeConverter, so each child
                // must be of that kind.
                if (connectNode != null)
                {
                    ConnectConfigNode child;
                    foreach (NodeConfig node in connectNode.ChildNod)
                    {
                        child = (ConnectConfigNode)node;
                        if (child != null)
                        {
                            AtrebuteTaget atrr;
                            ConnectConfigNodeConverter converter = TypeDescriptor.GetConverter(child) as ConnectConfigNodeConverter;
                            PropertyDescriptorCollection properties = converter.GetAllProperties(child);
                            atrr = baseDescriptor.Attributes[typeof(AtrebuteTaget)] as AtrebuteTaget;
                            PropertyDescriptor property = Findproperty(properties, atrr.Type, atrr.id);
                            property.SetValue(child, value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Метод копирует значения свойств с атрибутом BringToConnectNodeProperty из objectA в objectB
        /// </summary>
        public bool CloneBringToConnectNodeProperty(ConnectConfigNode objectA, ConnectConfigNode objectB)
        {
            // Matches descriptors by property name, and settings missing on objectB are skipped. A
            // failed get or set turns the result false but does not stop copying the rest. The
            // method returns true when nothing failed, including when no marked setting exists.
            bool res = true;
            PropertyDescriptor p2;
            PropertyDescriptorCollection pdcA = base.GetProperties(null, objectA, null);
            PropertyDescriptorCollection pdcB = base.GetProperties(null, objectB, null);
            foreach (PropertyDescriptor pd in pdcA)
            {
                if (pd.Attributes[typeof(BringToConnectNodePropertyAttribute)] != null)
                {
                    p2 = pdcB.Find(pd.Name, false);
                    if (p2 != null)
                    {
                        try
                        {
                            object val = pd.GetValue(objectA);
                            p2.SetValue(objectB, val);
                        }
                        catch
                        {
                            res = false;
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Мтеод возращает все свойства для усрайства
        /// </summary>
        public PropertyDescriptorCollection GetAllProperties(ConnectConfigNode conn)
        {
            // Unlike GetProperties, no connection-type or mode filter is applied here. This lets
            // NodePropertyDescriptor.SetValue find a child's setting even when that setting is
            // hidden in the child's own grid.
            PropertyDescriptorCollection result;
            PropertyDescriptorCollection asd = base.GetPropertyDescriptTaget(conn);
            result = new PropertyDescriptorCollection(new PropertyDescriptor[0]);
            foreach (PropertyDescriptor pr in asd)
            {
                if (pr.Attributes[typeof(AtrebuteTaget)] != null)
                {
                    result.Add(pr);
                }
            }
            return result;
        }

    }
}
