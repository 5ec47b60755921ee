/*
 * Copies a place subtree from a pattern and rebuilds, around the copy, the connection chain that
 * its resource parameters were bound to. The constructor clones the pattern place and pairs the
 * pattern's and the clone's resource parameters by index. It passes them to SetBindingParametr,
 * which for each bound parameter mirrors any missing ancestor places. It then finds or creates the
 * matching connects group or USPD, connect, connect configuration, device and device parameter
 * under the mirrored place, and binds the copy's parameter to it. RootNode ends at the topmost
 * ancestor of the copy, which may be a place created during binding.
 */
using System;

namespace BDConfigTepl.Patern
{
    public class PaternPlaces
    {
        /// <summary>
        /// The copied place. WorkerPaternPlace compares it with RootNode to decide how many levels
        /// the pattern spans.
        /// </summary>
        public NodeConfig SelectNode = null;
        /// <summary>
        /// Topmost node above the copy after binding. It equals SelectNode when binding created no
        /// ancestors.
        /// </summary>
        public Assessment.Node RootNode = null;
        public NodeConfig NewNode = null;
        public PaternPlaces(Assessment.Node EtalonNod)
        {
           // Working on a clone leaves the pattern place unchanged, and both trees are read below
           // so their parameters can be paired.
           Assessment.Node node=EtalonNod.Clone() as Assessment.Node;
            RootNode = node;
            SelectNode = node;
            Assessment.ResourceParameter[] EtalonParams = Utils.Navigator.GetResParamFromPlace(EtalonNod, true);
            // Both arrays come from the same traversal with the same flag, so index i in one names
            // the matching parameter in the other.
            Assessment.ResourceParameter[] nparams = Utils.Navigator.GetResParamFromPlace(node, true);
            SetBindingParametr(EtalonParams, nparams);

            // Binding can hang the clone under newly created copies of the pattern's ancestors, so
            // the root is looked up only afterwards. For example, a clone two levels below its
            // connection owner ends with RootNode two levels up.
            Assessment.Node n = node;
            while (n.ParentNode != null)
            {
                n = n.ParentNode as Assessment.Node;
            }
            RootNode = n;
        }

        /// <summary>
        /// Binds each new parameter to the device parameter its pattern counterpart uses, creating
        /// whatever part of the connection chain is missing in the new tree. newParams must be at
        /// least as long as etalonParams and in the same order. Each lookup runs before any
        /// creation, so parameters sharing one device reuse one connect, configuration and device.
        /// The result is true whenever the method completes.
        /// </summary>
        public static bool SetBindingParametr(Assessment.ResourceParameter[] etalonParams, Assessment.ResourceParameter[] newParams)
        {

            for (int i = 0; i < etalonParams.Length; i++)
            {
                Assessment.ResourceParameter res_etolon = etalonParams[i];
                // Pattern parameters with no bound device parameter are skipped, so the paired new
                // parameter stays as it is.
                if (res_etolon.PointNod.Deviceparametr != null)
                {
                    ConnectNode connectNode = null;
                    ConnectConfigNode connectConfigNode = null;
                    DeviceNode deviceNode = null;
                    Assessment.ResourceParameter parametr = newParams[i];
                    Assessment.Node node_e = res_etolon.ParentResourceGroup.ParentResource.ParentNod;
                    Assessment.Node node_new = parametr.ParentResourceGroup.ParentResource.ParentNod;
                    DeviceParametr deviceParametr = null;
                    // The place that owns the pattern connection sits two levels above the
                    // connect, as the parent of the connects group or USPD holding it. It must be
                    // the parameter's place or one of its ancestors for the walk below to stop.
                    Assessment.Node nodeBase = res_etolon.PointNod.Deviceparametr.Device.ParentConfigNode.ParentConnect.ParentNode.ParentNode as Assessment.Node;
                    ConnectNode connode_e = res_etolon.PointNod.Deviceparametr.Device.ParentConfigNode.ParentConnect;
                    ConnectConfigNode congig_e = res_etolon.PointNod.Deviceparametr.Device.ParentConfigNode;
                    DeviceNode device_e = res_etolon.PointNod.Deviceparametr.Device;
                    // Climbs both trees in step, so node_new ends at the new-tree place that
                    // matches nodeBase.
                    while (node_e != nodeBase)
                    {
                        node_e = node_e.ParentNode as Assessment.Node;
                        if (node_new.ParentNode == null)
                        {
                            // Where the new chain ends early, a place with the pattern ancestor's
                            // name, comment and type is created above it. This makes the new tree
                            // mirror the pattern's shape up to nodeBase.
                            Assessment.Node nodeofused = new Assessment.Node(node_e.NamePlace, node_e.Comment, node_e.TypePlace);
                            nodeofused.AddChild(node_new);
                        }
                        node_new = node_new.ParentNode as Assessment.Node;
                    }
                    NodeConfig[] childcl_A = null;
                    NodeConfig childN_A = null;
                    // The connection's parent is expected to be either a connects group or a USPD.
                    // These two branches pick the container to search.
                    if (connode_e.ParentNode.NodeType == NodeConfig.TypeNodeConfig.Connects)
                    {
                        if (node_new.Connects == null)
                        {
                            node_new.AddConnectionGroup(true);
                        }
                        childcl_A = node_new.Connects.ChildNod;
                        childN_A = node_new.Connects;
                    }

                    if (connode_e.ParentNode.NodeType == NodeConfig.TypeNodeConfig.USPD)
                    {
                        USPDNode UsNodeExit = null;
                        // An equal USPD already on the place is reused. Otherwise one is added,
                        // and CopyConnectProperty is called on the pattern USPD with the new one.
                        if (node_new.Uspds.Length > 0)
                        {
                            foreach (USPDNode USP in node_new.Uspds)
                            {
                                if (Utils.Comparison.EqualsConfigNode(USP, connode_e.ParentNode))
                                {
                                    childcl_A = USP.Connects;
                                    childN_A = USP;
                                    UsNodeExit = USP;
                                    break;
                                }
                            }
                        }
                        if (UsNodeExit == null)
                        {
                            UsNodeExit = node_new.AddUSPD();
                            USPDNode usNode = connode_e.ParentNode as USPDNode;
                            usNode.CopyConnectProperty(UsNodeExit);
                        }
                        childcl_A = UsNodeExit.Connects;
                        childN_A = UsNodeExit;
                    }

                    foreach (ConnectNode itemClone in childcl_A)
                    {
                        if (Utils.Comparison.EqualsConfigNode(itemClone, connode_e))
                        {
                            connectNode = itemClone;
                            break;
                        }
                    }
                    if (connectNode == null)
                    {
                        connectNode = new ConnectNode(connode_e.Type.ParentTypesConnect.ParentDictonary, (ConnectType.enTypeConnect)connode_e.Type.id);
                        connectNode.Name = connode_e.Name;
                        childN_A.AddChild(connectNode);
                    }
                    foreach (ConnectConfigNode item_e in connectNode.ChildNod)
                    {
                        if (Utils.Comparison.EqualsConfigNode(item_e, congig_e))
                        {
                            connectConfigNode = item_e;
                            break;
                        }
                    }
                    if (connectConfigNode == null)
                    {
                        // A new configuration takes the pattern's connection object, read period,
                        // read times, repeat count and name.
                        connectConfigNode = connectNode.NewCongiguration();
                        connectConfigNode.ObjectConnectConfig = congig_e.ObjectConnectConfig;
                        connectConfigNode.ReadPeriod = congig_e.ReadPeriod;
                        connectConfigNode.ReadTimes = congig_e.ReadTimes;
                        connectConfigNode.RepeatErrorRead = congig_e.RepeatErrorRead;
                        connectConfigNode.Name = congig_e.Name;
                    }
                    foreach (DeviceNode item in connectConfigNode.Devices)
                    {
                        if (Utils.Comparison.EqualsConfigNode(item, device_e))
                        {
                            deviceNode = item;
                            break;
                        }
                    }
                    if (deviceNode == null)
                    {
                        deviceNode = connectConfigNode.NewDevice(device_e.Type.id);
                        deviceNode.Numbe = device_e.Numbe;
                        // Every additional property key on the pattern device is copied by key, so
                        // the new device must carry the same keys.
                        foreach (PropertysDevices.PropertyDevBase.enAdditionPropDev key in device_e.PropertyDevice.Keys)
                        {
                            deviceNode.PropertyDevice[key].Value = device_e.PropertyDevice[key].Value;
                        }
                    }
                    foreach (DeviceParametr par in deviceNode.Parameters)
                    {
                        // Device parameters are matched by type id alone, and the first match
                        // wins. If none matches, the new resource parameter keeps whatever binding
                        // it had.
                        if (par.Type.id == res_etolon.PointNod.Deviceparametr.Type.id)
                        {
                            deviceParametr = par;
                            break;
                        }
                    }
                    if (deviceParametr != null)
                    {
                        parametr.PointNod.SelectDeviceParametr = deviceParametr;
                    }
                }
            }
            return true;
        }
    }
}
