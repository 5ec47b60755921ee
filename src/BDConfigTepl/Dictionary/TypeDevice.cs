/*
 * Represents one device type as a node in a configuration tree, with a comment, a set of feature
 * flags packed into AdditionInfo, and child parameters and parameter groups. GetNodeBase first
 * builds a parameter group of contingency codes read from the database for this type's id, then
 * hands over to the base load. NumbeSorting gives every parameter below the device a consecutive
 * SortOrder, using the num_sort counter shared with RefreshNumSortParam. It runs after a parameter
 * is added with id -1 and after every successful MoveNode, so the order numbers keep following the
 * tree layout.
 */
namespace BDConfigTepl.Dictionary
{
    using ConvertorsEdit;
    using DeviceWork.DeviceStructure;
    using Storgs;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    [Serializable]
    [TypeConverter(typeof(UserNodeConverter))]
    public class TypeDevice : NodeConfig
    {
        /// <summary>
        /// Same text as the literal that GetNodeBase passes as the name and comment of the
        /// contingency-code group.
        /// </summary>
        public const string ContingencyCodesGroupName = "Коды нештатных ситуаций";
        private string comment;
        /// <summary>
        /// Running counter shared by NumbeSorting and RefreshNumSortParam: it holds the next
        /// SortOrder to hand out, so each renumbering pass resets it to zero first.
        /// </summary>
        private int num_sort;

        public TypeDevice()
            : base(TypeNodeConfig.DeviceType)
        {
            comment = string.Empty;
        }

        /// <summary>
        /// The optional id defaults to -1; this() runs first, so comment starts empty and is then
        /// overwritten with the given text.
        /// </summary>
        public TypeDevice(string name, string comment, int id = -1)
            : this()
        {
            this.id = id;
            this.comment = comment;
            displayname = name;
        }

        /// <summary>
        /// Bit set behind Visible, IotTransiver, IsBacNetDevice and IsTeleOffisDevice, each of
        /// which owns one MaskSupportData bit.
        /// </summary>
        public int AdditionInfo { get; set; }

        [ReadOnly(true)]
        [AtrebuteTaget(AtributesDevice.DeviceComment)]
        public string Comment
        {
            get
            {
                return comment;
            }

            set
            {
                // Assigning an equal comment returns early, so the node is not marked changed for
                // a no-op edit.
                if (comment == value)
                {
                    return;
                }

                comment = value;
                IsChanged = true;
            }
        }

        [ReadOnly(true)]
        [AtrebuteTaget(AtributesDevice.DeviceDisplayName)]
        public override string DisplayName
        {
            get
            {
                return base.DisplayName;
            }

            set
            {
                if (base.DisplayName == value)
                {
                    return;
                }

                base.DisplayName = value;
                IsChanged = true;
                // Raises the change notification only after the base name is stored and IsChanged
                // is set, so handlers see the new value.
                OnChangProperty(new PropertyChangeArg((int)AtributesDevice.DeviceDisplayName, value, true));
            }
        }

        public TypesDevice ParentTypesDevice
        {
            get
            {
                return (TypesDevice)ParentNode;
            }
        }

        public TypeDeviceParameterGroup[] GroupsParametr
        {
            get
            {
                // Only direct children; groups nested inside groups are not included here.
                return m_Childs.OfType<TypeDeviceParameterGroup>().ToArray();
            }
        }

        public TypeDeviceParameter[] Parametrs
        {
            get
            {
                // Only parameters placed directly under the device; parameters inside groups are
                // reached through GroupsParametr.
                return m_Childs.OfType<TypeDeviceParameter>().ToArray();
            }
        }

        /// <summary>
        /// Unlike Parametrs, gathers parameters at any depth, including those inside nested groups,
        /// by visiting the whole subtree below this node.
        /// </summary>
        public TypeDeviceParameter[] AllParameters
        {
            get
            {
                var lst = new List<TypeDeviceParameter>();
                global::Utils.Navigator.ReqursiveLoop(this, x => { if (x is TypeDeviceParameter p) lst.Add(p); }); // выбираем всю цепочку по древу вплоть до параметра 
                return lst.ToArray();
            }
        }

        [AtrebuteTaget((int)PropertyNames.NameProperty.TypeDeviceVisible)]
        [TypeConverter(typeof(TeplBooleanConverter))]
        public bool Visible
        {
            get
            {
                // Reads one bit: if AdditionInfo is 5 and the mask is 4, then 5 & 4 = 4 > 0, so
                // the result is true.
                return (AdditionInfo & MaskSupportData.VisiblityParametr) > 0;
            }
            set
            {
                if (value)
                {
                    AdditionInfo |= MaskSupportData.VisiblityParametr;
                }
                else
                {
                    // Clears only this flag's bit and leaves the other bits of AdditionInfo
                    // intact.
                    AdditionInfo &= ~MaskSupportData.VisiblityParametr;
                }

                // Marks the node changed on every assignment, even when the bit already had the
                // requested value.
                isChanged = true;
            }
        }

        [TypeConverter(typeof(TeplBooleanConverter))]
        [AtrebuteTaget((int)PropertyNames.NameProperty.IotTransiver)]
        [ReadOnly(true)]
        public bool IotTransiver
        {
            get
            {
                return (AdditionInfo & MaskSupportData.IoTTransiver) > 0;
            }
            set
            {
                if (value)
                {
                    AdditionInfo |= MaskSupportData.IoTTransiver;
                }
                else
                {
                    AdditionInfo &= ~MaskSupportData.IoTTransiver;
                }

                isChanged = true;
            }
        }

        [TypeConverter(typeof(TeplBooleanConverter))]
        [ReadOnly(true)]
        [AtrebuteTaget((int)PropertyNames.NameProperty.IsBacNetDevice)]
        public bool IsBacNetDevice
        {
            get
            {
                return (AdditionInfo & MaskSupportData.BacNetDevice) > 0;
            }
            set
            {
                if (value)
                {
                    AdditionInfo |= MaskSupportData.BacNetDevice;
                }
                else
                {
                    AdditionInfo &= ~MaskSupportData.BacNetDevice;
                }

                isChanged = true;
            }
        }

        [TypeConverter(typeof(TeplBooleanConverter))]
        [AtrebuteTaget((int)PropertyNames.NameProperty.IsTeleOffisDevice)]
        [ReadOnly(true)]
        public bool IsTeleOffisDevice
        {
            get
            {
                return (AdditionInfo & MaskSupportData.TeleoffisDevice) > 0;
            }
            set
            {
                if (value)
                {
                    AdditionInfo |= MaskSupportData.TeleoffisDevice;
                }
                else
                {
                    AdditionInfo &= ~MaskSupportData.TeleoffisDevice;
                }

                isChanged = true;
            }
        }

        public override StorageResponce GetNodeBase(ConnectBDConfig bdconnect)
        {
            // The group is attached to this device before any code is built, because each
            // TypeDeviceContingencyCode constructor walks up from the group to the device type and
            // its dictionary to resolve its pattern.
            var groupKC = AddParametersGroup(0, "Коды нештатных ситуаций", "Коды нештатных ситуаций");
            groupKC.GetNodeBase(bdconnect);

            // One code node for each row returned for this device type's id; with no rows the
            // group stays empty.
            foreach (var row in bdconnect.GetDeviceContingencyCodes(id))
            {
                var dc = new TypeDeviceContingencyCode(row.dev_typ_id, row.dev_event_code, row.dev_ev_pat_id, groupKC);
                groupKC.AddChild(dc);
            }

            // The contingency-code group is added before the base load runs.
            return base.GetNodeBase(bdconnect);
        }

        public TypeDeviceParameter AddParameter(int id, string name, string comment, string readerId, int _sort)
        {
            var Param = new TypeDeviceParameter(id, name, comment, readerId, _sort);
            AddChild(Param);
            // An id of -1 marks a parameter that is not stored yet; renumbering then gives it a
            // place in the sequence instead of the _sort value it was created with.
            if (id == -1)
            {
                NumbeSorting();
            }

            return Param;
        }

        public TypeDeviceParameterGroup AddParametersGroup(int groupId, string name, string groupComment)
        {
            var group = new TypeDeviceParameterGroup(groupId, name, groupComment);
            AddChild(group);
            return group;
        }

        public override void Sort()
        {
            SortInternal();
        }

        public override bool MoveNode(NodeConfig newNode, int index)
        {
            // Renumbers only when the base move succeeds, so a rejected move leaves the existing
            // order unchanged.
            if (base.MoveNode(newNode, index))
            {
                NumbeSorting();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Direct parameters come first, then each group depth-first: with A and B directly under
        /// the device, C in group G, and D in a group inside G, the orders become A=0, B=1, C=2,
        /// D=3.
        /// </summary>
        public void NumbeSorting()
        {
            num_sort = 0;

            foreach (var p in Parametrs)
            {
                p.SortOrder = num_sort++;
            }

            foreach (var gr in GroupsParametr)
            {
                RefreshNumSortParam(gr);
            }
        }

        /// <summary>
        /// Numbers a group's own parameters before recursing into its subgroups, and keeps counting
        /// with the shared num_sort.
        /// </summary>
        private void RefreshNumSortParam(TypeDeviceParameterGroup node)
        {
            foreach (var p in node.Parametrs)
            {
                p.SortOrder = num_sort++;
            }

            foreach (var gr in node.GroupsParametr)
            {
                RefreshNumSortParam(gr);
            }
        }
    }
}
