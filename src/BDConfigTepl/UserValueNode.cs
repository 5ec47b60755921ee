/*
 * Represents one user-defined range. Both constructors fix the analytic parameter type to
 * UserValues and pass the bounds to BaseAnalyticsNode with a zero last argument. The two editor
 * properties read and write minVal and maxVal directly, and each set marks the node changed.
 */
using ConvertorsEdit;

namespace BDConfigTepl
{
    /// <summary>
    /// Пользовательский диапазон: аналитический параметр в пределах minVal - maxVal.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.TypeConverterAttribute(typeof(NodeConverterBase))]
    public class UserValueNode : BaseAnalyticsNode
    {
        /// <summary>
        /// Takes no id. UserValuesNode uses the overload below, which does take an id, for rows
        /// read from the database.
        /// </summary>
        public UserValueNode(string name, double min, double max) :
            base(name, TypeAnalyticParameter.UserValues, min, max, 0) { }

        public UserValueNode(int id, string name, double min, double max) :
            base(id, name, TypeAnalyticParameter.UserValues, min, max, 0) { }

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
