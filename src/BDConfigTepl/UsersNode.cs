using System.ComponentModel;
using System.Data;
using ConvertorsEdit;
using Storgs;

namespace BDConfigTepl
{
    /// <summary>
    /// Пользователи ИАСКУЭ глобальных настроек.
    /// </summary>
    [TypeConverter(typeof(NodeConverterBase))]
    public class UsersNode : NodeConfig
    {
        public UsersNode()
            : base(TypeNodeConfig.UsersIASKUE)
        {
            // Zero, like UserGroupsNode: the container itself is never stored.
            id = 0;
            displayname = "Пользователи";
        }

        /// <summary>
        /// Читает пользователей. Ok при успехе (GlobalSettingsNode грузит группы только после него).
        /// </summary>
        public override StorageResponce GetNodeBase(ConnectBDConfig bdconnect)
        {
            _BDConnect = bdconnect;
            if (_BDConnect == null)
                return StorageResponce.DataBaseNotResponce;
            try
            {
                DSUser.User_cntDataTable users = _BDConnect.GetUsers();
                // A null table still counts as success, leaving no children.
                if (users != null)
                {
                    foreach (DataRow row in users.Rows)
                        AddChild(new UserNode(bdconnect, row));
                }
                return StorageResponce.Ok;
            }
            catch
            {
                return StorageResponce.DataBaseNotResponce;
            }
        }
    }
}
