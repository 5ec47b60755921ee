using System;
using System.ComponentModel;
using Storgs;

using ConvertorsEdit;

namespace BDConfigTepl.Dictionary
{
    /// <summary>
    /// Installation place type. Every constructor path goes through the icon constructor, so each
    /// instance owns exactly one TypePlaceAdditionProperties child.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ConvertorsEdit.TypePlaceNodeConverter))]
    public class TypePlaceNode : IconNodeConfig
    {
        //текст комментария
        private string _Comment = string.Empty;

        /// <summary>
        /// Chains with null icon data so the additional properties child is still created.
        /// </summary>
        public TypePlaceNode() :
            this(null)
        {
        }

        //конструктор создает свойства по умолчанию и добавляет их в систему 
        public TypePlaceNode(string icon_data)
            : base(TypeNodeConfig.PlaceType, icon_data)
        {
            //создаем и добавляем свойства
            CreateProperty();
        }

        /// <summary>
        /// Sets the fields directly, so loading raises no change events. The flag is cleared last,
        /// after the chained constructors have run.
        /// </summary>
        public TypePlaceNode(int idtyp, string name, string comment, string icon_data)
            : this(icon_data) 
        {
            //заполняем значения свойств
            id = idtyp;
            displayname = name;
            _Comment = comment;
            //выставляем флаг изменений
            isChanged = false;
        }
        /// <summary>
        /// Static, so one counter is shared by all place types.
        /// </summary>
        private static int _NameSuffix = 0;

        public static int NameSuffix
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
        //имя по умолчанию при введении нового имени
        private static string _DefaultName = "Новое место установки";
        //Название по умолчанию при вводе нового имени
        public static string DefaultName
        {
            get
            {
                return _DefaultName;
            }
        }
        //наименование
        [AtrebuteTaget((int)PropertyNames.NameProperty.TypePlaceName)]
        public override string DisplayName
        {
            get
            {
                return base.DisplayName;
            }
            // The change argument is built before the value is stored. The event fires before
            // IsChanged is set, so handlers still see the old flag.
            set
            {
                //создаем аргументы изменения
                PropertyChangeArg arg = new PropertyChangeArg((int)PropertyNames.NameProperty.TypePlaceName, value,
                    true);
                //сохраняем во внутренней переменной
                base.DisplayName = value;
                //вызываем событие на изменение
                OnChangProperty(arg);
                //выставляем флаг изменений
                IsChanged = true;
            }
        }
        //комментарий
        [AtrebuteTaget((int)PropertyNames.NameProperty.TypePlaceComment)]
        public string Comment
        {
            get
            {
                return _Comment;
            }
            set
            {
                //сохраняем во внутренней переменной
                _Comment = value;
                //создаем аргументы изменения
                PropertyChangeArg arg = new PropertyChangeArg((int)PropertyNames.NameProperty.TypePlaceComment, value
                    );

                //вызываем событие на изменение
                OnChangProperty(arg);
                IsChanged = true;
            }
        }

        /// <summary>
        /// Throws InvalidCastException if the parent is not a TypesPlaceNode. Returns null when
        /// there is no parent.
        /// </summary>
        public TypesPlaceNode ParentTypesPlace
        {
            get
            {
                return ((TypesPlaceNode)ParentNode);
            }
        }
        private TypePlaceAdditionProperties additionProperties;
        //свойства типа места установки
        public TypePlaceAdditionProperties AdditionProperties
        {
            get
            {
                return additionProperties;
            }
        }

        #region Методы
        //создаем и добавляем в класс новые свойства
        //расширяем класс
        private void CreateProperty()
        {
            //создаем свойства
            additionProperties = new TypePlaceAdditionProperties();
            //добавляем свойства
            AddChild(additionProperties);
        }
        //считываем ноды с бд
        public override StorageResponce GetNodeBase(ConnectBDConfig bdconnect)
        {
            // The connection is kept on the node. Reading is delegated entirely to the additional
            // properties, and their response is returned as is.
            _BDConnect = bdconnect;
            StorageResponce responce = AdditionProperties.GetNodeBase(bdconnect);
            return responce;
        }
        // перекрываем метод для инициализации именем данного типа объекта
        protected override string GetIconPreffix()
        {
            // Returned to the base class when it builds icon names for this node type.
            return "TypePlaceNode_";
        }
        #endregion
    }
}
