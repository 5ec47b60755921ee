/*
 * An analytic node of type MetrologicalValues with lower and upper bounds. One constructor takes
 * an explicit id and the other leaves the id to the base class; both pass 0 as the last base
 * argument. The two properties read and write the base fields minVal and maxVal and mark the node
 * as changed. Their setters accept any value, so the minimum can end up above the maximum.
 */
using ConvertorsEdit;

namespace BDConfigTepl
{


    [System.SerializableAttribute()]
    [System.ComponentModel.TypeConverterAttribute(typeof(NodeConverterBase))]
    public class MetrologicalValueNode : BaseAnalyticsNode
    {
        /*<summary>*/
        /* Конструктор с новым id */
        /* </summary>*/
        public MetrologicalValueNode(string name, double min, double max) :
            base(name, TypeAnalyticParameter.MetrologicalValues, min, max, 0) { }

        /*<summary>*/
        /* Конструктор с сохранением id*/
        /* </summary>*/
        public MetrologicalValueNode(int id, string name, double min, double max) :
            base(id, name, TypeAnalyticParameter.MetrologicalValues, min, max, 0) { }


        [AtrebuteTaget((int)PropertyNames.NameProperty.MinimumValue)]
        public double MinimumValue
        {
            get { return minVal; }
            set
            {
                minVal = value;
                // IsChanged is set on every assignment, even when the new value equals the old
                // one.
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
