/*
 * Builds the container of contract ranges. GetNodeBase keeps the connection and reads the whole
 * analytic range table. It adds a ContractValueNode child only for rows whose range_typ equals
 * TypeAnalyticRange.Contract (0), so user and metrological rows in the same table are passed over.
 */
using Storgs;
using System;
using ConvertorsEdit;

namespace BDConfigTepl
{
    /// <summary>
    /// Узел с договорными диапазонами
    /// </summary>
    [Serializable()]
    [System.ComponentModel.TypeConverter(typeof(NodeConverterBase))]
    public class ContractValuesNode : NodeConfig
    {
        public ContractValuesNode()
            : base(TypeNodeConfig.ContractValues)
        {
            id = 0;
        }

        /// <summary>
        /// Читает диапазоны своего типа из конфигурационной БД; Ok и при пустой таблице.
        /// </summary>
        public override StorageResponce GetNodeBase(ConnectBDConfig bdconnect)
        {
            _BDConnect = bdconnect;
            DSAnalytics.AnalyticRangesDataTable ranges = _BDConnect.GetAnalyticRanges();
            // A null table adds no children and still returns Ok, just as an empty one does.
            if (ranges != null)
            {
                foreach (DSAnalytics.AnalyticRangesRow tr in ranges)
                {
                    if (tr.range_typ == (int)TypeAnalyticRange.Contract)
                        AddChild(new ContractValueNode(tr.range_id, tr.Name, tr.Minimum, tr.Maximum));
                }
            }
            return StorageResponce.Ok;
        }
    }
}
