/*
 * Represents a parameter group as a node in a configuration tree whose children can be nested
 * groups or device parameters, split by type through the GroupsParametr and Parametrs views.
 * Changes to Comment or DisplayName set IsChanged only when the value actually differs, and a name
 * change also raises a property-change notification. Adding a parameter with id -1, or moving a
 * node successfully, calls NumbeSorting on the nearest enclosing device type, which is found by
 * walking up the parent chain.
 */
using ConvertorsEdit;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace BDConfigTepl.Dictionary
{
    /// <summary>
    ///     Группа параметров
    /// </summary>
    [System.Serializable]
    [TypeConverter(typeof (NodeConverterBase))]
    public class TypeDeviceParameterGroup : NodeConfig
    {
        /// <summary>
        ///     Коментарий
        /// </summary>
        private string comment;

        /// <summary>
        ///     Конструктор по умолчанию
        /// </summary>
        public TypeDeviceParameterGroup() : base(TypeNodeConfig.GroupParamDeviceType)
        {
            comment = string.Empty;
        }

        /// <summary>
        ///     Конструктор с параметрами
        /// </summary>
        public TypeDeviceParameterGroup(int id, string name, string comment) : base(TypeNodeConfig.GroupParamDeviceType)
        {
            // Assigns the base fields directly rather than through the property setters, so
            // construction neither sets IsChanged nor raises a notification.
            this.id = id;
            displayname = name;
            this.comment = comment;
        }

        /// <summary>
        ///     Родительский узел - тип прибора
        /// </summary>
        public TypeDevice ParentDeviceType => (TypeDevice) ParentNode;

        /// <summary>
        ///     Группы параметров
        /// </summary>
        public TypeDeviceParameterGroup[] GroupsParametr => m_Childs.OfType<TypeDeviceParameterGroup>().ToArray();

        /// <summary>
        ///     Параметры
        /// </summary>
        public TypeDeviceParameter[] Parametrs => m_Childs.OfType<TypeDeviceParameter>().ToArray();

        /// <summary>
        ///     Коментарий
        /// </summary>
        [AtrebuteTaget((int)PropertyNames.NameProperty.DeviceParameterGroupComment)]
        [ReadOnly(true)]
        public string Comment
        {
            set
            {
                // An assignment of the same text returns early, so it does not mark the node as
                // changed.
                if (comment == value) return;
                comment = value;
                IsChanged = true;
            }
            get => comment;
        }

        /// <summary>
        ///     Имя группы
        /// </summary>
        [ReadOnly(true)]
        [AtrebuteTaget((int)PropertyNames.NameProperty.DeviceParameterGroupName)]
        public override string DisplayName
        {
            set
            {
                // Only a real rename sets IsChanged and raises a notification with the group-name
                // property id and the new value; assigning the current name does neither.
                if (base.DisplayName == value) return;
                base.DisplayName = value;
                IsChanged = true;

                OnChangProperty(new PropertyChangeArg((int)PropertyNames.NameProperty.DeviceParameterGroupName, value, true));
            }
            get => base.DisplayName;
        }

        /// <summary>
        ///     Добавить параметер
        /// </summary>
        public TypeDeviceParameter AddParameter(int id, string name, string comment, string readerId, int _sort)
        {
            var param = new TypeDeviceParameter(id, name, comment, readerId, _sort);

            AddChild(param);

            // NumbeSorting on the device type runs only when id is -1; a parameter added with any
            // other id leaves the numbering untouched.
            if (id == -1)
                FindDeviceType().NumbeSorting();
            
            return param;
        }

        /// <summary>
        ///     Добавить группу
        /// </summary>
        public TypeDeviceParameterGroup AddParametersGroup(int groupId, string name, string groupComment)
        {
            // Unlike AddParameter, adding a group never calls NumbeSorting, whatever groupId is.
            var parameterGroup = new TypeDeviceParameterGroup(groupId, name, groupComment);
            AddChild(parameterGroup);

            return parameterGroup;
        }

        /// <summary>
        ///     Перемещение узла
        /// </summary>
        public override bool MoveNode(NodeConfig newNode, int index)
        {
            // NumbeSorting runs only if the base move reports success; a failed move returns false
            // and leaves the numbering as it was.
            if (base.MoveNode(newNode, index))
            {
                FindDeviceType().NumbeSorting();

                return true;
            }

            return false;
        }

        /// <summary>
        ///     Сортировка дочерних узлов
        /// </summary>
        public override void Sort()
        {
            SortInternal();
        }

        /// <summary>
        ///     Ближайший вышестоящий узел - тип прибора
        /// </summary>
        private TypeDevice FindDeviceType()
        {
            NodeConfig node = this;
            // Climbs ParentNode until it reaches a node whose typ is DeviceType, so a group nested
            // several levels deep still finds its device type.
            while (node.typ != TypeNodeConfig.DeviceType)
                node = node.ParentNode;

            return (TypeDevice) node;
        }
    }
}
