/*
 * Bundles a name, a description, an icon and a node array for one view list. The constructor
 * stores each argument as given, nulls included, and the get-only properties return them
 * unchanged.
 */
using System.Drawing;

namespace BDConfigTepl
{
    /// <summary>
    /// Именованный список узлов, который узел отдаёт для просмотра (NodeConfig.GetListView).
    /// </summary>
    public class ViewListObject
    {
        public ViewListObject(string name, string description, Image icon, NodeConfig[] nodes)
        {
            Name = name;
            Description = description;
            Icon = icon;
            Nodes = nodes;
        }

        public string Name { get; }

        public string Description { get; }

        public Image Icon { get; }

        public NodeConfig[] Nodes { get; }
    }
}
