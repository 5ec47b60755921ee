/*
 * Binds one resource parameter of a place to one device parameter and keeps the path to it: the
 * owning place, connect, connect configuration and device. The editable properties cascade
 * downward. Choosing a place selects its first reachable connect, a connect selects its first
 * configuration, a configuration selects its first device, and a device clears the chosen
 * parameter. SelectDeviceParametr unbinds any other point holding the chosen parameter, sets the
 * back link DeviceParametr.PointNod, and for points with a positive id moves the point in or out
 * of the delete list. A bypass flag turns the cascading setters into plain field stores.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;

namespace BDConfigTepl
{
    [TypeConverter(typeof(ConvertorsEdit.PointNodeConverter))]
    public class PointNode : NodeConfig
    {
        public const string CategoryPointNode = "Привязка параметра";
        Dictionary.DictionariesNode Diction = null;

        [TeplXmlSerialize(SearchByHash = true)]       
        private Assessment.Node ownerConnect=null;
        [TeplXmlSerialize(SearchByHash = true)]
        private ConnectNode conect=null;
        [TeplXmlSerialize(SearchByHash = true)]
        private ConnectConfigNode config=null;
        [TeplXmlSerialize(SearchByHash = true)]
        private DeviceNode device=null;
        [TeplXmlSerialize(ParentRef = true)]
        private Assessment.ResourceParameter resourceparameter;
        [TeplXmlSerialize(SearchByHash=true)]
        private DeviceParametr deviceparametr=null;
        /// <summary>
        /// Set while NodeOwnerConnects drives the cascade. This keeps CurrentDevice from raising
        /// its own DevicePoint event, so the PlacePoint event reports the change.
        /// </summary>
        private bool IgnoreAutoControllersChild=false;
        private bool IgnoreRecalculateParentConnectionsNodes = false;

       /// <summary>
       /// While this flag is on, Deviceparametr, CurentConnect, CurrentConfigNode and CurrentDevice
       /// store their value without cascading. SelectDeviceParametr does not check it.
       /// </summary>
       internal bool IsBypassingLinks()
        {
            return IgnoreRecalculateParentConnectionsNodes;
        }
        internal void SetBypassingLinks(bool value)
        {
            IgnoreRecalculateParentConnectionsNodes = value;
        }
        public PointNode() : base(TypeNodeConfig.Point)
        { }
        public PointNode(Dictionary.DictionariesNode diction)
            : base(TypeNodeConfig.Point)
        {
            Diction = diction;
        }

        /// <summary>
        /// The dictionary comes from the device parameter's type chain. Any failure there is logged
        /// and leaves Diction null.
        /// </summary>
        public PointNode(Assessment.ResourceParameter resourceparameter, DeviceParametr deviceparametr)
            : base(TypeNodeConfig.Point)
        {
            this.resourceparameter = resourceparameter;
            this.deviceparametr = deviceparametr;
            try
            {
                Diction = deviceparametr.Type.ParentDevice.ParentTypesDevice.ParentDictonary;
            }
            catch (Exception ex)
            {
                Logging.Logger.AddMessage(ex);
            }
        }
      
        /// <summary>
        /// Diction is looked up only when the parameter type belongs to a resource group type.
        /// Failures are logged.
        /// </summary>
        public PointNode(Assessment.ResourceParameter resourceparameter) : base(TypeNodeConfig.Point)
        {
            this.resourceparameter = resourceparameter;
             try
            {
                if (resourceparameter.Type.ParentTypeResourceGroup != null)
                {
                    Diction = resourceparameter.Type.ParentTypeResourceGroup.ParentTypeResource.ParentTypesResource.ParentDictonary;
                }
            }
            catch (Exception ex)
            {
                Logging.Logger.AddMessage(ex);
            } 
        }

        public Assessment.ResourceParameter ResourceParameter
        {
            get
            {
                return resourceparameter;
            }
            set
            {
                resourceparameter = value;               
            }
        }

        /// <summary>
        /// Sets the device parameter and fills the owner place, connect, configuration and device
        /// from it, without raising change events or touching the delete list. The device comes
        /// from the parameter's group when it has one. The owner is the USPD's place when the
        /// connect hangs on a USPD, otherwise the place of its connects group.
        /// </summary>
        public DeviceParametr Deviceparametr
        {
            get => deviceparametr;
            set
            {
                if (IsBypassingLinks() == true)
                {
                    deviceparametr = value;
                    return;
                }
                if (value == deviceparametr)
                    return;

                if (value != null)
                {
                    DeviceNode device_t;
                    if(value.ParentGroup==null)
                        device_t = value.Device;
                    else device_t= value.ParentGroup.ParentDevice;
                    if (device_t.ParentConfigNode.ParentConnect.USPD == null)
                        ownerConnect = device_t.ParentConfigNode.ParentConnect.ParentConnects.ParentPlaceNode;
                    else
                        ownerConnect = device_t.ParentConfigNode.ParentConnect.USPD.ParentPlaceNode;
                    conect = device_t.ParentConfigNode.ParentConnect;
                    config = device_t.ParentConfigNode;
                    device = device_t;
                }

                deviceparametr = value;
                 
               if (deviceparametr != null) 
                {
                    deviceparametr.PointNod = this;
                }
            }
        }

        /// <summary>
        /// Builds a path of place, resource, resource group and parameter names joined by a
        /// separator text. A fixed text is shown when no resource parameter is set.
        /// </summary>
        public override string DisplayName => resourceparameter != null ?
                    resourceparameter.ParentResourceGroup.ParentResource.ParentNod.DisplayName + StringDecryptor.GetString(-1711335076) + resourceparameter.ParentResourceGroup.ParentResource.DisplayName + StringDecryptor.GetString(-1711335076) + resourceparameter.ParentResourceGroup.DisplayName + StringDecryptor.GetString(-1711335076) + resourceparameter.DisplayName : StringDecryptor.GetString(-1711309399);

        [ConvertorsEdit.AtrebuteTaget((int)PropertyNames.NameProperty.PlacePoint), System.ComponentModel.Category(CategoryPointNode)]
        public Assessment.Node NodeOwnerConnects
        {
            // Returns the cached owner, or searches upward from the parameter's place for the
            // first place with connections and caches it. For example, a place whose parent holds
            // the connections resolves to that parent. The result is null when no such place
            // exists, and the search needs a resource parameter.
            get
            {
                if (ownerConnect != null)
                    return ownerConnect;

                else
                {
                    Assessment.Node findNod = resourceparameter.ParentResourceGroup.ParentResource.ParentNod;
                    while (findNod != null)
                    {
                        if (findNod.IsExistConnections == true)
                        {
                            ownerConnect = findNod;
                            return ownerConnect;
                        }
                        findNod = findNod.ParentNode as Assessment.Node;
                    }
                }
                return null;
            }
            set
            {
                if (value != ownerConnect)
                {
                    // Clearing the place clears the connect chain down to the device parameter
                    // with the DevicePoint event suppressed, then reports a single PlacePoint
                    // change.
                    if (value == null)
                    {
                        IgnoreAutoControllersChild = true;
                        try
                        {
                            CurentConnect = null;
                        }
                        catch (Exception ex)
                        {
                            Logging.Logger.AddMessage(ex);
                        }

                        IgnoreAutoControllersChild = false;
                        ownerConnect = null;
                        PropertyChangeArg argNull = new PropertyChangeArg((int)PropertyNames.NameProperty.PlacePoint, value, false, true, false);
                        OnChangProperty(argNull);
                        return;
                    }

                    // Climbs from the chosen place, stopping at a node of type BD, to the first
                    // place with at least one connect. That connect is selected, which picks its
                    // first configuration and device. The chosen place itself, not the ancestor
                    // found, is stored as owner.
                    NodeConfig n = value;
                    while (n != null && n.NodeType != TypeNodeConfig.BD)
                    {
                        Assessment.Node nNode = n as Assessment.Node;
                        if ((nNode != null) && (nNode.Connects != null) && (nNode.Connects.Count > 0))
                        {
                            IgnoreAutoControllersChild = true;
                            try
                            {
                                CurentConnect = nNode.Connects[0];

                                ownerConnect = value;
                                PropertyChangeArg arg2 = new PropertyChangeArg((int)PropertyNames.NameProperty.PlacePoint, value, false, true, false);
                                OnChangProperty(arg2);

                            }
                            catch (Exception ex)
                            {
                                // A failure in the cascade is logged. In that case the owner is
                                // not updated and no PlacePoint event is raised.
                                Logging.Logger.AddMessage(ex);
                            }
                            IgnoreAutoControllersChild = false;
                            return;
                        }
                        else
                            n = n.ParentNode as NodeConfig;
                    }

                    // No place up the chain has connections, so the connect is cleared with
                    // DevicePoint events allowed, and the place is still stored as owner.
                    CurentConnect = null;
                    ownerConnect = value;
                    PropertyChangeArg arg3 = new PropertyChangeArg((int)PropertyNames.NameProperty.PlacePoint, value, false, true, false);
                    OnChangProperty(arg3);
                    IgnoreAutoControllersChild = false;
                }
            }
        }

        [ConvertorsEdit.AtrebuteTaget((int)PropertyNames.NameProperty.ConnectPoint), System.ComponentModel.Category(CategoryPointNode)]
        public ConnectNode CurentConnect
        {
            // A new connect selects its first child as configuration, or none when the connect is
            // null or empty. The field is stored before the cascade.
            get => conect; set
            {
                if (IsBypassingLinks() == true)
                {
                    conect = value;
                    return;
                }
                if (conect != value)
                {
                    conect = value;
                    if (value == null)
                    {                       
                        CurrentConfigNode = null;
                        return;
                    }
                    if (value.Count == 0)
                    {
                        CurrentConfigNode = null;
                        return;
                    }
                    CurrentConfigNode = value[0] as ConnectConfigNode;
                }

            }
        }
       
        [ConvertorsEdit.AtrebuteTaget((int)PropertyNames.NameProperty.ConnectConfigPoint), System.ComponentModel.Category(CategoryPointNode)]
        public ConnectConfigNode CurrentConfigNode
        {
            // A new configuration selects its first device, or none when it has no devices.
            get => config; set
            {
                if (IsBypassingLinks() == true)
                {
                    config = value;
                    return;
                }

                if (config != value)
                {
                    config = value;
                    if (value == null)
                    {
                        CurrentDevice = null;
                        return;
                    }
                    if (value.Devices.Length == 0)
                    {
                        CurrentDevice = null;
                        return;
                    }
                    CurrentDevice = value.Devices[0];                 
                }
            }
        }

        [ConvertorsEdit.AtrebuteTaget((int)PropertyNames.NameProperty.DevicePoint), System.ComponentModel.Category(CategoryPointNode)]
        public DeviceNode CurrentDevice
        {
            // Any change of device drops the chosen parameter, so the point must then be bound
            // again to a parameter of the new device.
            get => device; set
            {
                if (IsBypassingLinks() == true)
                {
                    device = value;
                    return;
                }

                if (device != value)
                {
                    device = value;
                    if (value == null)
                    {
                        SelectDeviceParametr = null;
                        if (IgnoreAutoControllersChild == false)
                        {
                            PropertyChangeArg arg = new PropertyChangeArg((int)PropertyNames.NameProperty.DevicePoint, value, false, true, false);
                            OnChangProperty(arg);
                        }
                        return;
                    }
                    else
                    {
                        SelectDeviceParametr = null;
                        if (IgnoreAutoControllersChild == false)
                        {
                            PropertyChangeArg arg = new PropertyChangeArg((int)PropertyNames.NameProperty.DevicePoint, value, false, true, false);
                            OnChangProperty(arg);
                        }
                    }

                }
            }
        }

        [ConvertorsEdit.AtrebuteTaget((int)PropertyNames.NameProperty.ParametrDevicePoint), System.ComponentModel.Category(CategoryPointNode)]
        public DeviceParametr SelectDeviceParametr
        {
            // Rebinds the point. An unchanged value has no effect.
            get => deviceparametr; set
            {
                if (deviceparametr != value)
                {
                    // The old parameter loses its back link. A point with a positive id that had
                    // no parameter is taken off the delete list, because it is about to be bound
                    // again.
                    if (deviceparametr != null)
                    {
                        deviceparametr.PointNod = null;
                    }
                    else if (id > 0)
                    {
                        Logging.Logger.AddMessage(StringDecryptor.GetString(-1711309496) + this.ToString());
                        _BDConnect.DeleteList.Remove(this);
                    }


                    if (value != null)
                    {
                        // A point already holding this parameter is unbound first. That unbinding
                        // puts it on the delete list if its id is positive.
                        if(value.PointNod!=null)
                            value.PointNod.SelectDeviceParametr = null;
                        // Device, configuration and connect fields are set straight from the
                        // parameter, not through their setters. No first-child cascade or
                        // DevicePoint event runs, and the owner place is not touched.
                        if (value.Device != null)
                            device = value.Device;
                        else
                            device = value.ParentGroup.ParentDevice;
                        config = device.ParentConfigNode;
                        conect = config.ParentConnect;
                    }
                    deviceparametr = value;
                    if (deviceparametr != null)
                    {
                        deviceparametr.PointNod = this;
                    }
                    else if (id > 0)
                    {
                        // Unbinding a point with a positive id queues it for deletion. For
                        // example, point 5 is added here when unbound, and removed again when a
                        // parameter is chosen later.
                        Logging.Logger.AddMessage(StringDecryptor.GetString(-1711309449) + this.ToString());
                        _BDConnect.DeleteList.Add(this);
                    }

                    // The change event and IsChanged are raised for every actual change, including
                    // clearing.
                    PropertyChangeArg arg = new PropertyChangeArg((int)PropertyNames.NameProperty.ParametrDevicePoint, value, false, true, false);
                    OnChangProperty(arg);

                    IsChanged = true;
                }
            }
        }
    }
}
