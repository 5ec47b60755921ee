/*
 * Models the configuration tree under a place as three typed levels: a Resource holds
 * ResourceGroups, and each group holds ResourceParameters. Nodes is a fixed root whose only data
 * is the dictionaries it was given. Each level takes its type, display name and XML type id from a
 * dictionary object (TypeResource, TypeResourceGroup, TypeResourceParameter). Changing the type of
 * a resource or group discards its children, because those children were built from the old type's
 * child list. New children are made from the first child type not yet in use. Moves are allowed
 * only into a node of the parent's kind with a matching type and no child of the same type. After
 * a move, children that already existed are flagged as changed. A ResourceParameter also loads its
 * contingency, point and analytic ranges from the database connection in GetNodeBase.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using System.Linq;

using BDConfigTepl.Dictionary;
using Utils;

namespace BDConfigTepl.Assessment
{
    /// <summary>
    /// Fixed root for places: id is 0, node type is Places, and it has no list rows and no XML
    /// properties of its own.
    /// </summary>
    public class Nodes : Node
    {

        public Nodes()
            : this(null) { }

        /// <summary>
        /// The base is given no parent and no type place; the dictionaries are kept only so that
        /// Clone can pass them on.
        /// </summary>
        public Nodes(DictionariesNode dictionaries)
            : base(null, null, (TypePlaceNode)null)
        {
            id = 0;

            this.Dictionaries = dictionaries;

            NodeType = NodeConfig.TypeNodeConfig.Places;
            // Reads the enum description of NodeType, so it must run after NodeType is assigned on
            // the line above.
            this.displayname = NodeConfig.GetEnumDiscription(typeof(NodeConfig.TypeNodeConfig), NodeType);

        }

        public BDNode ParentBDNode
        {
            get
            {
                // A null parent gives null, but a parent of another node kind throws
                // InvalidCastException.
                return (BDNode)ParentNode;
            }
        }

        public override string DisplayName
        {
            get
            {
                return displayname;
            }
        }

        public override ViewListObject[] GetListView()
        {
            // Returns an empty array rather than null, so callers can enumerate it without a
            // check.
            return new ViewListObject[0];
        }

        protected override void CreateXmlProperty(XmlNode nod)
        {

        }

        public override object Clone()
        {
            // Gives a new empty root that shares the same dictionaries object; no children are
            // copied.
            return new Nodes(this.Dictionaries);
        }
    }


    /// <summary>
    /// A resource on a place, typed by a TypeResource; the type also supplies its display name and
    /// icon, and its children are ResourceGroups.
    /// </summary>
    [TypeConverter(typeof(ConvertorsEdit.ResourseConverter))]
    public class Resource : NodeConfig, IconNodeConfig.IFriendlyIconConfig, NodeConfig.IMoveable
    {


        [TeplXmlSerialize]
        TypeResource typeresource;

        DictionariesNode dictionaries;

        public Resource() : base(NodeConfig.TypeNodeConfig.Resourse) { }

        /// <summary>
        /// Uses the first resource type in the dictionary as the default, so that list must not be
        /// empty. The database connection comes from the dictionary's parent database node.
        /// </summary>
        public Resource(DictionariesNode dns) : base(NodeConfig.TypeNodeConfig.Resourse)
        {
            dictionaries = dns;
            typeresource = dns.TypesResource.TypeResource[0];
            _BDConnect = dns.ParentBDNode.bdconnect;
            id = 0;
        }


        /// <summary>
        /// When tpres is null or not attached to a TypesResource, dictionaries and _BDConnect stay
        /// unset. typeresource still takes the given value, even null.
        /// </summary>
        public Resource(TypeResource tpres) : base(NodeConfig.TypeNodeConfig.Resourse)
        {
            if (tpres != null)
            {
                if (tpres.ParentTypesResource != null)
                {
                    dictionaries = tpres.ParentTypesResource.ParentDictonary;
                    _BDConnect = tpres.ParentTypesResource.ParentDictonary.ParentBDNode.bdconnect;
                }
            }
            typeresource = tpres;
            id = 0;
        }


        public Node ParentNod
        {
            get
            {
                return (Node)ParentNode;
            }
        }



        [ConvertorsEdit.AtrebuteTaget((int)PropertyNames.NameProperty.TypeResourePlace)]
        public TypeResource Type
        {
            get
            {
                return typeresource;
            }
            set
            {
                // The reference check means that assigning the current type again raises no events
                // and keeps the existing groups.
                if (value == typeresource)
                    return;
                typeresource = value;

                OnChangProperty(new PropertyChangeArg((int)PropertyNames.NameProperty.TypeResourePlace, value, true, false, false));
                // A second notification is sent for the icon because GetIconConfig returns the
                // type itself, so the icon changes with it.
                OnChangProperty(new PropertyChangeArg((int)PropertyNames.NameProperty.PmIcon, value, false, false, false));
                IsChanged = true;

                // GroupParametrs returns a fresh array, so removing children while walking it
                // backwards does not disturb the loop.
                foreach (ResourceGroup rn in GroupParametrs.Reverse())
                    RemovNоdeBase(rn);
            }
        }



        public override string DisplayName
        {
            get
            {
                return typeresource.DisplayName;
            }
            set
            {
                // Maps the edited text back to a sibling type of the current one. If no name
                // matches, tpr is null and it differs from the current type.
                TypeResource tpr = GetTypeResourceFromDisplayName(value);

                if (tpr != typeresource)
                {
                    typeresource = tpr;


                    OnChangProperty(new PropertyChangeArg((int)PropertyNames.NameProperty.TypeResourePlace, value, true, false, false));
                    OnChangProperty(new PropertyChangeArg((int)PropertyNames.NameProperty.PmIcon, value, false, false, false));

                    IsChanged = true;


                    // Groups built for the old type are removed in the same way as in the Type
                    // setter.
                    foreach (ResourceGroup rn in GroupParametrs.Reverse())
                        RemovNоdeBase(rn);

                }
            }
        }


        public ResourceGroup[] GroupParametrs
        {
            get
            {

                // Builds a new array filtered to ResourceGroup children on every call, so callers
                // get a snapshot.
                return m_Childs.OfType<ResourceGroup>().ToArray();
            }
        }

        /// <summary>
        /// Removes depth-first. Each grandchild goes through rn's own RemovNоdeBase, so overrides
        /// such as ResourceGroup.RemoveChild still run before rn itself is detached.
        /// </summary>
        public override void RemovNоdeBase(NodeConfig rn)
        {
            foreach (NodeConfig drc in rn.ChildNod.Reverse())
                rn.RemovNоdeBase(drc);

            RemoveChild(rn);
        }

        /// <summary>
        /// Picks the first group type of the resource type that has no group yet. Example: with
        /// types A and B and an existing group A, it creates B; when both exist, or there are no
        /// types, it returns null.
        /// </summary>
        public ResourceGroup NewResourceGroup()
        {
            ResourceGroup rgrp = null;

            foreach (NodeConfig nc in typeresource.ChildNod)
            {

                // Assumes every child of the resource type is a TypeResourceGroup; any other child
                // throws InvalidCastException.
                TypeResourceGroup GroupType = (TypeResourceGroup)nc;

                bool bretry = false;

                bretry = GroupParametrs.Any(gp => gp.Type == GroupType);


                if (bretry == false)
                {
                    rgrp = NewResourceGroup(GroupType);
                    break;
                }
            }

            return rgrp;

        }

        public ResourceGroup NewResourceGroup(TypeResourceGroup typgr)
        {
            // The new group shares this resource's connection, so parameters created under it can
            // reach the database.
            ResourceGroup rgrp = new ResourceGroup(typgr);
            rgrp._BDConnect = _BDConnect;
            AddChild(rgrp);


            return rgrp;

        }

        /// <summary>
        /// Scans all types in the same TypesResource. If several have the name, the last one wins;
        /// if none does, null is returned.
        /// </summary>
        TypeResource GetTypeResourceFromDisplayName(string a)
        {
            TypeResource trs = null;
            foreach (TypeResource tpr in typeresource.ParentTypesResource.TypeResource)
                if (tpr.DisplayName == a)
                    trs = tpr;

            return trs;


        }


        public override object Clone()
        {
            // Built from the type, so the copy finds its dictionaries and connection through it.
            // Its id is reset to 0, and each child is cloned deeply.
            Resource rcopy = new Resource(typeresource);

            foreach (NodeConfig nc in ChildNod)
            {
                NodeConfig ncc = nc.Clone() as NodeConfig;
                rcopy.AddChild(ncc);
            }

            return rcopy;
        }

        protected override void CreateAtr(XmlNode nod)
        {
            base.CreateAtr(nod);

            // Writes this resource's id as an attribute on top of those written by the base.
            XmlAttribute xatr = nod.OwnerDocument.CreateAttribute("id");
            xatr.Value = id.ToString();
            nod.Attributes.Append(xatr);
        }

        protected override void CreateXmlProperty(XmlNode nod)
        {
            AppendProperty(nod, PropertyNames.NameProperty.Name.ToString(), DisplayName);
            // The type is stored by its dictionary id, while the name is written only as display
            // text.
            AppendProperty(nod, PropertyNames.NameProperty.Type.ToString(), typeresource.id);

        }

        public IconNodeConfig GetIconConfig()
        {
            return typeresource;
        }

        /// <summary>
        /// Only a Place can receive a resource, and only when that place has no resource of the
        /// same type yet.
        /// </summary>
        bool IMoveable.CanMoveTo(NodeConfig node)
        {
            if (node.NodeType != TypeNodeConfig.Place)
                return false;

            Node dest = node as Node;
            foreach (var r in dest.Resource)
                if (r.Type == Type)
                    return false;

            return true;
        }

        void IMoveable.AfterMove(NodeConfig node, NodeConfig destNode)
        {
            foreach (ResourceGroup rg in GroupParametrs)
                foreach (ResourceParameter rp in rg.Parameters)
                    rp.IsChanged = rp.IsChanged || (!rp.IsNew);
        }
    }


    /// <summary>
    /// Group of resource parameters typed by a TypeResourceGroup; its children are
    /// ResourceParameters.
    /// </summary>
    [TypeConverter(typeof(ConvertorsEdit.ResourceGroupConverter))]
    public class ResourceGroup : NodeConfig, NodeConfig.IMoveable
    {
        [TeplXmlSerialize]
        TypeResourceGroup typegroup;

        public ResourceGroup() : base(NodeConfig.TypeNodeConfig.GroupParametrRes) { }

        /// <summary>
        /// trgr is dereferenced, so it must not be null; the display name is copied from it when
        /// the group is created.
        /// </summary>
        [ConvertorsEdit.AtrebuteTaget((int)PropertyNames.NameProperty.TypeResourePlace)]
        public ResourceGroup(TypeResourceGroup trgr) : base(NodeConfig.TypeNodeConfig.GroupParametrRes)
        {
            typegroup = trgr;
            displayname = trgr.DisplayName;
            id = 0;
        }

        public Resource ParentResource
        {
            get
            {
                return (Resource)ParentNode;
            }
        }

        [ConvertorsEdit.AtrebuteTaget((int)PropertyNames.NameProperty.NameGroupParametrRes)]
        public TypeResourceGroup Type
        {
            get
            {
                return typegroup;
            }
            set
            {
                // Same rule as Resource.Type: only a different type raises the event, marks the
                // group changed and drops its parameters.
                if (typegroup != value)
                {
                    typegroup = value;

                    var ch = new PropertyChangeArg((int)PropertyNames.NameProperty.NameGroupParametrRes, value, true, false, false);
                    OnChangProperty(ch);
                    IsChanged = true;

                    // Each child is cast to ResourceParameter while it is removed through the
                    // override below.
                    foreach (ResourceParameter rrp in ChildNod)
                        RemovNоdeBase(rrp);

                }
            }
        }

        public override string DisplayName
        {
            get
            {
                return typegroup.DisplayName;
            }
        }

        public ResourceParameter[] Parameters
        {
            get
            {
                return m_Childs.OfType<ResourceParameter>().ToArray();
            }
        }

        /// <summary>
        /// Same first-unused-type rule as Resource.NewResourceGroup, applied to the group type's
        /// parameter types; returns null when all are used.
        /// </summary>
        public ResourceParameter NewResourceParametr()
        {
            ResourceParameter rgrp = null;
            TypeResourceParameter ParameterType;
            foreach (NodeConfig nc in typegroup.ChildNod)
            {
                ParameterType = (TypeResourceParameter)nc;

                // Cast assumes every child is a ResourceParameter; any other child throws
                // InvalidCastException.
                var gp = ChildNod.Cast<ResourceParameter>().Any(gp2 => gp2.Type == ParameterType);

                if (gp == false)
                {
                    rgrp = NewResourceParametr(ParameterType);
                    break;
                }

            }

            return rgrp;

        }

        public ResourceParameter NewResourceParametr(TypeResourceParameter typpr)
        {
            ResourceParameter rp = new ResourceParameter(typpr);
            // The parameter shares the group's connection for later archive reads and corrections.
            rp._BDConnect = _BDConnect;
            AddChild(rp);

            return rp;

        }

        /// <summary>
        /// Before a parameter is detached, the device parameter linked through its point node has
        /// its back reference cleared, so it no longer points at a removed node.
        /// </summary>
        public override bool RemoveChild(NodeConfig nc)
        {
            ResourceParameter rp = nc as ResourceParameter;
            if (rp != null && rp.PointNod.Deviceparametr != null)
                rp.PointNod.Deviceparametr.PointNod = null;

            return base.RemoveChild(nc);
        }


        /// <summary>
        /// The copy gets the same type and deep clones of each parameter; its id is reset to 0.
        /// </summary>
        public override object Clone()
        {
            ResourceGroup rcopy = new ResourceGroup(typegroup);
            foreach (NodeConfig nc in ChildNod)
            {
                NodeConfig ncc = nc.Clone() as NodeConfig;
                rcopy.AddChild(ncc);
            }

            return rcopy;
        }

        protected override void CreateXmlProperty(XmlNode nod)
        {
            AppendProperty(nod, PropertyNames.NameProperty.Name.ToString(), DisplayName);
            AppendProperty(nod, PropertyNames.NameProperty.Type.ToString(), typegroup.id);
        }

        /// <summary>
        /// The target must be a Resource of the same type as the current parent and must not
        /// already hold a group of this type. Without a current parent the move is refused.
        /// </summary>
        bool IMoveable.CanMoveTo(NodeConfig node)
        {
            if (node.NodeType != TypeNodeConfig.Resourse)
                return false;

            Resource dest = node as Resource;
            if (dest == null || ParentResource == null || dest.Type != ParentResource.Type)
                return false;

            foreach (ResourceGroup rg in dest.GroupParametrs)
                if (rg.Type == Type)
                    return false;

            return true;
        }

        void NodeConfig.IMoveable.AfterMove(NodeConfig node, NodeConfig destNode)
        {
            // Stored parameters are marked changed after the move; new ones keep their flag.
            foreach (ResourceParameter r in Parameters)
                r.IsChanged = r.IsChanged || (!r.IsNew);
        }
    }

    /// <summary>
    /// Leaf parameter of a resource group. It owns daily and flash task settings, a point node, an
    /// optional first sensor, an optional contingency, and three analytic range references.
    /// </summary>
    [TypeConverter(typeof(ConvertorsEdit.ResourceParameterConverter))]
    [System.ComponentModel.Category("\rОсновные свойства")]
    public class ResourceParameter : NodeConfig, NodeConfig.IMoveable
    {
        [TeplXmlSerialize]
        TypeResourceParameter typeresourceparameter;

        [TeplXmlSerialize]
        PropertysDevices.FirstSensor firstSensor;

        [TeplXmlSerialize]
        TaskParametr DayParametrTask;

        [TeplXmlSerialize]
        TaskParametr FlashParametrTask;

        [TeplXmlSerialize]
        PointNode pointNode;

        [TeplXmlSerialize]
        ContingencyNode contingencyNode;

        /// <summary>
        /// The three range references carry no serialization attribute; GetNodeBase fills them from
        /// the database.
        /// </summary>
        UserValueNode userValueNode;
        MetrologicalValueNode metrologicalValueNode;
        ContractValueNode contractValueNode;
        public bool HideDeviceParamProperty = false;

        /// <summary>
        /// Cache for FullName, filled on the first read.
        /// </summary>
        string fullName;

        /// <summary>
        /// Set by any of the three range setters and read through IsRangesChanged.
        /// </summary>
        bool rangesChanged;

        [TeplXmlSerialize]
        string Commentst = string.Empty;

        [System.ComponentModel.Category("Диапазоны")]
        [ConvertorsEdit.AtrebuteTaget((int)PropertyNames.NameProperty.UserValueName)]
        public UserValueNode UserValue
        {
            get
            {
                return userValueNode;
            }
            set
            {
                // Only a different value raises the event, marks the node changed and flags the
                // ranges as changed; the two setters below follow the same pattern.
                if (value != userValueNode)
                {
                    userValueNode = value;
                    var ch = new PropertyChangeArg((int)PropertyNames.NameProperty.UserValueName, value, true, false, false);
                    OnChangProperty(ch);
                    IsChanged = true;
                    rangesChanged = true;
                }
            }
        }

        [System.ComponentModel.Category("Диапазоны")]
        [ConvertorsEdit.AtrebuteTaget((int)PropertyNames.NameProperty.MetrologicalValueName)]
        public MetrologicalValueNode MetrologicalValue
        {
            get
            {
                return metrologicalValueNode;
            }
            set
            {
                if (value != metrologicalValueNode)
                {
                    metrologicalValueNode = value;
                    var ch = new PropertyChangeArg((int)PropertyNames.NameProperty.MetrologicalValueName, value, true, false, false);
                    OnChangProperty(ch);
                    IsChanged = true;
                    rangesChanged = true;
                }
            }

        }

        [System.ComponentModel.Category("Диапазоны")]
        [ConvertorsEdit.AtrebuteTaget((int)PropertyNames.NameProperty.ContractValueName)]
        public ContractValueNode ContractValue
        {
            get
            {
                return contractValueNode;
            }
            set
            {
                if (value != contractValueNode)
                {
                    contractValueNode = value;
                    var ch = new PropertyChangeArg((int)PropertyNames.NameProperty.ContractValueName, value, true, false, false);
                    OnChangProperty(ch);
                    IsChanged = true;
                    rangesChanged = true;
                }
            }
        }


        public ResourceParameter()
            : this(null)
        { }

        public ResourceParameter(TypeResourceParameter typparametr)
            : base(NodeConfig.TypeNodeConfig.ParametrRes)
        {
            typeresourceparameter = typparametr;
            // An id of -1 is used for a parameter not yet read from the database; the task objects
            // and point node are created for, and tied to, this instance.
            id = -1;
            DayParametrTask = new TaskParametr(this);
            FlashParametrTask = new TaskParametr(this, true);
            pointNode = new PointNode(this);
        }

        /// <summary>
        /// Used when loading from the database: the stored id and comment are given directly
        /// instead of -1.
        /// </summary>
        public ResourceParameter(TypeResourceParameter typparametr, int idbase, string commentparametr)
            : base(NodeConfig.TypeNodeConfig.ParametrRes)
        {
            typeresourceparameter = typparametr;
            id = idbase;
            Commentst = commentparametr;
            DayParametrTask = new TaskParametr(this);
            FlashParametrTask = new TaskParametr(this, true);
            pointNode = new PointNode(this);
        }



        [ConvertorsEdit.AtrebuteTaget((int)PropertyNames.NameProperty.CommentParametrResourse)]
        [System.ComponentModel.Category("\rОсновные свойства")]
        public string Comment
        {
            get
            {
                return Commentst;
            }
            set
            {
                    // Unlike the other setters, this marks the node changed even when the value is
                    // unchanged, and raises no event.
                    Commentst = value;
                    IsChanged = true;
            }
        }

        [ConvertorsEdit.AtrebuteTaget((int)PropertyNames.NameProperty.NameParametrResourse)]
        [System.ComponentModel.Category("\rОсновные свойства")]
        public TypeResourceParameter Type
        {
            get
            {
                return typeresourceparameter;
            }
            set
            {
                if (value != typeresourceparameter)
                {
                    typeresourceparameter = value;
                    PropertyChangeArg par = new PropertyChangeArg((int)PropertyNames.NameProperty.NameParametrResourse, value, true, false, false);
                    OnChangProperty(par);
                    IsChanged = true;
                }
            }


        }


        public ContingencyNode Contingency
        {
            get
            {
                return contingencyNode;
            }
            set
            {
                // Plain assignment: no event and no change flag, unlike ContingencyPattern.
                contingencyNode = value;
            }
        }

        [ConvertorsEdit.AtrebuteTaget((int)PropertyNames.NameProperty.PatternContingencyName)]
        [System.ComponentModel.Category("\rОсновные свойства")]
        public PatternContingency ContingencyPattern
        {
            get
            {
                if (contingencyNode == null)
                    return null;
                else
                    return contingencyNode.Pattern;
            }

            set
            {
                // Three cases. Null removes the existing contingency node; a different pattern is
                // set on the existing node; a pattern with no node creates one. The event is
                // raised only when a node is created or removed.
                bool flagchang = false;
                if (contingencyNode != null)
                {
                    if (value == null)
                    {
                        RemovNоdeBase(contingencyNode);
                        contingencyNode = null;
                        flagchang = true;
                    }
                    else if (contingencyNode.Pattern != value)
                        contingencyNode.Pattern = value;
                }
                else
                {
                    if (value != null)
                    {
                        contingencyNode = new ContingencyNode(value, this);
                        flagchang = true;
                    }

                }

                if (flagchang)
                {
                    var ch = new PropertyChangeArg((int)PropertyNames.NameProperty.PatternContingencyName, value, false, true, false);
                    OnChangProperty(ch);

                }
            }
        }

        public override string DisplayName
        {
            get
            {
                return typeresourceparameter.DisplayName;
            }
        }

        /// <summary>
        /// Joins four ancestor names with the own name: parent of place, place, resource, group,
        /// parameter, e.g. "A/P/R/G/X".
        /// </summary>
        public string FullName
        {
            get
            {
                if (fullName != null)
                    return fullName;

                try
                {
                    // If any ancestor is missing, the NullReferenceException gives just
                    // DisplayName. That fallback is cached too, so later attaching does not change
                    // it.
                    fullName = string.Format("{0}/{1}/{2}/{3}/{4}", ParentNode.ParentNode.ParentNode.ParentNode.DisplayName, ParentNode.ParentNode.ParentNode.DisplayName, ParentNode.ParentNode.DisplayName, ParentNode.DisplayName, DisplayName);
                }
                catch (NullReferenceException)
                {
                    fullName = DisplayName;
                }

                return fullName;
            }
        }

        public PropertysDevices.FirstSensor FirstSen
        {
            get
            {
                return firstSensor;
            }
            set
            {
                firstSensor = value;
            }
        }

        [ConvertorsEdit.AtrebuteTaget((int)PropertyNames.NameProperty.TypeSensorParametrResourse)]
        [System.ComponentModel.Category("\rОсновные свойства")]
        public TypeSensor TypeFirstSen
        {
            get
            {
                if (FirstSen == null)
                    return null;
                else
                    return FirstSen.Type;
            }

            set
            {
                bool flagchang = false;
                // Same three-case logic as ContingencyPattern, applied to the first sensor and its
                // type.
                if (FirstSen != null)
                {
                    if (value == null)
                    {
                        RemovNоdeBase(FirstSen);
                        FirstSen = null;
                        flagchang = true;
                    }
                    else
                        if (FirstSen.Type != value)
                            FirstSen.Type = value;
                }
                else
                {
                    if (value != null)
                    {
                        // The setter creates a new FirstSensor owned by this parameter; Clone
                        // relies on this when it reads rcopy.FirstSen.
                        FirstSen = new PropertysDevices.FirstSensor(value, this);
                        flagchang = true;
                    }

                }

                if (flagchang)
                {
                    var ch = new PropertyChangeArg((int)PropertyNames.NameProperty.TypeSensorParametrResourse, value, false, true, false);
                    OnChangProperty(ch);
                }
            }
        }

        [ConvertorsEdit.AtrebuteTaget((int)PropertyNames.NameProperty.ResourceParameterID)]
        [System.ComponentModel.Category("\rОсновные свойства")]
        public int ResourceParameterID
        {
            get
            {
                return id;
            }
        }

        public bool IsRangesChanged
        {
            get
            {
                return rangesChanged;
            }
        }

        public ResourceGroup ParentResourceGroup
        {
            get
            {
                return (ResourceGroup)ParentNode;
            }
        }


        public TaskParametr ParametrTasks
        {
            get
            {
                return DayParametrTask;
            }
        }


        public TaskParametr UspdFlashParametrTasks
        {
            get
            {
                return FlashParametrTask;
            }
        }

        public PointNode PointNod

        {
            get
            {
                return pointNode;
            }
        }

        public void updateProps()
        {
            var ch = new PropertyChangeArg(156, true, false, true, false);
            OnChangProperty(ch);
        }

        public override Storgs.StorageResponce GetNodeBase(ConnectBDConfig bdconnect)
        {
            // Steps up to the resource (group, then resource) to find the database node and adds
            // one to its processed count.
            BDNode bdnodecur = Navigator.FindBDNode(this.ParentNode.ParentNode);
            if (bdnodecur != null) bdnodecur.ProcessedNodeCount++;

            // A contingency read from the database is kept only if it has a pattern; otherwise the
            // current contingencyNode is left unchanged.
            ContingencyNode contingencyNodeBase = new ContingencyNode(this);
            if (contingencyNodeBase.Pattern != null)
                contingencyNode = contingencyNodeBase;

            pointNode.GetNodeBase(bdconnect);


            BaseAnalyticsNode anode;
            // Range ids for this parameter's id are looked up in the analytics cache reached
            // through the type's dictionary chain, so Type and its parents must be set.
            int[] Rangesid = bdconnect.GetRangesForParam(id);
            if (Rangesid != null && Rangesid.Length > 0)
                foreach (int r in Rangesid)
                {
                    anode = Type.ParentTypeResourceGroup.ParentTypeResource.ParentTypesResource.ParentDictonary.AnalyticsParameters.GetRangeFromCache(r);
                    if (anode != null)
                    {
                        // Each range goes to the field matching its kind, and later ranges of one
                        // kind overwrite earlier ones. Unknown kinds are skipped. The fields are
                        // set directly, so no events fire and rangesChanged stays as it is.
                        switch (anode.TypeAnalyticsParameter)
                        {
                            case TypeAnalyticParameter.UserValues:
                                userValueNode = (UserValueNode)anode;
                                continue;
                            case TypeAnalyticParameter.MetrologicalValues:
                                metrologicalValueNode = (MetrologicalValueNode)anode;
                                continue;
                            case TypeAnalyticParameter.ContractValue:
                                contractValueNode = (ContractValueNode)anode;
                                continue;
                        }
                    }
                }
            return base.GetNodeBase(bdconnect);

        }

        public Storgs.DSParamValMany GetArhivMany(int typ_arh, DateTime dateBegin, DateTime dateEnd)
        {
            // Wraps the single id in an array for the many-parameter archive query.
            return _BDConnect.GetArhivMany(new int[] { id }, typ_arh, dateBegin, dateEnd);
        }

        public void CorrectArhiv(DateTime dateStart, double delta)
        {
            _BDConnect.CorrectArhiv(id, dateStart, delta);
        }

        public override string ToString()
        {
            // Builds place/resource/group/parameter. Unlike FullName it is not cached and throws
            // when a parent is missing.
            return ParentResourceGroup.ParentResource.ParentNod.DisplayName + "/" + ParentResourceGroup.ParentResource.DisplayName + "/" + ParentResourceGroup.DisplayName + "/" + DisplayName;
        }

        public override object Clone()
        {
            // The copy starts with id -1. The Comment setter marks the copy changed.
            ResourceParameter rcopy = new ResourceParameter(typeresourceparameter);
            rcopy.Comment = Commentst;
            // Copies each task kind's active flag, start date, period and test flag for the daily
            // tasks; the flash tasks are copied the same way below.
            foreach (TaskTypes tt in Enum.GetValues(typeof(TaskTypes)))
            {
                rcopy.DayParametrTask.Tasks[tt].Activ = DayParametrTask.Tasks[tt].Activ;
                rcopy.DayParametrTask.Tasks[tt].DateStart = DayParametrTask.Tasks[tt].DateStart;
                rcopy.DayParametrTask.Tasks[tt].Period = DayParametrTask.Tasks[tt].Period;
                rcopy.DayParametrTask.Tasks[tt].TestMagnet = DayParametrTask.Tasks[tt].TestMagnet;
            }

            // Assigning the sensor type creates a fresh FirstSensor on the copy, whose comment,
            // coefficient flag and additional properties are then copied value by value.
            rcopy.TypeFirstSen = this.TypeFirstSen;

            if (TypeFirstSen != null)
            {
                rcopy.FirstSen.Comment = this.FirstSen.Comment;
                rcopy.FirstSen.OnKoff = this.FirstSen.OnKoff;

                foreach (PropertysDevices.PropertyDevBase.enAdditionPropDev ad in Enum.GetValues(typeof(PropertysDevices.PropertyDevBase.enAdditionPropDev)))
                    rcopy.FirstSen.PropertySensor[ad].Value = FirstSen.PropertySensor[ad].Value;

            }

            foreach (TaskTypes tt in Enum.GetValues(typeof(TaskTypes)))
            {
                rcopy.UspdFlashParametrTasks.Tasks[tt].Activ = UspdFlashParametrTasks.Tasks[tt].Activ;
                rcopy.UspdFlashParametrTasks.Tasks[tt].DateStart = UspdFlashParametrTasks.Tasks[tt].DateStart;
                rcopy.UspdFlashParametrTasks.Tasks[tt].Period = UspdFlashParametrTasks.Tasks[tt].Period;
                rcopy.UspdFlashParametrTasks.Tasks[tt].TestMagnet = UspdFlashParametrTasks.Tasks[tt].TestMagnet;
            }

            return rcopy;
        }

        public void CopyTo(ResourceParameter dest)
        {
            // Unlike Clone, this keeps the id, parent and change flag. The sensor and point node
            // are handed over by reference, so both parameters then share them. Task settings go
            // through each task's own CopyTo, and the type is not copied.
            dest.ParentNode = this.ParentNode;
            dest.id = this.id;
            dest.IsChanged = this.IsChanged;


            dest.Commentst = this.Commentst;


            dest.FirstSen = FirstSen;
            dest.pointNode = this.pointNode;

            foreach (TaskTypes tt in Enum.GetValues(typeof(TaskTypes)))
                DayParametrTask.Tasks[tt].CopyTo(dest.DayParametrTask.Tasks[tt]);

            foreach (TaskTypes tt in Enum.GetValues(typeof(TaskTypes)))
                FlashParametrTask.Tasks[tt].CopyTo(dest.FlashParametrTask.Tasks[tt]);
        }

        protected override void CreateAtr(XmlNode nod)
        {
            base.CreateAtr(nod);
            XmlAttribute xatr;

            // Adds pattern="1" when a contingency pattern is set and "0" otherwise; nothing is
            // added when the node has no owner document.
            if (nod.OwnerDocument != null)
            {
                xatr = nod.OwnerDocument.CreateAttribute("pattern");

                xatr.Value = 0.ToString();

                if (this.ContingencyPattern != null)
                    xatr.Value = 1.ToString();

                if (nod.Attributes != null)
                    nod.Attributes.Append(xatr);


            }
        }

        protected override void CreateXmlProperty(XmlNode nod)
        {
            AppendProperty(nod, PropertyNames.NameProperty.Name.ToString(), DisplayName);
            AppendProperty(nod, PropertyNames.NameProperty.Type.ToString(), typeresourceparameter.id);
            AppendProperty(nod, PropertyNames.NameProperty.Comments.ToString(), Comment);
            // The contingency pattern is written, with its name and id, only when one is set.
            if (this.ContingencyPattern != null)
                AppendProperty(nod, PropertyNames.NameProperty.PatternContingencyName.ToString(), this.ContingencyPattern.DisplayName, ContingencyPattern.id.ToString());

        }


        /// <summary>
        /// A parameter can move only to a group of the same type as its current group, and only
        /// when that group lacks a parameter of this type.
        /// </summary>
        bool IMoveable.CanMoveTo(NodeConfig node)
        {
            if (node.NodeType != TypeNodeConfig.GroupParametrRes)
                return false;

            ResourceGroup dest = node as ResourceGroup;
            if (dest == null || ParentResourceGroup == null || dest.Type != ParentResourceGroup.Type)
                return false;

            foreach (ResourceParameter rp in dest.Parameters)
                if (rp.Type == Type)
                    return false;

            return true;
        }

        void NodeConfig.IMoveable.AfterMove(NodeConfig node, NodeConfig destNode)
        {
            // A stored parameter is marked changed after the move; a new one keeps its flag.
            IsChanged = IsChanged || (!IsNew);
        }
    }
}
