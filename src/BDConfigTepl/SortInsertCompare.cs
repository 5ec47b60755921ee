/*
 * Orders configuration nodes by where their node type sits in a fixed list. Sorting a collection
 * with this comparer groups nodes by kind in the listed sequence. Nodes of the same type compare
 * equal, and the sort algorithm alone decides their relative order.
 */
using System;
using System.Collections;

namespace BDConfigTepl
{
    /// <summary>
    /// Сравнение узлов конфигурации по порядку типов узлов
    /// </summary>
    public class SortInsertCompare : IComparer
    {
        /// <summary>
        /// The position in this array is the sort key. A type missing from it, such as
        /// TaskParametr, gets index -1 and sorts before every listed type.
        /// </summary>
        NodeConfig.TypeNodeConfig[] m_sortOrder = new NodeConfig.TypeNodeConfig[]
        {
            NodeConfig.TypeNodeConfig.PlaceType,
            NodeConfig.TypeNodeConfig.PropertyTypePlace,
            NodeConfig.TypeNodeConfig.Place,
            NodeConfig.TypeNodeConfig.AssessmentAdditionProperty,
            NodeConfig.TypeNodeConfig.SensorType,
            NodeConfig.TypeNodeConfig.PatternContingency,
            NodeConfig.TypeNodeConfig.BaseAnalytics,
            NodeConfig.TypeNodeConfig.ParametrRes,
            NodeConfig.TypeNodeConfig.ContingencyNode,
            NodeConfig.TypeNodeConfig.UserGroupIASKUE,
            NodeConfig.TypeNodeConfig.UserIASKUE,
            NodeConfig.TypeNodeConfig.TaskItem,
            NodeConfig.TypeNodeConfig.USPD,
            NodeConfig.TypeNodeConfig.Connect,
            NodeConfig.TypeNodeConfig.ConnectConfig,
            NodeConfig.TypeNodeConfig.Device,
            NodeConfig.TypeNodeConfig.ParametrDevice,
            NodeConfig.TypeNodeConfig.Point,
            NodeConfig.TypeNodeConfig.PropertySecodDivace,
            NodeConfig.TypeNodeConfig.FirstDev,
            NodeConfig.TypeNodeConfig.PropertyFistSensor,
            NodeConfig.TypeNodeConfig.Starter,
            NodeConfig.TypeNodeConfig.ArhivSettings,
            NodeConfig.TypeNodeConfig.LogSettings,
            NodeConfig.TypeNodeConfig.USPDArhivPoint,
            NodeConfig.TypeNodeConfig.ResourseType,
            NodeConfig.TypeNodeConfig.TypeParametrRes,
            NodeConfig.TypeNodeConfig.DevicePatternContingency,
            NodeConfig.TypeNodeConfig.DeviceContingencyCode,
            NodeConfig.TypeNodeConfig.DeviceType,
            NodeConfig.TypeNodeConfig.ParametrDeviceType
        };

        public SortInsertCompare()
        {
        }

        public int Compare(object x, object y)
        {
            // Both arguments must be NodeConfig instances. Any other object throws
            // InvalidCastException, and a null argument fails when NodeType is read.
            NodeConfig nodeX = (NodeConfig)x;
            NodeConfig nodeY = (NodeConfig)y;
            int indexX = Array.IndexOf<NodeConfig.TypeNodeConfig>(m_sortOrder, nodeX.NodeType);
            int indexY = Array.IndexOf<NodeConfig.TypeNodeConfig>(m_sortOrder, nodeY.NodeType);
            // The indexes lie between -1 and 30, so the difference cannot overflow. PlaceType (0)
            // against Device (15) gives -15, so PlaceType comes first.
            return indexX - indexY;
        }
    }
}
