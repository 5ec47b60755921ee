/*
 * Loads a database's analytics parameters as three child groups (contract, user and metrological
 * values), each filled by its own GetNodeBase call through the shared connection. It then indexes
 * every range node of those groups by id in one dictionary. GetNodeBase must run before
 * GetRangeFromCache, because only CreateCache fills that index.
 */
using ConvertorsEdit;
using Storgs;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace BDConfigTepl
{
  [Serializable]
  [TypeConverter(typeof (NodeConverterBase))]
  public class AnalyticsParametersNode : NodeConfig
  {
    /// <summary>
    /// Maps each range id to its node across all three groups; CreateCache rebuilds it from
    /// scratch.
    /// </summary>
    private Dictionary<int, BaseAnalyticsNode> ranges = new Dictionary<int, BaseAnalyticsNode>();
    private ContractValuesNode contractValuesNode;
    private UserValuesNode userValuesNode;
    private MetrologicalValuesNode metrologicalValuesNode;

    public BDNode ParentBDNode => (BDNode) this.ParentNode;

    public ContractValuesNode ContractValues => this.contractValuesNode;

    public UserValuesNode UserValues => this.userValuesNode;

    public MetrologicalValuesNode MetrologicalValues => this.metrologicalValuesNode;

    public AnalyticsParametersNode()
      : base(NodeConfig.TypeNodeConfig.AnalyticsParameters)
    {
      this.id = 0;
    }

    public override StorageResponce GetNodeBase(
      ConnectBDConfig bdconnect)
    {
      // The groups load in order, and each later group is created only while the status is still
      // GOOD; after a failure the later fields keep their prior values and the failing status is
      // returned.
      this._BDConnect = bdconnect;
      this.contractValuesNode = new ContractValuesNode();
      this.AddChild(this.contractValuesNode);
      StorageResponce nodeBase = this.contractValuesNode.GetNodeBase(bdconnect);
      if (nodeBase == StorageResponce.GOOD)
      {
        this.userValuesNode = new UserValuesNode();
        this.AddChild(this.userValuesNode);
        nodeBase = this.userValuesNode.GetNodeBase(bdconnect);
      }
      if (nodeBase == StorageResponce.GOOD)
      {
        this.metrologicalValuesNode = new MetrologicalValuesNode();
        this.AddChild(this.metrologicalValuesNode);
        nodeBase = this.metrologicalValuesNode.GetNodeBase(bdconnect);
      }
      // This runs even after a failure, so the cache holds only the groups whose fields are set.
      this.CreateCache();
      return nodeBase;
    }

    public void CreateCache()
    {
      // Ids must be unique across all three groups, because Dictionary.Add throws
      // ArgumentException on a repeated key.
      this.ranges.Clear();
      if (this.contractValuesNode != null)
        foreach (BaseAnalyticsNode childNod in this.contractValuesNode.ChildNod)
          this.ranges.Add(childNod.id, childNod);
      if (this.userValuesNode != null)
        foreach (BaseAnalyticsNode childNod in this.userValuesNode.ChildNod)
          this.ranges.Add(childNod.id, childNod);
      if (this.metrologicalValuesNode != null)
        foreach (BaseAnalyticsNode childNod in this.metrologicalValuesNode.ChildNod)
          this.ranges.Add(childNod.id, childNod);
    }

    public BaseAnalyticsNode GetRangeFromCache(int range_id)
    {
      // An id that is not in the cache throws KeyNotFoundException.
      return this.ranges[range_id];
    }
  }
}
