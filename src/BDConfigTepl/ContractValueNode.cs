/*
 * Represents one contract range. Both constructors fix the analytic parameter type to
 * ContractValue and pass the bounds to BaseAnalyticsNode with a zero last argument. The two editor
 * properties read and write minVal and maxVal directly, and each set marks the node changed.
 */
using ConvertorsEdit;

namespace BDConfigTepl
{
    /// <summary>
    /// Договорное значение: аналитический параметр в пределах minVal - maxVal.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.TypeConverterAttribute(typeof(NodeConverterBase))]
    public class ContractValueNode : BaseAnalyticsNode
    {
        /// <summary>
        /// Takes no id. ContractValuesNode uses the overload below, which does take an id, for rows
        /// read from the database.
        /// </summary>
        public ContractValueNode(string name, double min, double max) :
            base(name, TypeAnalyticParameter.ContractValue, min, max, 0) { }

        public ContractValueNode(int id, string name, double min, double max) :
            base(id, name, TypeAnalyticParameter.ContractValue, min, max, 0) { }

        [AtrebuteTaget((int)PropertyNames.NameProperty.MinimumValue)]
        public double MinimumValue
        {
            get { return minVal; }
            set
            {
                minVal = value;
                IsChanged = true;
            }
        }

        [AtrebuteTaget((int)PropertyNames.NameProperty.MaximumValue)]
        public double MaximumValue
        {
            get { return maxVal; }
            set
            {
                maxVal = value;
                IsChanged = true;
            }
        }
    }
}
