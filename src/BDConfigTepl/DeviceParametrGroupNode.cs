/*
 * Builds a tree of device parameter groups. The second constructor copies the id and display name
 * from a cached group, then adds children recursively: a child group node for each nested group
 * and a DeviceParametr for each parameter, all bound to the same device. ParentDevice climbs the
 * ancestors to the nearest DeviceNode, while ParentGroup looks only at the direct parent. Loading
 * stores the connection and delegates to the children, and the group adds no XML content of its
 * own.
 */
using ConvertorsEdit;
using Storgs;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;

namespace BDConfigTepl
{
    /// <summary>
    /// Группа параметров устройства
    /// </summary>
    [TypeConverter(typeof(NodeConverterBase))]

    public class DeviceParametrGroupNode: NodeConfig 
    {
        /// <summary>
        /// КОнструктор
        /// </summary>
        public DeviceParametrGroupNode(): base(NodeConfig.TypeNodeConfig.GroupParamDevice)
        {
            id = 0;           
        }

        /// <summary>
        /// КОнструктор
        /// </summary>
        ///  <param name="grpar">Группы параметров из кеша</param>
        ///  <param name="device">Устройство</param>
        public DeviceParametrGroupNode(Dictionary.TypeDeviceParameterGroup grpar, DeviceNode device) : this()
        {
            // A null cache group leaves the node with id 0 from the parameterless constructor and
            // no children, without throwing.
            if (grpar == null) return;

            id = grpar.id;
            displayname = grpar.DisplayName;

            foreach(var p in grpar.GroupsParametr)
            {
                // Recursion follows the cached hierarchy, and every nested group receives the same
                // device, so each level of the cache becomes one more level of child nodes.
                AddChild(new DeviceParametrGroupNode(p, device));
            }
            foreach(var p in grpar.Parametrs)
            {
                AddChild(new DeviceParametr(p, device));
            }
        }


        /// <summary>
        /// Родительский узел устройство
        /// </summary>
        public DeviceNode ParentDevice
        {
            get
            {
                NodeConfig parent = ParentNode;

                // The loop climbs through any number of intermediate groups. For device, group,
                // group, the inner group reaches the device after two steps, and a node not placed
                // under any device yields null.
                while (parent != null)
                {
                    DeviceNode retNode = parent as DeviceNode;

                    if (retNode != null) return retNode;

                    parent = parent.ParentNode;
                }

                return null;
            }

        }

        /// <summary>
        /// Родительскя группа параметров
        /// </summary>
        public DeviceParametrGroupNode ParentGroup
        {
            // Unlike ParentDevice, this returns null when the direct parent is a device or any
            // node that is not a group.
            get { return ParentNode as DeviceParametrGroupNode; }
        }

        /// <summary>
        /// Получение данных по корневым узлам
        /// </summary>
        /// <param name="bdconnect">Сщздание подключения</param>
        /// <returns>Результат получения данных</returns>
        public override StorageResponce GetNodeBase(ConnectBDConfig bdconnect)
        {
            if (bdconnect == null)
            {
                return StorageResponce.ErrorData;
            }

            _BDConnect = bdconnect;

            // Any stops at the first child whose load is not a good response, so the remaining
            // children are not loaded; an empty child list counts as success.
            if (ChildNod.Any(e => !StorageResponceSuccesHelper.IsGoodResponce(e.GetNodeBase(bdconnect))))
            {
                return StorageResponce.ErrorData;
            }

            return StorageResponce.Success;
        }


        /// <summary>
        /// Returns the given node unchanged, so this group writes nothing of its own into the XML.
        /// </summary>
        protected override XmlNode CreateXMLnod(XmlNode xmlnod)
        {
            return xmlnod;
        }
    }
}
