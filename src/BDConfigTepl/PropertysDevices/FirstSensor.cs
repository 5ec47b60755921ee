/*
 * Models a primary sensor attached to a ResourceParameter. Both constructors fill the property
 * dictionary with one PropertyDevBase per enAdditionPropDev value. The database constructor then
 * overwrites the coefficient flag, the comment and the id. Every setter marks the node changed,
 * but only Type raises a property-change event, and only when the value actually differs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BDConfigTepl.Assessment;
using BDConfigTepl.Dictionary;
using ConvertorsEdit;

namespace BDConfigTepl.PropertysDevices
{
    /// <summary>
    /// Первичный датчик параметра ресурса. Дополнительные свойства хранятся, как у DeviceNode,
    /// по одному PropertyDevBase на каждое значение enAdditionPropDev.
    /// </summary>
    [TypeConverter(typeof(FirstSensorConverter))]
    public class FirstSensor : NodeConfig
    {
        private TypeSensor type;
        private bool onKoff;
        private string comment = string.Empty;
        /// <summary>
        /// Holds one entry for every enAdditionPropDev member, added in the constructor, so a
        /// lookup by any member of that enum finds an entry. Being readonly, the dictionary
        /// reference itself never changes.
        /// </summary>
        private readonly Dictionary<PropertyDevBase.enAdditionPropDev, PropertyDevBase> propertySensor = new Dictionary<PropertyDevBase.enAdditionPropDev, PropertyDevBase>();

        /// <summary>
        /// Новый датчик (id -1)
        /// </summary>
        public FirstSensor(TypeSensor type, ResourceParameter parent)
            : base(TypeNodeConfig.FirstDev)
        {
            // -1 marks a sensor that is not yet in the database; the database constructor replaces
            // it with the stored id.
            id = -1;
            this.type = type;
            ParentParametr = parent;
            foreach (PropertyDevBase.enAdditionPropDev nameProperty in Enum.GetValues(typeof(PropertyDevBase.enAdditionPropDev)))
                propertySensor.Add(nameProperty, new PropertyDevBase(nameProperty));
        }

        /// <summary>
        /// Датчик из БД
        /// </summary>
        public FirstSensor(TypeSensor type, ResourceParameter parent, bool onKoff, string comment, int id)
            : this(type, parent)
        {
            this.onKoff = onKoff;
            // A null comment from the database becomes empty, so the loaded value is never null.
            this.comment = comment ?? string.Empty;
            this.id = id;
        }

        public ResourceParameter ParentParametr { get; }

        /// <summary>
        /// Дополнительные свойства датчика
        /// </summary>
        public Dictionary<PropertyDevBase.enAdditionPropDev, PropertyDevBase> PropertySensor
        {
            get { return propertySensor; }
        }

        [AtrebuteTaget((int)PropertyNames.NameProperty.TypeSensorParametrResourse)]
        public TypeSensor Type
        {
            get { return type; }
            set
            {
                // Assigning the current type again is ignored: no change flag and no event.
                if (value == type) return;
                type = value;
                IsChanged = true;
                OnChangProperty(new PropertyChangeArg((int)PropertyNames.NameProperty.TypeSensorParametrResourse, value));
            }
        }

        /// <summary>
        /// Коэффициенты датчика включены (в БД 1/0)
        /// </summary>
        [AtrebuteTaget((int)PropertyNames.NameProperty.OnKof)]
        public bool OnKoff
        {
            get { return onKoff; }
            set { onKoff = value; IsChanged = true; }
        }

        public string Comment
        {
            get { return comment; }
            set { comment = value; IsChanged = true; }
        }
    }
}
