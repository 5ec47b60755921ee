/*
 * Top-level node for a list of configuration databases. AddBase wraps a BDInfo in a new BDNode,
 * adds it as a child and returns it, and ClearBase empties the child list directly.
 */
using System.ComponentModel;
using ConvertorsEdit;

namespace BDConfigTepl
{
    [TypeConverterAttribute(typeof(BDsConvertor))]
    public class BDsNode : NodeConfig
    {
        public BDsNode()
            : base(TypeNodeConfig.BDs)
        {
            id = 0;
        }

        public void ClearBase()
        {
            m_Childs.Clear();
        }

        public BDNode AddBase(BDInfo bdinfo)
        {
            BDNode bd = new BDNode(bdinfo);
            AddChild(bd);

            return bd;
        }

        public override void Sort()
        {
            SortChilds();
        }
    }
}
