/*
 * Describes one additional property of a place type: name, comment, default value, value type and
 * write permission. Most setters mark the node changed only when its id is positive, so properties
 * with an id of zero or below are not flagged by those edits. GlobalValueType maps the stored
 * TypeValueBD to the CLR type of the values it describes.
 */
namespace BDConfigTepl.Dictionary
{
    using ConvertorsEdit;
    using DeviceWork.DeviceStructure;
    using System;
    using System.ComponentModel;

    [Serializable]
    [TypeConverter(typeof(TypePlaceAdditionConverter))]
    public class TypePlaceAdditionProperty : NodeConfig
    {
        private TypeValueBD _typeValue;
        private bool _CanWrite;
        private string _Comment = string.Empty;
        private string _defaultValue = string.Empty;

        public TypePlaceAdditionProperty()
            : base(TypeNodeConfig.PropertyTypePlace)
        {
            // Starts out unchanged, whatever the base constructor set.
            isChanged = false;
        }

        public TypePlaceAdditionProperty(int _idprop, string name, string comment, string defaultvalue, TypeValueBD typevalue, bool canwrite)
                : this()
        {
            id = _idprop;
            displayname = name;
            _Comment = comment;
            _defaultValue = defaultvalue;
            _typeValue = typevalue;
            _CanWrite = canwrite;

            // Fields are set directly, and isChanged is reset afterwards, so a property built from
            // stored values counts as unchanged.
            isChanged = false;
        }

        public TypePlaceAdditionProperties ParentPropertysType
        {
            get
            {
                return (TypePlaceAdditionProperties)ParentNode;
            }
        }

        [AtrebuteTaget(AtributesAdditionalParametrTypePlace.DisplayName)]
        public override string DisplayName
        {
            get
            {
                return base.DisplayName;
            }

            set
            {
                // The notification is built before the name is stored but raised after, and it is
                // raised whether or not the id is positive.
                var pc = new PropertyChangeArg((int)AtributesAdditionalParametrTypePlace.DisplayName, value, true);
                base.DisplayName = value;
                if (id > 0)
                {
                    isChanged = true;
                }

                OnChangProperty(pc);
            }
        }

        [AtrebuteTaget(AtributesAdditionalParametrTypePlace.Comment)]
        public string Comment
        {
            get
            {
                return _Comment;
            }

            set
            {
                if (id > 0)
                {
                    isChanged = true;
                }

                _Comment = value;
            }
        }

        [AtrebuteTaget(AtributesAdditionalParametrTypePlace.DeaultValue)]
        public string DefaultValue
        {
            get
            {
                return _defaultValue;
            }

            set
            {
                _defaultValue = value;
                if (id > 0)
                {
                    isChanged = true;
                }
            }
        }

        [AtrebuteTaget(AtributesAdditionalParametrTypePlace.ValueType)]
        public TypeValueBD TypeValue
        {
            get
            {
                return _typeValue;
            }

            set
            {
                _typeValue = value;
                // Raised with a flag combination unlike the other properties, and raised before
                // the id check, so it fires for unsaved properties too.
                var arg = new PropertyChangeArg((int)AtributesAdditionalParametrTypePlace.ValueType, value, false, true, false);
                OnChangProperty(arg);
                if (id > 0)
                {
                    isChanged = true;
                }
            }
        }

        [AtrebuteTaget(AtributesAdditionalParametrTypePlace.CanWrite)]
        public bool CanWrite
        {
            get
            {
                return _CanWrite;
            }

            set
            {
                if (id > 0)
                {
                    isChanged = true;
                }

                _CanWrite = value;
                // After the id-conditional line, IsChanged is also set on every assignment, so
                // this setter marks the node changed whatever the id.
                IsChanged = true;
            }
        }

        public Type GlobalValueType
        {
            get
            {
                // For example, TypeValueBD.Real maps to double. Any value not listed falls through
                // to object.
                switch (_typeValue)
                {
                    case TypeValueBD.DateTimeT:
                        return typeof(DateTime);
                    case TypeValueBD.integer:
                        return typeof(int);
                    case TypeValueBD.Real:
                        return typeof(double);
                    case TypeValueBD.str:
                        return typeof(string);
                    case TypeValueBD.GeoCoords:
                        return typeof(GeoCoords);
                    default:
                        break;
                }

                return typeof(object);
            }
        }

        public void UpdateObjectsWhichHaveParentPlaceType()
        {
        }
    }
}
