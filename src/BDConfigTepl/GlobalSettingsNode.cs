/*
 * The global-settings node of a BDNode tree. GetNodeBase stores the connection and adds log and
 * archive settings children. It then loads users, and only when that returns Done does it create
 * and load user groups, returning the last response. The three properties return the subnodes that
 * GetNodeBase creates, so they are null until it runs, and GroupsNode stays null when loading
 * users fails.
 */
using System.ComponentModel;
using System.Windows.Forms;

using Storgs;

using ConvertorsEdit;

namespace BDConfigTepl
{
    [TypeConverter(typeof(NodeConverterBase))]
    public class GlobalSettingsNode : NodeConfig
    {
        public GlobalSettingsNode()
            : base(TypeNodeConfig.GlobalSettings)
        {
            id = 0;
        }

        /* Получить ссылку на элемент БД */
        public BDNode ParentBDNode
        {
            // The cast throws InvalidCastException when the parent is not a BDNode.
            get { return (BDNode)ParentNode; }
        }

        public UsersNode USERSNode
        {
            get { return usersNode; }
        }

        public LogSettingsNode LogSettings
        {
            get { return logSettingsNode; }
        }

        public UserGroupsNode GroupsNode
        {
            get { return groupsNode; }
        }

        #region Подузлы
        UsersNode usersNode;
        LogSettingsNode logSettingsNode;
        UserGroupsNode groupsNode;
        #endregion

        /// <summary>
        /// чтение конфигурации из БД
        /// </summary>
        /// <param name="bdconnect">подключение к БД</param>
        /// <returns>результат чтения</returns>
        public override StorageResponce GetNodeBase(ConnectBDConfig bdconnect)
        {

            this._BDConnect = bdconnect;

            logSettingsNode = new LogSettingsNode(this._BDConnect);
            this.AddChild(logSettingsNode);
            // The archive settings node is kept in no field, so it can only be reached through the
            // child list.
            this.AddChild(new ArhivSettingsNode(this._BDConnect));

            // Грузим список пользователей
            usersNode = new UsersNode();
            this.AddChild(usersNode);
            StorageResponce sr = usersNode.GetNodeBase(bdconnect);
            // If loading users does not return Done, that response is returned as-is and no groups
            // node is added.
            if (sr == StorageResponce.Done)
            {
                groupsNode = new UserGroupsNode();
                this.AddChild(groupsNode);
                sr = groupsNode.GetNodeBase(bdconnect);
            }

            return sr;
        }
    }
}
