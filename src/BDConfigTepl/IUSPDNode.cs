namespace BDConfigTepl
{
    /// <summary>
    /// Признак узла УСПД (USPDNode, USPDNode2).
    /// </summary>
    public interface IUSPDNode
    {
    }
}
