namespace BDConfigTepl
{
    using ConvertorsEdit;
    using Logging;
    using Npgsql;
    using Storgs;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml;

    /// <summary>
    /// Базовый класс для узлов конфигурации.
    /// </summary>
    [Serializable]
    public class NodeConfig : ICloneable
    {
        public const bool ReleaseView = true;
        [TeplXmlSerialize]
        protected string displayname;
        protected List<NodeConfig> m_Childs;
        protected bool isChanged;
        [TeplXmlSerialize]
        protected int _id;
        public EventHandler AddChildHandler;

        public EventHandler ChangPropertyHandler;

        public EventHandler DeleteChildHandler;
        protected internal ConnectBDConfig _BDConnect;
        public NodeConfig(TypeNodeConfig _typnode)
        {
            NodeType = _typnode;
            // A fresh node gets id -1, so it counts as IsNew until the database assigns an id.
            _id = -1;
            m_Childs = new List<NodeConfig>();
            displayname = GetEnumDiscription(typeof(TypeNodeConfig), _typnode);
        }

        public NodeConfig() : this(TypeNodeConfig.Unknown)
        {
        }

        /// <summary>
        /// parentNode and m_Locked are not serialized, so a deserialized node has no parent and is
        /// unlocked.
        /// </summary>
        [NonSerialized]
        private NodeConfig parentNode;

        public TypeNodeConfig NodeType { get; protected set; }

        /// <summary>
        /// Прежнее имя NodeType.
        /// </summary>
        public TypeNodeConfig typ { get => NodeType; protected set => NodeType = value; }

        /// <summary>
        /// Сбрасывает идентификатор: узел снова считается новым и вставляется при сохранении.
        /// </summary>
        public void ClearID()
        {
            id = -1;
        }

        public object GuiNode { get; set; }

        /// <summary>
        /// Помечает узел измененным
        /// </summary>
        public virtual bool IsChanged
        {
            get { return isChanged; }
            set
            {
                // Only nodes already stored in the database (id > 0) can be flagged as changed.
                // For new nodes (id -1) and id 0 the assignment is ignored, and IsChanged stays
                // false.
                if (_id > 0)
                    isChanged = value;
            }
        }

        /// <summary>
        /// Idenification
        /// </summary>
        public virtual int id
        {
            get { return _id; }
            set
            {
                if (_id == value) return;
                // Setting a different id also clears the change flag. Assigning the current id
                // returns early and keeps the flag as it was.
                _id = value;
                isChanged = false;
            }
        }

        /// <summary>
        /// возвращает создан узел в старе БД или добавлен новый
        /// </summary>
        public bool IsNew => _id < 0;
        /// <summary>
        /// возвращает создан узел в БД, для работы необходимо обратиться к БД;
        /// </summary>
        public bool IsStored => _id > 0;

        /// <summary>
        /// Возвращает все дочие ноды
        /// </summary>
        public NodeConfig[] ChildNod
        {
            // Returns a snapshot copy, so callers may add or remove children while iterating it.
            get
            {
                return m_Childs.ToArray();
            }
        }
        /// <summary>
        /// получаем или уснанавливает наименование для таблице
        /// </summary>
        public virtual string DisplayName
        {
            get { return displayname; }
            set { displayname = value; }
        }
        /// <summary>
        /// получаем или устанавливаем родительский узел
        /// </summary>
        public NodeConfig ParentNode
        {
            get { return parentNode; }
            set { parentNode = value; }
        }
        /// <summary>
        /// возвращает количество дочерних узлов
        /// </summary>
        public int ChildCount
        {
            get
            {
                return m_Childs.Count;
            }
        }


        [NonSerialized]
        private bool m_Locked;
        private int m_SubLockedCount;

        private void setSubLockedCount(int value)
        {
            m_SubLockedCount = value;
        }

        /// <summary>
        /// Блокирует узел от сохранения в БД
        /// </summary>
        public bool Locked
        {
            get { return m_Locked; }
            set
            {
                if (m_Locked == value)
                    return;

                // Every ancestor, not just the direct parent, gets its SubLockedCount changed by
                // one. Locking a node three levels deep raises the count on its parent,
                // grandparent and great-grandparent. The equal-value early return above keeps a
                // repeated assignment from being counted twice.
                for (NodeConfig node = ParentNode; node != null; node = node.ParentNode)
                    node.setSubLockedCount(node.SubLockedCount + (value ? 1 : -1));

                m_Locked = value;
            }
        }
        /// <summary>
        /// True if this node or any node below it is locked.
        /// </summary>
        public bool SubLocked => Locked || SubLockedCount > 0;

        /// <summary>
        /// возвращает количество заблокированных дочерних нодов
        /// </summary>
        public int SubLockedCount
        {
            get { return m_SubLockedCount; }
        }

        /// <summary>
        /// Сравнение по DisplayName
        /// </summary>
        private static int CompareNames(NodeConfig a, NodeConfig b)
        {
            // The Sort comparison refuses null entries, so the child list must not contain null.
            if (a == null || b == null)
                throw new ArgumentNullException("nod sort");
            return a.CompareTo(b);
        }

        protected void AddToMoveList()
        {
            // Any node that is not new is queued once. IndexOf prevents duplicate entries when a
            // node is moved several times. This relies on _BDConnect having been set by
            // GetNodeBase.
            if (!IsNew && _BDConnect.MoveList.IndexOf(this) < 0)
                _BDConnect.MoveList.Add(this);
        }

        public virtual object Clone()
        {
            // Only the node type is copied. The clone has id -1, the default display name and no
            // children.
            return new NodeConfig(NodeType);
        }

        public virtual ViewListObject[] GetListView()
        {
            return new ViewListObject[0];
        }

        public static NodeConfig CreateNode(TypeNodeConfig type)
        {
            return new NodeConfig(type);
        }

        /// <summary>
        /// Получает ноды из базы 
        /// </summary>
        public virtual StorageResponce GetNodeBase(ConnectBDConfig bdconnect)
        {
            // The connection is kept for later delete and move bookkeeping.
            _BDConnect = bdconnect;
            return StorageResponce.Ok;
        }

        /// <summary>
        /// Основное удаление node из списка
        /// </summary>
        /// <param name="rn"></param>
        public virtual void RemovNоdeBase(NodeConfig rn)
        {
            if (rn == null)
                return;
            // Only nodes already stored (id > 0) are queued for deletion in the database; new
            // nodes are only dropped from the tree. _BDConnect must have been set by GetNodeBase
            // first.
            if (rn.id > 0)
                _BDConnect.DeleteList.Add(rn);
            RemoveChild(rn);
        }

        public virtual int AddChild(NodeConfig nc)
        {
            m_Childs.Add(nc);
            // This is the position at the moment of appending; a later sort can change it.
            int index = m_Childs.Count - 1;
            // The parent is set before the add event so subscribers already see the child
            // attached.
            nc.parentNode = this;

            OnAddChildHandler(new NodeConfigArg(nc));
            // A child that arrives already locked has its flag cleared and then set again.
            // Assigning true directly would hit the early return in the Locked setter, and the new
            // ancestors' SubLockedCount would never be raised.
            if (nc.m_Locked)
            {
                nc.m_Locked = false;
                nc.Locked = true;
            }
            return index;
        }

        /// <summary>
        /// удаление ноды и всех дочерних
        /// </summary>
        /// <param name="nc"></param>
        /// <returns></returns>
        public virtual bool RemoveChild(NodeConfig nc)
        {
            try
            {
                int index = m_Childs.IndexOf(nc);
                if (index < 0)
                    return false;

                // Grandchildren are removed last-first and recursively, so each one is unlocked
                // and notified while still linked to the tree. ChildNod returns a fresh copy on
                // every call, so the list can shrink during the loop.
                while (nc.ChildNod.Length > 0)
                    nc.RemoveChild(nc.ChildNod[nc.ChildNod.Length - 1]);

                m_Childs.RemoveAt(index);
                // The event is raised on the removed node's own DeleteChildHandler, and only after
                // that are its handlers detached. A detached node raises no further events.
                nc.OnDeleteChildHandler(new NodeConfigArg(nc));

                nc.AddChildHandler = null;
                nc.ChangPropertyHandler = null;
                nc.DeleteChildHandler = null;
                // The unlock runs after the node has left the list, but while its parentNode still
                // points here. Because of that, the ancestors' SubLockedCount values are still
                // reached and lowered.
                nc.Locked = false;

                return true;
            }
            catch
            {
                return false;
            }
        }

        #region Выделение в отдельные процедуры, переход на Node 
        /// <summary>
        /// Перемещение узла в новую ноду
        /// </summary>
        /// <param name="newOwnerNode"></param>
        public virtual void MoveNode(NodeConfig newOwnerNode)
        {
            // The order matters here. The lock is released from the old ancestors, the node is
            // detached, then AddChild sets the new parent and raises the add event, the lock is
            // restored for the new ancestors, and only then is the node queued.
            bool wasLocked = Locked;
            Locked = false;
            Remove();
            newOwnerNode.AddChild(this);
            Locked = wasLocked;
            AddToMoveList();
        }

        /// <summary>
        /// Перемещение узла в текущей ноду
        /// </summary>
        /// <param name="newNode"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public virtual bool MoveNode(NodeConfig newNode, int index)
        {
            // The index may range from 0 to ChildCount. This only reorders this node's list and
            // raises no add or delete events.
            if (newNode == null || ChildCount < index)
                return false;
            m_Childs.Remove(newNode);
            m_Childs.Insert(Math.Min(index, m_Childs.Count), newNode);
            newNode.ParentNode = this;
            return true;
        }
        #endregion

        /// <summary>
        /// удаление текущей ноды из текущих дочерних нод ....
        /// </summary>
        /// <returns></returns>
        public bool Remove()
        {
            // parentNode must be non-null. The delete event is raised on this node's own handler.
            // Unlike RemoveChild, subscribed handlers and parentNode are left in place.
            if (!parentNode.m_Childs.Remove(this)) return false;
            OnDeleteChildHandler(new NodeConfigArg(this));
            return true;
        }

        /// <summary>
        /// удаление ноды из списка чилдрен у родительской ноды
        /// </summary>
        /// <returns></returns>
        public void RemoveFull()
        {
            // A root node has no parent, so the call does nothing.
            if (parentNode == null)
                return;
            parentNode.RemoveChild(this);
        }

        public NodeConfig GetChildFast(int childIndex)
        {
            // No bounds check is done here; an index outside 0..ChildCount-1 throws.
            return m_Childs[childIndex];
        }

        /// <summary>
        /// сравнение двух нод для последующей сортировки в слуе CompareNames
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public virtual int CompareTo(NodeConfig target)
        {
            // Nodes of the same type are ordered by ordinal DisplayName, with null treated as
            // empty. Across types the checks run in this order: a Dictionarys target puts this
            // node after it, Points nodes go last, Resourse nodes come next to last, and all other
            // types follow their numeric enum value. For example, Device (23) sorts before Points
            // (29).
            TypeNodeConfig o1 = NodeType;
            TypeNodeConfig o2 = target.NodeType;
            if (o1 == o2)
                return string.Compare(DisplayName ?? string.Empty, target.DisplayName ?? string.Empty, StringComparison.Ordinal);
            if (o2 == TypeNodeConfig.Dictionarys)
                return 1;
            if (o1 == TypeNodeConfig.Dictionarys)
                return -1;
            if (o1 == TypeNodeConfig.Points)
                return 1;
            if (o2 == TypeNodeConfig.Points)
                return -1;
            if (o1 == TypeNodeConfig.Resourse)
                return 1;
            if (o2 == TypeNodeConfig.Resourse)
                return -1;
            return o1.CompareTo(o2);
        }
        /// <summary>
        /// сортирует список в текущей ноде
        /// </summary>
        protected void SortInternal()
        {
            // List.Sort is unstable, so nodes that compare equal may swap places.
            m_Childs.Sort(CompareNames);
        }
        /// <summary>
        ///  сортировка дочерних нод
        /// </summary>
        protected void SortChilds()
        {
            foreach (NodeConfig nod in m_Childs)
                nod.Sort();
        }

        public virtual void Sort()
        {

        }

        /// <summary>
        /// Поиск строкового свойства текущей ноды из группы Power_controller, значение которого содержится в указанном тексте
        /// </summary>
        public PropertyDescriptor TryGetNameProperty(string findText)
        {
            if (findText == null)
                throw new ArgumentNullException("findText");
            // Users may share names, so no conflicting property is reported for them.
            if (NodeType == TypeNodeConfig.UserIASKUE)  //Для пользователя разрешаем имена совпадающие
                return null;
            var nodeConvertor = TypeDescriptor.GetConverter(this) as NodeConverterBase;
            if (nodeConvertor == null)
                return null;

            PropertyDescriptorCollection propertSet = nodeConvertor.GetProperties(this);
            if (propertSet == null)
                return null;

            foreach (PropertyDescriptor descr in propertSet)
            {
                if (descr.PropertyType == typeof(string))
                {
                    // A property matches only if it is a writable string whose Description and
                    // DisplayName both contain "power_controller" in any case, and whose current
                    // value occurs inside findText. An empty value matches any text. The first
                    // match is returned.
                    if ((descr.Description ?? string.Empty).ToLower().Contains("power_controller"))
                    {
                        if (!descr.IsReadOnly && descr.DisplayName.ToLower().Contains("power_controller"))
                            if (descr.GetValue(this) is string value && findText.Contains(value))
                                return descr;
                    }

                }
            }
            return null;
        }

        /// <summary>
        /// удаление дочерних нод 
        /// </summary>
        public void ClearChild()
        {
            // Removes from the end so earlier indexes stay valid as the list shrinks.
            for (int i = m_Childs.Count - 1; i >= 0; i--)
                RemoveChild(ChildNod[i]);
        }

        /// <summary>
        /// Получение описания для элемента перечисления
        /// </summary>
        /// <param name="entype">тип перечисления должен быть член сборки Core. или их наследник</param>
        /// <param name="elenum">елемент перечисления</param>
        /// <returns></returns>
        public static string GetEnumDiscription(Type entype, object elenum)
        {
            // Without a Description, the enum member name is used. For example,
            // (TypeNodeConfig)999 yields "999".
            if ((GetAttributeIsEnum(entype, elenum, typeof(DescriptionAttribute)) is DescriptionAttribute a))
                return a.Description;
            return elenum.ToString();
        }

        public static Attribute GetAttributeIsEnum(Type entype, object elenum, Type typeatr)
        {
            try
            {
                // An undefined enum value makes Enum.GetName return null. The lookup then throws
                // and is caught, and null is returned.
                return Attribute.GetCustomAttribute(entype.GetField(Enum.GetName(entype, elenum)), typeatr);
            }
            catch
            {

            }
            return null;
        }

        public override string ToString()
        {
            // Falls back to the type name when no display name is set.
            return DisplayName ?? base.ToString();
        }

        #region EvHandling
        /// <summary>
        /// Handler exceptions are logged and swallowed, so a failing subscriber cannot interrupt
        /// changes to the tree.
        /// </summary>
        protected void OnChangProperty(PropertyChangeArg arg)
        {
            if (ChangPropertyHandler == null)
                return;
            try
            {
                ChangPropertyHandler(this, arg);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Ошибка в  ChangPropertyHandler");
            }
        }

        protected void OnAddChildHandler(NodeConfigArg arg)
        {
            if (AddChildHandler == null)
                return;
            try
            {
                AddChildHandler(this, arg);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Ошибка в  AddChildHandler");
            }
        }

        protected virtual void OnDeleteChildHandler(NodeConfigArg arg)
        {
            if (DeleteChildHandler == null)
                return;
            try
            {
                DeleteChildHandler(this, arg);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Ошибка в  DeleteChildHandler");
            }
        }

        /// <summary>
        /// Создает список атрибутов по которым определяется тип ноды 
        /// Отдельно для УСПД
        /// </summary>
        /// <returns></returns>
        protected virtual void CreateAtrUSPD(XmlNode nod)
        {
            if (nod.OwnerDocument != null)
            {
                //создаем аттрибут типа ноды
                XmlAttribute xmlAttribut = nod.OwnerDocument.CreateAttribute("typ");
                xmlAttribut.Value = ((int)NodeType).ToString();
                // "typ" is written only when the node has an attribute collection, and "id" is
                // always appended after it. New nodes export id -1.
                if (nod.Attributes != null)
                {
                    nod.Attributes.Append(xmlAttribut);

                    //создаем аттрибут в котором храниться id записи в базе
                    xmlAttribut = nod.OwnerDocument.CreateAttribute("id");
                    xmlAttribut.Value = id.ToString();
                    nod.Attributes.Append(xmlAttribut);
                }
            }
        }

        /// <summary>
        /// Добавляет свойства узла USPD в xml узел
        /// </summary>
        /// <param name="nod"></param>
        protected virtual void CreateXmlPropertyUSPD(XmlNode nod)
        {

        }

        /// <summary>
        /// Создает xml документ из узла USPD
        /// </summary>
        /// <returns></returns>
        public virtual XmlDocument GetXMLDocumentUSPD()
        {
            XmlDocument xmldoc = new XmlDocument();
            // The document root is a single "Configuration" element that holds the tree from this
            // node down.
            XmlNode xmlnod = xmldoc.CreateNode(XmlNodeType.Element, "Configuration", "");
            xmldoc.AppendChild(xmlnod);
            GetXMLnodUSPD(xmlnod);
            return xmldoc;
        }

        /// <summary>
        /// Создает xml документ из узла IASKUE
        /// </summary>
        /// <returns></returns>
        public virtual XmlDocument GetXMLDocument()
        {
            XmlDocument xmldoc = new XmlDocument();
            XmlNode xmlnod = xmldoc.CreateNode(XmlNodeType.Element, "Configuration", "");
            xmldoc.AppendChild(xmlnod);
            GetXMLnod(xmlnod);
            return xmldoc;
        }

        protected virtual void GetXMLnod(XmlNode xmlnod)
        {
            if (xmlnod.OwnerDocument != null)
            {
                // Each node becomes one TepElement that holds its attributes and properties, with
                // its children nested inside it recursively.
                XmlNode xmlnodThis = xmlnod.OwnerDocument.CreateNode(XmlNodeType.Element, "TepElement", "");
                CreateAtr(xmlnodThis);
                xmlnod.AppendChild(xmlnodThis);
                CreateXmlProperty(xmlnodThis);
                foreach (NodeConfig nod in ChildNod)
                {
                    nod.GetXMLnod(xmlnodThis);
                }
            }
        }

        protected virtual XmlNode CreateXMLnod(XmlNode xmlnod)
        {
            if (xmlnod.OwnerDocument != null)
            {
                XmlNode xmlnodThis = xmlnod.OwnerDocument.CreateNode(XmlNodeType.Element, "TepElement", "");
                CreateAtrUSPD(xmlnodThis);
                xmlnod.AppendChild(xmlnodThis);
                CreateXmlPropertyUSPD(xmlnodThis);
                return xmlnodThis;
            }
            return null;
        }

        protected virtual void GetXMLnodUSPD(XmlNode xmlnod)
        {
            var xmlnodThis = CreateXMLnod(xmlnod);
            // Iterates the live list, so the child list must not change during the export.
            foreach (NodeConfig nod in m_Childs)
            {
                nod.GetXMLnodUSPD(xmlnodThis);
            }
        }

        /// <summary>
        /// Добавляет новое свойство ноды представленное в виде xml узла
        /// </summary>
        /// <param name="nod"></param>
        /// <param name="PropertyName"></param>
        /// <param name="Value"></param>
        /// <returns></returns>
        protected virtual XmlNode AppendPropertyUSPD(XmlNode nod, string PropertyName, object Value)
        {
            if (nod.OwnerDocument != null)
            {
                XmlNode xmlnodProp = nod.OwnerDocument.CreateNode(XmlNodeType.Element, "Property", "");
                nod.AppendChild(xmlnodProp);
                if (xmlnodProp.OwnerDocument != null)
                {
                    var xmlattr = xmlnodProp.OwnerDocument.CreateAttribute("name");
                    // With a null Value, "name" and "Value" are still written but left empty.
                    if (Value != null)
                    {
                        xmlattr.Value = PropertyName;
                    }
                    xmlnodProp.Attributes?.Append(xmlattr);

                    // Appending a node that is already the last child moves it to the same place,
                    // so the element still appears once.
                    nod.AppendChild(xmlnodProp);

                    xmlattr = xmlnodProp.OwnerDocument.CreateAttribute("Value");
                    if (Value != null)
                    {
                        xmlattr.Value = Value.ToString();
                    }
                    xmlnodProp.Attributes?.Append(xmlattr);
                }
                return xmlnodProp;
            }
            return null;
        }

        /// <summary>
        /// Создает список атрибутов по которым определяется тип ноды 
        /// </summary>
        /// <returns></returns>
        protected virtual void CreateAtr(XmlNode nod)
        {
            if (nod.OwnerDocument != null && nod.Attributes != null)
            {
                //создаем аттрибут BDGuid
                XmlAttribute xmlAttribut = nod.OwnerDocument.CreateAttribute("BDGuid");
                // A new Guid is generated on every export, so two exports of the same tree never
                // share BDGuid values.
                xmlAttribut.Value = Guid.NewGuid().ToString();
                nod.Attributes.Append(xmlAttribut);

                //создаем аттрибут с наименованием
                xmlAttribut = nod.OwnerDocument.CreateAttribute("displayname");
                xmlAttribut.Value = DisplayName;
                nod.Attributes.Append(xmlAttribut);

                //создаем аттрибут типа ноды
                xmlAttribut = nod.OwnerDocument.CreateAttribute("typ");
                xmlAttribut.Value = ((int)NodeType).ToString();
                nod.Attributes.Append(xmlAttribut);

                //создаем аттрибут в котором храниться id записи в базе
                xmlAttribut = nod.OwnerDocument.CreateAttribute("id");
                xmlAttribut.Value = id.ToString();
                nod.Attributes.Append(xmlAttribut);
            }
        }

        /// <summary>
        /// Добавляет новое свойство ноды представленное в виде xml узла
        /// </summary>
        /// <param name="nod"></param>
        /// <param name="PropertyName"></param>
        /// <param name="Value"></param>
        /// <returns></returns>
        protected virtual XmlNode AppendProperty(XmlNode nod, string PropertyName, object Value)
        {
            if (nod.OwnerDocument != null)
            {
                XmlNode xmlnodProp = nod.OwnerDocument.CreateNode(XmlNodeType.Element, "Property", "");
                nod.AppendChild(xmlnodProp);
                if (xmlnodProp.OwnerDocument != null && xmlnodProp.Attributes != null)
                {
                    var xmlattr = xmlnodProp.OwnerDocument.CreateAttribute("name");
                    if (Value != null)
                    {
                        xmlattr.Value = PropertyName;
                    }
                    xmlnodProp.Attributes.Append(xmlattr);

                    nod.AppendChild(xmlnodProp);

                    xmlattr = xmlnodProp.OwnerDocument.CreateAttribute("Value");
                    if (Value != null)
                    {
                        xmlattr.Value = Value.ToString();
                    }
                    xmlnodProp.Attributes.Append(xmlattr);

                    // ValueType is omitted for null values.
                    if (Value != null)
                    {
                        xmlattr = xmlnodProp.OwnerDocument.CreateAttribute("ValueType");
                        // ValueType holds the numeric TypeCode of the value: 9 for int, 18 for
                        // string.
                        xmlattr.Value = ((int)Type.GetTypeCode(Value.GetType())).ToString();
                        xmlnodProp.Attributes.Append(xmlattr);
                    }
                }
                return xmlnodProp;
            }
            return null;
        }

        protected virtual XmlNode AppendProperty(XmlNode nod, string PropertyName, object Value, string Type)
        {
            if (nod.OwnerDocument != null)
            {
                XmlNode xmlnodProp = nod.OwnerDocument.CreateNode(XmlNodeType.Element, "Property", "");
                nod.AppendChild(xmlnodProp);
                if (xmlnodProp.OwnerDocument != null && xmlnodProp.Attributes != null)
                {
                    var xmlattr = xmlnodProp.OwnerDocument.CreateAttribute("name");
                    if (Value != null)
                    {
                        xmlattr.Value = PropertyName;
                    }
                    xmlnodProp.Attributes.Append(xmlattr);

                    nod.AppendChild(xmlnodProp);

                    xmlattr = xmlnodProp.OwnerDocument.CreateAttribute("Value");
                    if (Value != null)
                    {
                        xmlattr.Value = Value.ToString();
                    }
                    xmlnodProp.Attributes.Append(xmlattr);

                    // The given type string is written as it is, even when Value is null.
                    xmlattr = xmlnodProp.OwnerDocument.CreateAttribute("ValueType");
                    xmlattr.Value = Type;
                    xmlnodProp.Attributes.Append(xmlattr);
                }

                return xmlnodProp;
            }
            return null;
        }


        protected virtual void CreateXmlProperty(XmlNode nod)
        {

        }
        #endregion
        /// <summary>
        /// Аргументы для наследочных событий
        /// </summary>
        public class NodeConfigArg : EventArgs
        {
            public NodeConfigArg(NodeConfig _nod)
            {
                nod = _nod;
            }

            private NodeConfig nod;

            public NodeConfig Node => nod;
        }
        public class PropertyChangeArg : EventArgs
        {
            public PropertyChangeArg(int id_nameProperty, object value, bool isdisplayname)
                : this(id_nameProperty, value)
            {
                IsDisplayName = isdisplayname;
            }

            /// <summary>
            /// Extends the display-name overload with the list-change and icon-update flags;
            /// UpdateIcon defaults to false.
            /// </summary>
            public PropertyChangeArg(int id_nameProperty, object value, bool isdisplayname, bool ischangelistproperty, bool updateIcon = false)
                : this(id_nameProperty, value, isdisplayname)
            {
                IsChangeListProperty = ischangelistproperty;
                UpdateIcon = updateIcon;
            }

            public PropertyChangeArg(int id_nameProperty, object value) : this(new AtrebuteTaget(id_nameProperty), value)
            {
            }

            /// <summary>
            /// By default a change is neither a display-name change nor a list-property change.
            /// </summary>
            public PropertyChangeArg(AtrebuteTaget atr_, object value)
            {
                Value = value;
                IsDisplayName = false;
                IsChangeListProperty = false;
                PropertyTagetAtrebute = atr_;
            }

            public AtrebuteTaget PropertyTagetAtrebute { get; protected set; }

            public object Value { get; protected set; }

            public bool IsDisplayName { get; protected set; }

            public bool IsChangeListProperty { get; protected set; }
            public bool UpdateIcon { get; protected set; }
        }

        #region Не перемещается

        public interface IMoveable
        {
            bool CanMoveTo(NodeConfig destNode);
            void AfterMove(NodeConfig sourceNode, NodeConfig destNode);
        }



        #endregion
        /// <summary>
        /// Типы узлов конфигурации.
        /// Добавлять значения в конец 
        /// </summary>
        public enum TypeNodeConfig
        {
            /// <summary>
            /// Базы, в типе "Библиотека типов устройств" (.tnc)
            /// </summary>
            [Description("Базы")]
            BDs = 0,
            [Description("База")]
            BD,
            /// <summary>
            /// Группа типовых устройств.
            /// </summary>
            [Description("Типы приборов")]
            DevicesType,
            /// <summary>
            /// Тип устройства в библиотеке (.tnc).
            /// </summary>
            [Description("Тип прибора")]
            DeviceType,
            /// <summary>
            /// Номер набора параметров для запроса устройства.
            /// </summary>
            [Description("Группа параметров в типе прибора")]
            GroupParamDeviceType,
            /// <summary>
            /// Запрос устройства. 
            /// </summary>
            [Description("Параметр типа прибора")]
            ParametrDeviceType,
            /// <summary>
            /// Группа объектов учёта.
            /// </summary>
            [Description("Типы объектов учёта")]
            PlacesType,
            /// <summary>
            /// Тип объекта учёта в библиотеке (.tnc).
            /// </summary>
            [Description("Тип объекта учёта")]
            PlaceType,
            /// <summary>
            /// Группа объектов учёта. 
            /// </summary>
            [Description("Объекты учёта")]
            Places,
            /// <summary>
            /// Объект учёта. 
            /// </summary>
            [Description("Объект учёта")]
            Place,
            /// <summary>
            /// Учтенные (измеренные или вычисленные) энергоресурсы. 
            /// </summary>
            [Description("Энергоресурс объекта учёта")]
            Resourse,
            [Description("Группа параметров ресурса")]
            GroupParametrRes,
            [Description("Параметр ресурса")]
            ParametrRes,
            /// <summary>
            /// Группа словарей.
            /// </summary>
            [Description("Словари")]
            Dictionarys,
            /// <summary>
            /// Группа дополнительных свойств для всех типов объектов учета.
            /// </summary>
            [Description("Дополнительные свойства")]
            PropertysTypePlace,
            /// <summary>
            /// Дополнительное свойство объекта учета определенного типа.
            /// </summary>
            [Description("Дополнительное свойство типа места")]
            PropertyTypePlace,
            /// <summary>
            /// Группа глобальных шаблонов отчетов для объекта учета  определенного типа.
            /// </summary>
            [Description("Шаблоны для типа места")]
            PaternsTypePlace,
            /// <summary>
            /// Глобальный шаблон отчета для объекта учета определенного типа.
            /// </summary>
            [Description("Шаблон для типа места")]
            PaternTypePlace,
            /// <summary>
            /// Группа типовых видов соединений. 
            /// </summary>
            [Description("Типы соединений")]
            ConnectTypes,
            /// <summary>
            /// Тип связи в библиотеке (.tnc). 
            /// </summary>
            [Description("Тип соединения")]
            ConnectType,
            /// <summary>
            /// Соединение на конкретном объекте учёта. 
            /// </summary>
            [Description("Соединение на объекте")]
            Connect,
            /// <summary>
            /// Конфигурация для соединения на объекте учета.
            /// </summary>
            [Description("Конфигурация соединения на объекте")]
            ConnectConfig,
            /// <summary>
            /// Группа соединений установленных на конкретном объекте учета. 
            /// </summary>
            [Description("Соединения на объекте")]
            Connects,
            /// <summary>
            /// Устройство, установленное на конкретном объекте учёта. Сопоставлено с DeviceDriver из SQL базы.
            /// </summary>
            [Description("Прибор на объекте")]
            Device,
            /// <summary>
            /// Группа параметров одного устройства, установленного на конкретном объекте учета.
            /// </summary>
            [Description("Группа параметров установленного прибора")]
            GroupParamDevice,
            /// <summary>
            /// Запрос конкретного устройства, установленного на конкретном объекте учёта. 
            /// </summary>
            [Description("Параметр прибора установленного на объекте")]
            ParametrDevice,
            /// <summary>
            /// Дополнительное свойство объекта учета.
            /// </summary>
            [Description("Дополнительное свойство объекта учета")]
            AssessmentAdditionProperty,
            /// <summary>
            /// Группа видов параметров.
            /// </summary>
            [Description("Ресурсы/Контроль параметров")]
            ResoursesType,
            [Description("Тип ресурса")]
            ResourseType,
            [Description("Группа точек чтения")]
            Points,
            [Description("Точка чтения")]
            Point,
            /// <summary>
            /// Контроллер
            /// </summary>
            [Description("УСПД")]
            USPD,
            [Description("Шаблоны нештатных ситуаций")]
            PatternsContingency,
            [Description("Шаблон нештатной ситуации")]
            PatternContingency,
            /// <summary>
            /// Веб серверы
            /// </summary>
            [Description("Веб серверы")]
            WebServers,
            /// <summary>
            /// Веб сервер
            /// </summary>
            [Description("Веб сервер")]
            WebServer,
            /// <summary>
            /// Стартер
            /// </summary>
            [Description("Стартер")]
            Starter,
            /// <summary>
            /// группа первичных преобразователей
            /// </summary>
            [Description("Первичные преобразователи")]
            SensorsType,
            /// <summary>
            /// Первичный преобразователь
            /// </summary>
            [Description("Первичный преобразователь")]
            SensorType,
            /// <summary>
            /// Группа свойств прибора учёта
            /// </summary>
            [Description("Свойства приборов учёта")]
            PropertysDevices,
            /// <summary>
            /// Группа свойств первичного приборов учёта
            /// </summary>
            [Description("Свойства первичных приборов учёта")]
            PropertysFirstDevs,
            /// <summary>
            /// Группа свойств вторичного приборов учёта
            /// </summary>
            [Description("Свойства вторичных приборов учёта")]
            PropertysSecodDivaces,
            /// <summary>
            /// Первичный преобразователь
            /// </summary>
            [Description("Первичный датчик")]
            FirstDev,

            /// <summary>
            /// Собственно вторичный прибор
            /// </summary>
            [Description("Свойcтва вторичного прибора")]
            PropertySecodDivace,
            /// <summary>
            /// Глобальные настройки
            /// </summary>
            [Description("Глобальные настройки")]
            GlobalSettings,
            /// <summary>
            /// Глобальные настройки архиватора
            /// </summary>
            [Description("Глобальные настройки архиво")]
            ArhivSettings,
            /// <summary>
            /// глобальные настройки логирования
            /// </summary>
            [Description("Глобальные настройки логирования")]
            LogSettings,

            [Description("Архивы на флеш УСПД")]
            USPDArhivPoints,

            [Description("Архив на флеш УСПД")]
            USPDArhivPoint,

            #region Группы и пользователи ИАСКУЭ
            [Description("Пользователи")]
            UsersIASKUE,
            [Description("Пользователь")]
            UserIASKUE,
            [Description("Группы пользователей")]
            UserGroupsIASKUE,
            [Description("Группа пользователей")]
            UserGroupIASKUE,
            #endregion

            /// <summary>
            /// Свойcтва первичного прибора
            /// </summary>
            [Description("Свойство первисчного прибора")]
            PropertyFistSensor,

            /// <summary>
            /// Свойcтва вторичного прибора
            /// </summary>
            [Description("Свойство вторичного прибора")]
            PropertyDevice,
            #region Энергоресурсы
            [Description("Тип группы параметров ресурса")]
            TypeGroupParametrRes,
            [Description("Тип параметра ресурса")]
            TypeParametrRes,
            [Description("Задания параметра ресурса")]
            TaskParametr,
            [Description("Задание параметра ресурса")]
            TaskItem,
            #endregion
            /// <summary>
            /// Для конфигурации УСПД используется для описания нештатных ситуаций с описанным своством DisplayName
            /// </summary>
            [Description("Нештатная ситуация")]
            ContingencyNode,
            /// <summary>
            /// Для конфигурации УСПД используется для описания шаблонов нештатных ситуаций полученных из приборов учета 
            /// </summary>
            [Description("Шаблоны нештатных ситуаций считываемых из прибора")]
            DevicePatternsContingency,
            /// <summary>
            /// Для конфигурации УСПД используется для описания шаблонов нештатных ситуаций полученных из приборов учета 
            /// </summary>
            [Description("Шаблон нештатной ситуации считываемой из прибора")]
            DevicePatternContingency,
            /// <summary>
            /// Для конфигурации УСПД используется для описания кодов нештатных ситуаций полученных из приборов учета 
            /// </summary>
            [Description("Код нештатной ситуации считываемой из прибора")]
            DeviceContingencyCode,
            /// <summary>
            /// Аналитические параметры для вычисления интересующих параметор энергоресурсов, можно самостоятельно добавлять параметры
            /// </summary>
            [Description("Аналитические параметры")]
            AnalyticsParameters,

            [Description("Договорные значения")]
            ContractValues,
            [Description("Пользовательские диапазоны")]
            UserValues,
            [Description("Метрологические диапазоны")]
            MetrologicalValues,
            [Description("Договорное значение")]
            ContractValue,
            [Description("Пользовательский диапазон")]
            UserValue,
            [Description("Метрологический диапазон")]
            MetrologicalValue,
            /// <summary>
            /// Используется для аналитических параметров, которые желают быть созданны в расширении
            /// </summary>
            [Description("Базовый класс для аналитических параметров")]
            BaseAnalytics,
            /// <summary>
            /// используется для того что бы в классе PlaceUserPatterns в свойстве POINTS
            /// возвращать отнаследованные точки чтения
            /// </summary>
            [Description("Класс-обертка для изменения шаблонов места")]
            PlaceUserPatterns,

            /// <summary>
            /// используется для того что бы конфигуратор мог определять типы баз с поддержкой конфигурирования. Используется вместо Exception, но только в конфигураторе
            /// </summary>
            [Description("Неизвестный тип")]
            Unknown,
        }
    }
}
