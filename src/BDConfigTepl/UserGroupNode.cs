/*
 * Models one user group as a configuration tree node, holding its name, comment and auto-insert
 * flag plus three sets tied to the group's database id. Each set is filled on the first read of
 * its property. The ids for resource parameters and places are read through the connection and
 * matched against nodes found by walking the tree down from the database node above the parent
 * groups collection. Pattern ids are stored directly. Assigning a set marks the node changed and
 * raises that set's own flag, so a saver can tell which sets were edited.
 */
using System.Collections;
using System.ComponentModel;
using ConvertorsEdit;
using BDConfigTepl.Assessment;

namespace BDConfigTepl
{
    [TypeConverter(typeof(NodeConverterBase))]
    public class UserGroupNode : NodeConfig
    {
        #region Поля класса
        /// <summary>
        /// Default name for a group built without a database row; the full constructor replaces it
        /// only when it is given a non-null name.
        /// </summary>
        private string name           = "новый";
        private string comment;
        private bool   autoInsertObj = false;

        /// <summary>
        /// Lazy caches where null means not loaded yet; each entry maps a node or id to itself, so
        /// the table works as a set.
        /// </summary>
        private Hashtable mDependResParam;
        private Hashtable mDependPlaces;
        private Hashtable mPaternRep;

        /// <summary>
        /// Raised by the matching Hashtable setters; nothing in this class clears them again.
        /// </summary>
        private bool isDependChanged = false;
        private bool isPlacesChanged = false;
        private bool isPaternRepChanged = false;
        #endregion

        #region Конструкторы класса
        /// <summary>
        /// An id of -1 marks a group not yet stored; the loaders query only when id &gt; 0, so a
        /// new group reads as three empty sets.
        /// </summary>
        public UserGroupNode()
            : base(TypeNodeConfig.UserGroupIASKUE)
        { id = -1; }

        public UserGroupNode(ConnectBDConfig bdconnect)
            : this() { _BDConnect = bdconnect; }

        public UserGroupNode(ConnectBDConfig bdconnect, int grpid, string name, string comment)
            : this(bdconnect)
        {
            // A null name keeps the default, while a null comment becomes an empty string.
            if (name != null) this.name = name;
            if (comment != null)
                this.comment = comment;
            else
                this.comment = string.Empty;
            this.id      = grpid;
        }
        #endregion

        #region Свойства класса
        public bool IsDependChanged{ get => isDependChanged; set => isDependChanged = value; }
        public bool IsPlacesChanged{ get => isPlacesChanged; set => isPlacesChanged = value; }
        public bool IsPaternRepChanged{ get => isPaternRepChanged; set => isPaternRepChanged = value; }

        public Hashtable DependResParam
        {
                get
                {
                    // The loader assigns a fresh table before querying, so an empty result is
                    // cached too; setting the property to null makes the next read reload it.
                    if (mDependResParam == null) GetDependResParam();
                    return mDependResParam;
                }
                // The caller's table is stored as is, not copied, so later edits to it show
                // through this property.
                set { mDependResParam = value; this.IsChanged = true; isDependChanged = true; }
        }

        public Hashtable DependPlaces
        {
            get
            {
                if (mDependPlaces == null) GetDependPlaces();
                return mDependPlaces;
            }
            set { mDependPlaces = value; this.IsChanged = true; isPlacesChanged = true; }
        }

        public Hashtable PaternRep
        {
            get
            {
                if (mPaternRep == null) GetPaternRep();
                return mPaternRep;
            }
            set { mPaternRep = value; this.IsChanged = true; isPaternRepChanged = true; }
        }

        /// <summary>
        /// Null when the parent is not a UserGroupsNode; the loaders go through this property, so
        /// they need the node already attached.
        /// </summary>
        public UserGroupsNode UserGroups
        {
            get
            {
                return ParentNode as UserGroupsNode;
            }
        }

        #region Сериализуемые Свойства класса

        [AtrebuteTaget((int)PropertyNames.NameProperty.UserGroupName)]
        public string Name
        {
            get => name;
            set
            {
                PropertyChangeArg chArg = new PropertyChangeArg((int)PropertyNames.NameProperty.UserGroupName, value, true);

                name = value;
                isChanged = true;
                // The event fires after the field is updated, so handlers reading Name see the new
                // value.
                OnChangProperty(chArg);
            }
        }

        [AtrebuteTaget((int)PropertyNames.NameProperty.UserGroupComment)]
        public string Comment
        { 
            get => comment;
            // Unlike Name, this setter marks the node changed but raises no change notification.
            set { comment = value; isChanged = true; }
        }

        public bool AutoInserObject
        { 
            get => autoInsertObj;
            set
            {
                PropertyChangeArg chgArg = new PropertyChangeArg(154, value, true);
                autoInsertObj = value;
                isChanged = true;
                OnChangProperty(chgArg);
            }
        }

        public override string DisplayName { get => name; }
        #endregion
        #endregion

        #region Методы класса
        /// <summary>
        /// Рекурсивный перебор узлов дерева 
        /// </summary>
        private void GetDependResParam(int[] source, NodeConfig locNode)
        {
            // Recursion stops at each ResourceParameter and does not visit its children. Any other
            // node is searched all the way down. If source contains the same id twice, for example
            // {5, 5}, the second Add for node 5 throws ArgumentException because the key already
            // exists.
            if(locNode != null && source != null && source.Length > 0)
            {
                var resparam = locNode as ResourceParameter;
                if(resparam != null)
                {
                    foreach (var item in source)
                    {
                        if (item == resparam.id) mDependResParam.Add(resparam, resparam);
                    }
                }
                else
                {   // Проверяем все дочерние относительно данного
                    foreach (NodeConfig item in locNode.ChildNod)
                    {
                        GetDependResParam(source, item);
                    }
                }
            }
        }

        private void GetDependResParam()
        {
            // The table is replaced before any check, so every early exit still leaves an empty,
            // cached set.
            mDependResParam = new Hashtable();
            if (id > 0 && _BDConnect != null)
            {
                int[] dependResParam = _BDConnect.GetParamResForUserGroup(id);
                if (dependResParam != null)
                {
                    // This chain assumes the node sits under UserGroupsNode, which sits under
                    // GlobalSettingsNode, which has a parent BDNode.
                    BDNode bdNode = UserGroups.ParentGlobalSettingsNode.ParentBDNode;
                    if (bdNode != null && dependResParam.Length > 0) GetDependResParam(dependResParam, bdNode);
                }
            }
        }

        private void GetDepPlaces(int[] source, NodeConfig locNode)
        {
            if (locNode != null && source != null && source.Length > 0)
            {
                // Unlike the resource-parameter walk, a matching Node's children are still
                // visited, so nested places are found at every depth.
                var place = locNode as Node;
                if (place != null)
                {
                    foreach (var item in source)
                    {
                        // The break stops a repeated id in source from adding the same place
                        // twice.
                        if (item == place.id) { mDependPlaces.Add(place, place); break; }
                    }
                }

                // Проверяем все дочерние относительно данного
                foreach (NodeConfig item in locNode.ChildNod) { GetDepPlaces(source, item); }
            }
        }

        private void GetDependPlaces()
        {
            mDependPlaces = new Hashtable();
            if (id > 0 && _BDConnect != null)
            {
                int[] dependPlaces = _BDConnect.GetPlacesForUserGroup(id);
                if (dependPlaces != null)
                {
                    BDNode bdNode = UserGroups.ParentGlobalSettingsNode.ParentBDNode;
                    if (bdNode != null && dependPlaces.Length > 0) GetDepPlaces(dependPlaces, bdNode);
                }
            }
        }

        private void GetPaternRep()
        {
            mPaternRep = new Hashtable();
            if (id > 0 && _BDConnect != null)
            {
                int[] ind = _BDConnect.GetPaternRepForUserGroup(id);
                if (ind != null && ind.Length > 0)
                {
                    // The ids are stored as keys mapped to themselves without any tree lookup; a
                    // repeated id in the array makes Add throw.
                    foreach (int item in ind)
                    {
                        mPaternRep.Add(item, item);
                    }
                }
            }
        }


        public Hashtable GetPaternRep(int plc_typ)
        {
            // This query is sent to the connection on every call and not cached, so it needs
            // _BDConnect to be set.
            return _BDConnect.GetPaternRep(plc_typ);
        }
        #endregion
    }
}
