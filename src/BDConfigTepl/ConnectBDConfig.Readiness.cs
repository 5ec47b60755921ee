/*
 * Declares a resource filter enum and three not-ready checks; each calls SaveAutoReportTasks on a
 * node on every check and returns true for any response other than Ok.
 */
namespace BDConfigTepl
{
    public partial class ConnectBDConfig
    {
        #region enum

        public enum FilterType
        {
            ResourceWithOutNS = 0,
            ResourceWithNS = 1,
            ResourceAll = 2
        }

        #endregion

        /// <summary>
        /// The cast throws InvalidCastException when given a non-null object that is not a Node.
        /// </summary>
        private bool IsNotReadyNode(object node)
        {
            return !(SaveAutoReportTasks((BDConfigTepl.Assessment.Node)node) == Storgs.StorageResponce.Ok);
        }

        private bool IsNotReady(BDConfigTepl.Assessment.Node node)
        {
            return !(SaveAutoReportTasks(node) == Storgs.StorageResponce.Ok);
        }

        private bool IsNodeNotReady(BDConfigTepl.Assessment.Node node)
        {
            return !(SaveAutoReportTasks(node) == Storgs.StorageResponce.Ok);
        }
    }
}
