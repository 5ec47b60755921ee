/*
 * Acts as the parent node for all user groups. GetNodeBase reads the group rows through the
 * connection and adds one UserGroupNode child per row, giving each child the row's id and the same
 * connection. NewUserGroupNode adds an unsaved group that keeps id -1 until it is stored.
 */
using System.ComponentModel;
using System.Linq;
using ConvertorsEdit;

namespace BDConfigTepl
{
    [TypeConverter(typeof(NodeConverterBase))]
    public class UserGroupsNode : NodeConfig
    {
        public UserGroupsNode()
            : base(TypeNodeConfig.UserGroupsIASKUE)
        {
            id = 0;
            displayname = "Группы пользователя";
        }

        public UserGroupNode [] Groups
        {
            // Every child must be a UserGroupNode, or Cast throws InvalidCastException when the
            // array is built.
            get { return m_Childs.Cast<UserGroupNode>().ToArray(); }
        }

        public GlobalSettingsNode ParentGlobalSettingsNode
        {
            get { return ParentNode as GlobalSettingsNode; }
        }

        public override Storgs.StorageResponce GetNodeBase(ConnectBDConfig bdconnect)
        {
            // The connection is stored first so that NewUserGroupNode can reuse it later.
            _BDConnect = bdconnect;

            if (_BDConnect != null)
            {
                try
                {
                    Storgs.DSUserGroups.UserGroupsDataTable groups = _BDConnect.GetUserGroups();
                    if (groups != null)
                    {
                        foreach (object obj in groups)
                        {
                            Storgs.DSUserGroups.UserGroupsRow groupsObj = (Storgs.DSUserGroups.UserGroupsRow)obj;
                            // Null columns are replaced with empty strings on the row itself
                            // before the node is built.
                            if (groupsObj.IsCommentNull()) groupsObj.Comment = string.Empty;
                            if (groupsObj.IsNameNull()) groupsObj.Name = string.Empty;
                            UserGroupNode groupNode = new UserGroupNode(bdconnect, groupsObj.grp_id, groupsObj.Name, groupsObj.Comment);
                            AddChild(groupNode);
                        }
                    }
                    // This returns OK even when no table comes back, so a missing table reads as
                    // zero groups.
                    return Storgs.StorageResponce.OK;
                }
                catch
                {
                    // Any exception maps to this code, and children added before the failure stay
                    // attached.
                    return Storgs.StorageResponce.DataBaseNotResponce;
                }
            }
            return Storgs.StorageResponce.DataBaseNotResponce;
        }

        public UserGroupNode NewUserGroupNode()
        {
            // The group uses the stored connection, which is null if GetNodeBase has not run; it
            // starts with id -1 and the default name.
            UserGroupNode ugNode = new UserGroupNode(_BDConnect);
            AddChild(ugNode);
            return ugNode;
        }
    }
}
