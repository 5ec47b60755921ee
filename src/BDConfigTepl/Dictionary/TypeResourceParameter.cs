/*
 * Holds one resource parameter of the configuration tree: an id, a name, a comment and a fixed
 * resource identifier, with edits tracked in isChanged. The full constructor writes the fields
 * directly and then clears isChanged, so only later edits through Comment or DisplayName mark the
 * node as changed. Only the DisplayName setter also raises a property-change notification.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using ConvertorsEdit;

namespace BDConfigTepl.Dictionary
{
    [Serializable]
    [TypeConverter(typeof(ConvertorsEdit.NodeConverterBase))]
    public class TypeResourceParameter : NodeConfig
    {
        public TypeResourceParameter() :
            base(TypeNodeConfig.TypeParametrRes)
        {
        }

        /// <summary>
        /// The 64-bit id is narrowed to int; in the default unchecked context a value outside the
        /// int range loses its high bits instead of failing.
        /// </summary>
        public TypeResourceParameter(Int64 id, string name, string comment, string _resindefer)
            : this()
        {
            //заполняем значения свойств
            this.id = (int)id;
            _Сomment = comment;
            displayname = name;
            isChanged = false;
            _ResIndefer = _resindefer;
        }

        #region Свойства
        //комментарии
        private string _Сomment;
        //идентификатор ресурса
        private string _ResIndefer;

        //вышестоящий объект
        public TypeResourceGroup ParentTypeResourceGroup
        {
            get
            {
                // A null parent gives null, and a parent of another type throws
                // InvalidCastException.
                return (TypeResourceGroup)ParentNode;
            }
        }
        
        //комментарии
        [AtrebuteTaget((int)PropertyNames.NameProperty.TypeResourceParameterComment)]
        public string Comment
        {
            get
            {
                return _Сomment;
            }
            // Only sets the flag and raises no change event, unlike DisplayName.
            set
            {
                _Сomment = value;
                //выставляем флаг изменений
                isChanged = true;
            }
        }
        [AtrebuteTaget((int)PropertyNames.NameProperty.ResIndefer)]
        public string ResIndefer
        {
            // There is no setter, so only the full constructor assigns it; after the parameterless
            // constructor it stays null.
            get
            {
                return _ResIndefer;
            }
        }
        //Название
        [AtrebuteTaget((int)PropertyNames.NameProperty.TypeResourceParameterName)]
        public override string DisplayName
        {
            get
            {
                return base.DisplayName;
            }
            set
            {
                //создаем аргументы изменения
                PropertyChangeArg arg = new PropertyChangeArg((int)PropertyNames.NameProperty.TypeResourceParameterName, value,
                    true);
                //сохраняем во внутренней переменной
                base.DisplayName = value;
                //выставляем флаг изменений
                isChanged = true;
                //вызываем событие на изменение
                OnChangProperty(arg);
            }
        }
        #endregion

    }
}
