/*
 * Builds the property grid rows for a point node, replacing some rows from the base converter with
 * rows whose drop-down lists are computed from the point's current state. GetProperties walks the
 * base descriptors and dispatches on the NameProperty id carried by each one's AtrebuteTaget. The
 * place row becomes a read-only PlacePointDescriptor. The connect, connect configuration, device
 * and device parameter rows are each wrapped in a ProvaiderDescript whose converter is a
 * SortedListStringConvertor over display names mapped to objects. The configuration, device and
 * parameter lists are empty while the point's current connect, configuration node or device,
 * respectively, is null. The two attribute classes at the end only carry a set of connect types or
 * one interface type as property metadata.
 */
using System;
using System.ComponentModel;
using BDConfigTepl;
using BDConfigTepl.PropertyNames;
using System.Collections;
using System.Collections.Generic;
using Logging;

namespace ConvertorsEdit
{
    /// <summary>
    /// Класс предоставляет различные доступные варианты источников конектов в зависимости от назначения точки.
    /// </summary>  
    public class PointNodeConverter : NodeConverterBase
    {

        /// <summary>
        /// Возврашяем коллекцию дискрипторов объекта. 
        /// </summary>
        /// <param name="context"></param>
        /// <param name="value"></param>
        /// <param name="attributes"></param>
        /// <returns></returns>

  
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // The base converter supplies every descriptor, but res starts empty and receives only
            // the rows built by the cases below. A descriptor whose id matches no case is left out
            // of the returned collection.
            PropertyDescriptorCollection props = base.GetProperties(context, value, attributes);
            PropertyDescriptorCollection res = new PropertyDescriptorCollection(new PropertyDescriptor[] { });
            // The cases below use ppoint without a null check, so value is expected to be a
            // PointNode.
            PointNode ppoint = value as PointNode;

            foreach (System.ComponentModel.PropertyDescriptor  descriptor in props)
                {
                    // Each base descriptor is expected to carry an AtrebuteTaget, and its id, cast
                    // to NameProperty, picks the case.
                    AtrebuteTaget atrebute_taget_place = descriptor.Attributes[typeof(AtrebuteTaget)] as AtrebuteTaget;
                    switch ((NameProperty)atrebute_taget_place.id)
                    {
                        case NameProperty.PlacePoint:
                          
                            // The place row is built from the point alone; apart from its id, the
                            // base descriptor is not used.
                            res.Add(new PlacePointDescriptor(ppoint));
                            break;
                        case NameProperty.ConnectPoint:
                            // Maps display names to connects. Keys must be unique, so repeated
                            // names get numeric suffixes. The placeholder key maps to null, which
                            // gives the user a way to clear the choice.
                            System.Collections.Hashtable collection_children = new System.Collections.Hashtable();
                            try
                                   {
                                BDConfigTepl.Assessment.Node roodnodepoint = ppoint.NodeOwnerConnects;
                                // Becomes true once the point's current connect is met among the
                                // listed connects. If it is still false at the end, the current
                                // connect is added separately so that the grid can still show it.
                                bool find_coonenct = false;
                              collection_children.Add(Resources.NotDefined, null); ;
                                // When the point has no owner, the list holds only the placeholder
                                // and, if one is set, the current connect.
                                if (roodnodepoint != null)
                                {
                                    if (roodnodepoint.Connects != null)
                                    {

                                        // The owner's direct connects are added first, so they
                                        // keep their plain names when a later source has a connect
                                        // with the same name.
                                        foreach (NodeConfig nconnect in roodnodepoint.Connects.ChildNod)
                                        {
                                            ConnectNode node_connect = (ConnectNode)nconnect;

                                            // Tries the plain name first, then name_2, name_3 and
                                            // so on up to name_9999, and takes the first free key.
                                            // Example: three connects all named COM become COM,
                                            // COM_2 and COM_3. A connect that finds no free name
                                            // within that range is not listed.
                                            for (int i_c = 1; i_c < 10000; i_c++)
                                            {
                                                string name_connect = i_c > 1 ? node_connect.DisplayName + "_" + i_c.ToString() : node_connect.DisplayName;

                                                if (!collection_children.ContainsKey(name_connect))
                                                {
                                                    collection_children.Add(name_connect, node_connect);
                                                    find_coonenct |= ppoint.CurentConnect == node_connect;
                                                    break;
                                                }
                                            }
                                        }
                                    }



                                    // From the resource parameter's parent this climbs ParentNode
                                    // until it reaches the places root (type "Places", id 0);
                                    // origin is then the node just below it. If no such ancestor
                                    // exists, ParentNode becomes null and the loop throws, which
                                    // the outer catch handles.
                                    NodeConfig res_nodepoint = ppoint.ResourceParameter.ParentNode;
                                    NodeConfig old = res_nodepoint;
                                    NodeConfig origin = res_nodepoint;
                                     // Example: the resource parameter's parent A has parent B,
                                     // and B's parent is the places root. The loop ends with
                                     // res_nodepoint on the root and origin on B. If the parent is
                                     // the root itself, origin stays the root.
                                     for (; (res_nodepoint.typ.ToString() != "Places") || !(res_nodepoint.id == 0); res_nodepoint = old)
                                    {
                                        origin = old;
                                        old = old.ParentNode;
                                    }
                                    // With no place type on the owner, connects come from the
                                    // owner's child whose display name equals the text of origin,
                                    // the node just below the places root.
                                    if (roodnodepoint .TypePlace == null)
                                    {
                                        string nameplase = origin.ToString();

                                        foreach(NodeConfig  node_s in roodnodepoint.ChildNod)
                                        {
                                            BDConfigTepl.Assessment.Node node_now = (BDConfigTepl.Assessment.Node)node_s;
                                            if (node_now.DisplayName == nameplase)
                                            {
                                                if (node_now.Connects != null)
                                                    foreach (NodeConfig nconnect in node_now.Connects.ChildNod)
                                                    {
                                                        ConnectNode node_connect = (ConnectNode)nconnect;

                                                        for (int i_c = 1; i_c < 10000; i_c++)
                                                        {
                                                            string name_connect = i_c > 1 ? node_connect.DisplayName + "_" + i_c.ToString() : node_connect.DisplayName;

                                                            if (!collection_children.ContainsKey(name_connect))
                                                            {
                                                                collection_children.Add(name_connect, node_connect);
                                                                find_coonenct |= ppoint.CurentConnect == node_connect;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                // The child's USPD connects use the same name_N
                                                // scheme. Here a free key is found by letting
                                                // Hashtable.Add throw ArgumentException on a
                                                // duplicate key, and each collision is logged before
                                                // the next suffix is tried.
                                                foreach (USPDNode n1 in node_now.Uspds)
                                                {
                                                    foreach (ConnectNode connect in n1.Connects)
                                                    {
                                                        for (int i = 1; i < 10000; i++)
                                                            try
                                                            {
                                                                string name = connect.DisplayName;
                                                                if (i > 1) name += "_" + i.ToString();
                                                                collection_children.Add(name, connect);
                                                                find_coonenct |= ppoint.CurentConnect == connect;
                                                                break;
                                                            }
                                                            catch (Exception ex1)
                                                            {
                                                                Logger.AddMessage(ex1);
                                                            }
                                                    }
                                                }
                                                foreach (USPDNode2 n1 in node_now.Uspds2)
                                                {
                                                    foreach (ConnectNode connect in n1.Connects)
                                                    {
                                                        for (int i = 1; i < 10000; i++)
                                                            try
                                                            {
                                                                string name = connect.DisplayName;
                                                                if (i > 1) name += "_" + i.ToString();
                                                                collection_children.Add(name, connect);
                                                                find_coonenct |= ppoint.CurentConnect == connect;
                                                                break;
                                                            }
                                                            catch (Exception ex2)
                                                            {
                                                                Logger.AddMessage(ex2);
                                                            }
                                                    }
                                                }
                                                // Only the first child with a matching name is
                                                // searched; any later child with the same name is
                                                // ignored.
                                                break;
                                            }

                                        }
                                    }
                                    else
                                    {
                                        // With a place type set, res_nodepoint is now the places
                                        // root found by the climb. Every child of each of its
                                        // children whose id is 0 is cast to ConnectNode and
                                        // listed.
                                        foreach (NodeConfig short_place in res_nodepoint.ChildNod)
                                        {
                                            if (short_place.id == 0)
                                                foreach (NodeConfig nconnect in short_place.ChildNod)
                                                {
                                                    ConnectNode node_connect = (ConnectNode)nconnect;
                                                    for (int i_c = 1; i_c < 10000; i_c++)
                                                    {
                                                        string name_connect = i_c > 1 ? node_connect.DisplayName + "_" + i_c.ToString() : node_connect.DisplayName;
                                                        if (!collection_children.ContainsKey(name_connect))
                                                        {
                                                            collection_children.Add(name_connect, node_connect);
                                                            find_coonenct |= ppoint.CurentConnect == node_connect;
                                                            break;
                                                        }
                                                    }
                                                }
                                        }

                                    }

                                    // The owner's own USPD connects, of both USPD kinds, are added
                                    // after the place-based ones, so on a name clash it is these
                                    // that receive the suffix.
                                    foreach (USPDNode n1 in roodnodepoint.Uspds)
                                    {
                                        foreach (ConnectNode connect in n1.Connects)
                                        {
                                            for (int i = 1; i < 10000; i++)
                                                try
                                                {
                                                    string name = connect.DisplayName;
                                                    if (i > 1) name += "_" + i.ToString();
                                                    collection_children.Add(name, connect);
                                                    find_coonenct |= ppoint.CurentConnect == connect;
                                                    break;
                                                }
                                                catch (Exception ex1)
                                                {
                                                    Logger.AddMessage(ex1);
                                                }
                                        }
                                    }
                                    foreach (USPDNode2 n1 in roodnodepoint.Uspds2)
                                    {
                                        foreach (ConnectNode connect in n1.Connects)
                                        {
                                            for (int i = 1; i < 10000; i++)
                                                try
                                                {
                                                    string name = connect.DisplayName;
                                                    if (i > 1) name += "_" + i.ToString();
                                                    collection_children.Add(name, connect);
                                                    find_coonenct |= ppoint.CurentConnect == connect;
                                                    break;
                                                }
                                                catch (Exception ex2)
                                                {
                                                    Logger.AddMessage(ex2);
                                                }
                                        }
                                    }

                                }
                                // The current connect is added under its plain name. If that key
                                // is already taken, Add throws and the catch below stores the
                                // connect under a suffixed name instead.
                                if (ppoint.CurentConnect != null && !find_coonenct)
                                    collection_children.Add(ppoint.CurentConnect.DisplayName, ppoint.CurentConnect);
                            }
                            catch
                            {
                                // Any failure in the search still leaves the current connection in
                                // the list. The names collected before the failure are kept, and a
                                // repeated name gets a suffix as above.
                                if (ppoint.CurentConnect != null && !collection_children.ContainsValue(ppoint.CurentConnect))
                                    for (int i_c = 1; i_c < 10000; i_c++)
                                    {
                                        string name_connect = i_c > 1 ? ppoint.CurentConnect.DisplayName + "_" + i_c.ToString() : ppoint.CurentConnect.DisplayName;
                                        if (!collection_children.ContainsKey(name_connect))
                                        {
                                            collection_children.Add(name_connect, ppoint.CurentConnect);
                                            break;
                                        }
                                    }
                            }
                            // The base descriptor is wrapped for ppoint, and its converter is
                            // replaced by one built from the name table.
                            TypeConverter convrt = new SortedListStringConvertor(collection_children);
                            ProvaiderDescript i_connect_point = new ProvaiderDescript(typeof(PointNode), ppoint, descriptor);
                            i_connect_point.SetNewConverter(convrt);
                            res.Add(i_connect_point);
                            break;

                        case NameProperty.ConnectConfigPoint:
                            System.Collections.Hashtable config_connect = new System.Collections.Hashtable();

                            // Without a current connect the table stays completely empty; not even
                            // the placeholder is added.
                            if (ppoint.CurentConnect != null)
                            {
                                
                                config_connect.Add(Resources.NotDefined, null);
                                // The current connect's children are its configurations. Each
                                // child is cast to ConnectConfigNode and gets the same name_N
                                // suffixes as in the connect list.
                                foreach (NodeConfig nconnect in ppoint.CurentConnect.ChildNod)
                                {
                                    ConnectConfigNode node_connect = (ConnectConfigNode)nconnect;

                                    for (int i_c = 1; i_c < 10000; i_c++)
                                    {
                                        string name_connect = i_c > 1 ? node_connect.DisplayName + "_" + i_c.ToString() : node_connect.DisplayName;

                                        if (!config_connect.ContainsKey(name_connect))
                                        {
                                            config_connect.Add(name_connect, node_connect);
                                            break;
                                        }
                                    }
                                }
                            }
                            TypeConverter config_convrt = new SortedListStringConvertor(config_connect);
                            ProvaiderDescript will_difine_s_cc = new ProvaiderDescript(typeof(PointNode), ppoint, descriptor);
                            will_difine_s_cc.SetNewConverter(config_convrt);
                            res.Add(will_difine_s_cc);
                            break;

                        case NameProperty.DevicePoint:
                            System.Collections.Hashtable source_deviceg = new System.Collections.Hashtable();
                            // Empty while the point has no configuration node; otherwise the
                            // placeholder comes first.
                            if (ppoint.CurrentConfigNode != null)
                            {
                                source_deviceg.Add(Resources.NotDefined, null);
                                foreach (DeviceNode deviceg in ppoint.CurrentConfigNode.Devices)
                                {
                                    try
                                    {
                                        // A duplicate device name makes Hashtable.Add throw, and
                                        // the catch then tries "name (1)", "name (2)" and so on up
                                        // to "name (999)", logging each further collision.
                                        // Example: two devices named Meter become Meter and Meter
                                        // (1). Unlike the connect lists, this suffix starts at 1
                                        // and uses parentheses.
                                        source_deviceg.Add(deviceg.DisplayName, deviceg);
                                    }
                                    catch
                                    {
                                        for (int i = 1; i < 1000; i++)
                                            try
                                            {
                                                source_deviceg.Add(deviceg.DisplayName + " (" + i.ToString() + ")", deviceg);
                                                break;
                                            }
                                            catch (Exception ex)
                                            {
                                                Logger.AddMessage(ex);
                                            }
                                    }
                                }
                            }

                            TypeConverter convrt1 = new SortedListStringConvertor(source_deviceg);
                            ProvaiderDescript will_difine_s = new ProvaiderDescript(typeof(PointNode), ppoint, descriptor);
                            will_difine_s.SetNewConverter(convrt1);
                            res.Add(will_difine_s);
                            break;

                        case NameProperty.ParametrDevicePoint:
                            // Names and parameters are kept in two parallel lists, so the name at
                            // index k belongs to the parameter at index k. Unlike the hash tables
                            // above, these lists allow repeated names.
                            System.Collections.Generic.List<String> collection_string = new System.Collections.Generic.List<String>();
                            System.Collections.Generic.List<DeviceParametr> parametrs_collection = new System.Collections.Generic.List<DeviceParametr>();

                            if (ppoint.CurrentDevice != null)
                            {
                                collection_string.Add(Resources.NotDefined);
                                parametrs_collection.Add(null);
                                foreach (DeviceParametr dev_parametr in ppoint.CurrentDevice.Parameters)
                                {
                                    // A parameter is offered if it is visible and readable for at
                                    // least one data kind, or if it is already bound to any point.
                                    // Because && binds tighter than ||, a bound parameter is
                                    // listed even when it is hidden or readable for no data kind.
                                    if (dev_parametr.Type.IsVisibleParametr && (dev_parametr.Type.CurrentDataRead || dev_parametr.Type.HalfHourDataRead
                                       || dev_parametr.Type.HourDataRead || dev_parametr.Type.DayDataRead || dev_parametr.Type.MonthDataRead || dev_parametr.Type.JournalDataRead)
                                       || dev_parametr.PointNod != null)
                                    {
                                        string name_point = dev_parametr.DepthName;
                                        // A parameter bound to a different point gets the
                                        // used-point text appended; the point's own parameter
                                        // keeps its plain name.
                                        if (dev_parametr.PointNod != null && dev_parametr != ppoint.Deviceparametr)
                                            name_point += Resources.IsUsedPoint;
                                        collection_string.Add(name_point);
                                        parametrs_collection.Add(dev_parametr);
                                    }
                                }
                            }

                            string[] mass_strs = collection_string.ToArray();
                            object [] mass_dev = parametrs_collection.ToArray();

                            TypeConverter convrt2 = new SortedListStringConvertor(mass_strs, mass_dev);
                            // Only this row passes the base descriptor's attributes to
                            // ProvaiderDescript, after copying them from the AttributeCollection
                            // into an Attribute array.
                            Attribute[] atrebutes = new ArrayList(descriptor.Attributes).ToArray(typeof(Attribute)) as Attribute[];
                            ProvaiderDescript will_difine_sdp = new ProvaiderDescript(typeof(PointNode), ppoint, descriptor, atrebutes);
                            will_difine_sdp.SetNewConverter(convrt2);
                            res.Add(will_difine_sdp);
                            break;

                    }

                }

                return res;


        }

        /// <summary>
        /// A read-only string row showing where the point sits. It shows the owner node's name,
        /// prefixed by the owner's parent name when that parent is a place. Its caption and help
        /// text come from the CommentDescriptAttr on NameProperty.PlacePoint.
        /// </summary>
        private sealed class PlacePointDescriptor : TypeConverter.SimplePropertyDescriptor
        {

            /// <summary>
            /// The point this row describes. GetValue reads this field and ignores its component
            /// argument.
            /// </summary>
            PointNode value_place;
            /// <summary>
            /// A reused buffer, cleared at the start of each GetValue call.
            /// </summary>
            private System.Text.StringBuilder sb;
            private CommentDescriptAttr pd; 

            public PlacePointDescriptor(PointNode value_class) : 
                base(typeof(BDConfigTepl.PointNode), NameProperty.PlacePoint.ToString(), typeof(string))
            {
                value_place = value_class;
                sb = new System.Text.StringBuilder();
                // Looked up once per descriptor. DisplayName and Description both read it, so the
                // PlacePoint enum member needs a CommentDescriptAttr.
                pd=NodeConfig.GetAttributeIsEnum(typeof(NameProperty), NameProperty.PlacePoint, typeof(CommentDescriptAttr)) as CommentDescriptAttr ;


            }


            public override string DisplayName
            {
                get
                {
                    return pd.Description;
                }
            }
            public override string Description
            {
                get
                {
                    return pd.Comment;
                }
            }
            public override string Category
            {
                get
                {
                    return Resources.StructingPoint;
                }
            }



            /// <summary>
            /// Example: an owner named Floor 2 whose parent place is Building 1 gives "Building 1
            /// Floor 2". With a parent that is not a place it gives "Floor 2", and with no owner it
            /// gives the undefined-place text.
            /// </summary>
            public override object GetValue(object component)
            {
                   if (value_place.NodeOwnerConnects == null) return Resources.UndefinedPlace;
                    sb.Clear();
                    if (value_place.NodeOwnerConnects.ParentNode != null && value_place.NodeOwnerConnects.ParentNode.typ == NodeConfig .TypeNodeConfig .Place)
                     {
                        sb.Append(value_place.NodeOwnerConnects.ParentNode.DisplayName);
                        sb.Append(' ');
                    }
                        sb.Append(value_place.NodeOwnerConnects.DisplayName);
                    return sb.ToString();
                
            }
            /// <summary>
            /// IsReadOnly is true, and a direct call throws NotImplementedException.
            /// </summary>
            public override void SetValue(object component, object value)
            {
                throw new NotImplementedException();
            }
            public override bool IsReadOnly
            {
                get
                {
                    return true;
                }
            }



        }

    }

    /// <summary>
    /// Атрибут, указывающий, что коннект может быть использован типа подключения.
    /// </summary>
    public class PropertyTypeConnectAttribute : Attribute
    {
        /// <summary>
        /// Holds the connect types given where the attribute is applied. With no arguments,
        /// SupportConnect returns false for every type.
        /// </summary>
        private List<ConnectType.enTypeConnect> cansupconnect = new List<ConnectType.enTypeConnect>();
        public PropertyTypeConnectAttribute(params ConnectType.enTypeConnect[] supported_connects)
	    {
            cansupconnect.AddRange(supported_connects);
	    }
        /// <summary>
        /// A plain membership test over the listed types; duplicates in the list change nothing.
        /// </summary>
        public bool SupportConnect(BDConfigTepl.ConnectType.enTypeConnect test_val)
        {
            return cansupconnect.Contains(test_val);
        }


    }

    /// <summary>
    /// Атрибут, указывающий,  коннект может быть использован с интерфейсом. Добавляется в описание свойства.
    /// </summary>
  public class PropertyTypeIntefaceAttribute : System.Attribute 
    {
        /// <summary>
        /// Set at construction and exposed read-only through TypeInterface.
        /// </summary>
        private USPDNode.enTypeInterface inter;
        public PropertyTypeIntefaceAttribute(USPDNode .enTypeInterface typeInterface)
        {
            inter = typeInterface;
        }

        public USPDNode.enTypeInterface TypeInterface
        {
            get
            {
                return inter;
            }
            
        }
    }




}
