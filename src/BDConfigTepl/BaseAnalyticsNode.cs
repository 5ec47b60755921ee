/*
 * Holds one analytic parameter: its type, minimum, maximum and contract values, and a display
 * name. The values are set only through constructors and exposed as read-only properties. Renaming
 * through DisplayName marks the node changed and raises a property-change notification.
 */
using System;


namespace BDConfigTepl
{
    [Serializable]
    [System.ComponentModel.TypeConverterAttribute(typeof(ConvertorsEdit.NodeConverterBase))]
    public class BaseAnalyticsNode : NodeConfig
    {
        protected double minVal;
        protected double maxVal;
        protected double contractVal;
        protected TypeAnalyticParameter typeAnalyticsParameter;

        /// <summary>
        /// Конструктор для сериализации
        /// </summary>
        protected BaseAnalyticsNode()
            : base(TypeNodeConfig.BaseAnalytics)
        {
        }

        /// <summary>
        /// Does not touch isChanged, so it keeps whatever the base constructor set.
        /// </summary>
        public BaseAnalyticsNode(string name, TypeAnalyticParameter type, double min, double max, double contract)
            : this()
        {
            typeAnalyticsParameter = type;
            minVal = min;
            maxVal = max;
            displayname = name;
            contractVal = contract;

        }

        /// <summary>
        /// Chains to the constructor above, then stores the same values again. It also clears
        /// isChanged, so a node created with an id starts unmodified.
        /// </summary>
        public BaseAnalyticsNode(int id, string name, TypeAnalyticParameter type, double min, double max, double contract)
            : this(name, type, min, max, contract)
        {
            this.id = id;
            minVal = min;
            maxVal = max;
            displayname = name;
            contractVal = contract;
            typeAnalyticsParameter = type;
            isChanged = false;

        }

        #region Свойства


        public double Contract
        {
            get
            {
                return contractVal;
            }
        }

        public double Minimum
        {
            get
            {
                return minVal;
            }
        }

        public double Maximum
        {
            get
            {
                return maxVal;
            }
        }

        public TypeAnalyticParameter TypeAnalyticsParameter
        {
            get
            {
                return typeAnalyticsParameter;
            }
            protected set
            {
                typeAnalyticsParameter = value;
            }
        }

        [ConvertorsEdit.AtrebuteTaget((int)PropertyNames.NameProperty.AnalyticName)]
        public override string DisplayName
        {
            get
            {
                return base.DisplayName;
            }
            set
            {
                PropertyChangeArg pcargs = new PropertyChangeArg((int)PropertyNames.NameProperty.AnalyticName, value, true);

                // The name is stored first and IsChanged is set before OnChangProperty runs.
                // Listeners therefore see both the new name and the changed flag.
                base.DisplayName = value;

                IsChanged = true;
                OnChangProperty(pcargs);
            }
        }
        #endregion
    }
}
