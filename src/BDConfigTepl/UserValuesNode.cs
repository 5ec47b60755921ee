/*
 * Builds the container of user ranges. GetNodeBase keeps the connection and reads the whole
 * analytic range table. It adds a UserValueNode child only for rows whose range_typ equals
 * TypeAnalyticRange.User (1), so contract and metrological rows in the same table are passed over.
 */
using Storgs;
using System;
using ConvertorsEdit;

namespace BDConfigTepl
{
    /// <summary>
    /// Узел с пользовательскими диапазонами
    /// </summary>
    [Serializable()]
    [System.ComponentModel.TypeConverter(typeof(NodeConverterBase))]
    public class UserValuesNode : NodeConfig
    {
        public UserValuesNode()
            : base(TypeNodeConfig.UserValues)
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
                    if (tr.range_typ == (int)TypeAnalyticRange.User)
                        AddChild(new UserValueNode(tr.range_id, tr.Name, tr.Minimum, tr.Maximum));
                }
            }
            return StorageResponce.Ok;
        }
    }
}
