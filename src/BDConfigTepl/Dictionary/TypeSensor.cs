using System;
using System.ComponentModel;
using System.Windows.Forms;
using ConvertorsEdit;

namespace BDConfigTepl.Dictionary
{
    /// <summary>
    /// типа датчика
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ConvertorsEdit.NodeConverterBase))]
    public class TypeSensor : NodeConfig
    {
        //счетчик наименования объекта
        private static int _NameSuffix = 0;
        //название по умолчанию при создании нового родителя 
        private static string _DefaultName = "Новый тип датчика температуры";
        //комментарии
        private string prcomment = string.Empty;
        //свойства
        private float _B = 1;
        /// <summary>
        /// A new sensor starts with A = 0, B = 1, C = 0.
        /// </summary>
        private float _A;
        private float _C;

        public TypeSensor() :
            base(TypeNodeConfig.SensorType)
        {
            // Builds the default name from the shared counter. The shown code never increments it,
            // so callers must advance NameSuffix.
            displayname = CreateName();
        }
        /// <summary>
        /// The generated name from the chained constructor is overwritten by the given name. The
        /// flag is cleared last, so loading does not mark the entry changed.
        /// </summary>
        public TypeSensor(int idtyp, string name, string comment, float a,
            float b, float c)
            : this()
        {
            id = idtyp;
            prcomment = comment;
            displayname = name;
            _A = a;
            _B = b;
            _C = c;
            isChanged = false;
        }
        //Название по умолчанию при вводе нового имени
        public static string DefaultName
        {
            get
            {
                return _DefaultName;
            }
        }

        //возвращает name c неободимой размерностью
        private string CreateName()
        {
            // Suffix 0 gives the bare default name. Suffix 3 gives the default name with "3"
            // appended and no separator.
            return _DefaultName + (_NameSuffix == 0 ? string.Empty :
            _NameSuffix.ToString());
        }

        #region Свойства
        //комментарий к типу датчика
        [AtrebuteTaget((int)PropertyNames.NameProperty.TypeSensorComment)]
        public string Comment
        {
            get
            {
                return prcomment;
            }
            set
            {
                prcomment = value;
                //выставляем флаг изменений
                isChanged = true;
            }
        }
        //наименование типа датчика
        [AtrebuteTaget((int)PropertyNames.NameProperty.TypeSensorName)]
        public override string DisplayName
        {
            get
            {
                return base.DisplayName;
            }
            set
            {
                //создаем аргументы изменения
                PropertyChangeArg arg = new PropertyChangeArg((int)PropertyNames.NameProperty.TypeSensorName, value,
                    true);
                //сохраняем во внутренней переменной
                base.DisplayName = value;
                //выставляем флаг изменений
                isChanged = true;
                //вызываем событие на изменение
                OnChangProperty(arg);
            }
        }

        /// <summary>
        /// Throws InvalidCastException if the parent is not a TypesSensor. Returns null when there
        /// is no parent.
        /// </summary>
        public TypesSensor ParentTypesSensor
        {
            get
            {
                return ((TypesSensor)ParentNode);
            }
        }
        //коэф A  в Rdatchik / (R0 (TGdatchik + B)) + A * (TGdatchik + C))
        [AtrebuteTaget((int)PropertyNames.NameProperty.FirstValue)]
        public float FirstValue
        {
            get
            {
                return _A;
            }
            // The coefficient setters mark the entry changed but raise no change event.
            set
            {
                _A = value;
                //выставляем флаг изменений
                isChanged = true;
            }
        }
        //коэф B в Rdatchik / (R0 (TGdatchik + B)) + A * (TGdatchik + C))
        [AtrebuteTaget((int)PropertyNames.NameProperty.SecondValue)]
        public float SecondValue
        {
            get
            {
                return _B;
            }
            set
            {
                _B = value;
                //выставляем флаг изменений
                isChanged = true;
            }
        }
        //коэф C в Rdatchik / (R0 (TGdatchik + B)) + A * (TGdatchik + C))
        [AtrebuteTaget((int)PropertyNames.NameProperty.ThirdValue)]
        public float ThirdValue
        {
            get
            {
                return _C;
            }
            set
            {
                _C = value;
                //выставляем флаг изменений
                isChanged = true;
            }
        }

        /// <summary>
        /// Static, shared by all sensor types, and read once per new sensor in its constructor.
        /// </summary>
        public static int NameSuffix //счетчик наименования объекта
        {
            get
            {
                return _NameSuffix;
            }
            set
            {
                _NameSuffix = value;
            }
        }
        #endregion

        #region Override
        public override object Clone()
        {
            return new TypeSensor(id, displayname, prcomment, _A, _B, _C);
        }
        #endregion

    }
}
