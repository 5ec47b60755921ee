using Storgs;
using System;
using ConvertorsEdit;

namespace BDConfigTepl
{
    /// <summary>
    /// Класс для работы с метролоическими диапазонами
    /// </summary>
    [Serializable()]
    [System.ComponentModel.TypeConverter(typeof(NodeConverterBase))]
    public class MetrologicalValuesNode : NodeConfig
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public MetrologicalValuesNode()
            : base(TypeNodeConfig.MetrologicalValues)
        {
            id = 0;
        }

        /// <summary>
        /// Реализация метода заполнения узла узла типов измерительных каналов конфигурационной БД. 
        /// </summary>
        /// <param name="bdconnect">Подключение к конфигурационной БД.</param>
        /// <returns>Результат выполнения запроса к конфигурационной БД.</returns>
        public override StorageResponce GetNodeBase(ConnectBDConfig bdconnect)
        {
            // The connection is used without a null check.
            _BDConnect = bdconnect;
            StorageResponce sr = StorageResponce.Ok;

            DSAnalytics.AnalyticRangesDataTable ranges = _BDConnect.GetAnalyticRanges();

            // A null table still returns Ok and simply adds no ranges.
            if (ranges != null)
            {
                foreach (DSAnalytics.AnalyticRangesRow tr in ranges)
                {
                    // Only metrological ranges are loaded; rows of other range types are skipped.
                    if (tr.range_typ == (int)TypeAnalyticRange.Metrological)
                        AddChild(new MetrologicalValueNode(tr.range_id, tr.Name, tr.Minimum, tr.Maximum));
                }
            }
            return sr;
        }

    	/// <summary>
    	/// Метод создания нового метролоического диапазона с коэффициентами по умолчанию
    	/// </summary>
    	public void NewMetrologicalValueNode()
    	{
    		// A new range starts as 0 to 100 with a placeholder name.
    		MetrologicalValueNode m = new MetrologicalValueNode ("Новый диапазон", 0, 100);
    		AddChild(m);
    	}
    }
}
