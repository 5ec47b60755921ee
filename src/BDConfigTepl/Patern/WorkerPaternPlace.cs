/*
 * Inserts a prepared PaternPlaces copy under a target node, where the copy is either a place or a
 * single resource. When the selection sits below the pattern root, the target's ancestor chain is
 * first checked to be deep enough. The selection is then cloned again, added under the target, and
 * its resource parameters are rebound through PaternPlaces.SetBindingParametr. On a failed check,
 * a message is kept for LastErrorInfo and false is returned. Any other selection type returns
 * false without a message.
 */
using System.Text;

namespace BDConfigTepl.Patern
{
    public class WorkerPaternPlace
    {
         private string info;
        public WorkerPaternPlace()
        {
            
        }

        /// <summary>
        /// Holds the message from the last failed insertion. Successful calls do not clear it.
        /// </summary>
        public string LastErrorInfo
        {
            get { return info; }
        }
        public bool IsertForPatern(Assessment.Node nod, PaternPlaces pat)
        {

            if (pat.SelectNode is Assessment.Node)
            {
                // When the selected place is the root itself, the prepared copy becomes NewNode
                // and is attached without a second clone.
                if (pat.RootNode == pat.SelectNode)
                {
                    pat.NewNode = pat.SelectNode as Assessment.Node;
                    nod.AddChild(pat.NewNode);
                }
                else
                {
                    Assessment.Node node_new = nod;
                    Assessment.Node node = pat.SelectNode as Assessment.Node;
                    // Steps from the selection up to the root and from the target upward in
                    // parallel. For example, a selection two levels below the root needs the
                    // target to have a parent, because that parent is checked before the second
                    // step.
                    do
                    {
                        if (node_new == null)
                        {
                            info = StringDecryptor.GetString(-1711309774);
                            return false;
                        }

                        node = node.ParentNode as Assessment.Node;
                        node_new = node_new.ParentNode as Assessment.Node;
                    } while (node != pat.RootNode);



                    pat.NewNode = pat.SelectNode.Clone() as Assessment.Node;
                    nod.AddChild(pat.NewNode);
                    Assessment.ResourceParameter[] oldparam = Utils.Navigator.GetResParamFromPlace(pat.SelectNode as Assessment.Node, true);
                    Assessment.ResourceParameter[] newparam = Utils.Navigator.GetResParamFromPlace(pat.NewNode as Assessment.Node, true);
                    Patern.PaternPlaces.SetBindingParametr(oldparam, newparam);
                }
                return true;
            }
            else if (pat.SelectNode is Assessment.Resource)
            {
                // A resource directly under the root needs no depth check. Otherwise the same walk
                // runs, and the target must still have an ancestor after the last step.
                if (pat.RootNode != pat.SelectNode.ParentNode)
                {
                    Assessment.Node node_new = nod;
                    Assessment.Node node = pat.SelectNode.ParentNode as Assessment.Node;
                    do
                    {
                        if (node_new == null)
                        {
                            info = StringDecryptor.GetString(-1711309774);
                            return false;
                        }
                        node = node.ParentNode as Assessment.Node;
                        node_new = node_new.ParentNode as Assessment.Node;
                    } while (node != pat.RootNode);
                    if (node_new == null)
                    {
                        info = StringDecryptor.GetString(-1711309774);
                        return false;
                    }
                }

                pat.NewNode = pat.SelectNode.Clone() as Assessment.Resource;
                nod.AddChild(pat.NewNode);
                Assessment.ResourceParameter[] oldparam = Utils.Navigator.GetResParamFromResourse(pat.SelectNode as Assessment.Resource);
                Assessment.ResourceParameter[] newparam = Utils.Navigator.GetResParamFromResourse(pat.NewNode as Assessment.Resource);
                Patern.PaternPlaces.SetBindingParametr(oldparam, newparam);

                return true;
            }
            else // other data
                return false;

        }

    }
}
