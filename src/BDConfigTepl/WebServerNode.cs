using System.ComponentModel;
using BELRINIA.WebServer.Core;
using ConvertorsEdit;

namespace BDConfigTepl
{
    /// <summary>
    /// Web-вывод: база данных проекта, к которой подключается веб-сервер. Ключи подключения
    /// (sv_db_*) пишутся в файл настроек веб-сервера и читаются из него.
    /// </summary>
    [TypeConverter(typeof(WebServerNodeConverter))]
    public class WebServerNode : NodeConfig
    {
        private readonly Settings settings = new Settings();
        private BDNode bdNode;

        public WebServerNode(BDsNode dbNodes)
            : base(TypeNodeConfig.WebServer)
        {
            DbNodes = dbNodes;
        }

        /// <summary>
        /// Базы, из которых выбирается база веб-сервера
        /// </summary>
        public BDsNode DbNodes { get; }

        /// <summary>
        /// Файл настроек веб-сервера. При загрузке выбранной становится база проекта с теми же
        /// сервером, портом и именем.
        /// </summary>
        public string FileName
        {
            get { return settings.FileName; }
            set
            {
                settings.FileName = value;
                bdNode = null;
                if (value == null || DbNodes == null)
                    return;
                foreach (BDNode bd in DbNodes.ChildNod)
                {
                    BDConnectInfo info = bd.BdIndo.ConnectBase;
                    if (info.Host == settings.Get(Settings.SV_DB_HOST) && info.Port.ToString() == settings.Get(Settings.SV_DB_PORT)
                        && info.BDName == settings.Get(Settings.SV_DB_NAME))
                    {
                        bdNode = bd;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// База веб-сервера; null - не задана. Выбор сразу записывается в файл настроек.
        /// </summary>
        [AtrebuteTaget((int)PropertyNames.NameProperty.BDNameWeb)]
        public BDNode BDName
        {
            get { return bdNode; }
            set
            {
                if (value == bdNode)
                    return;
                bdNode = value;
                if (settings.FileName != null)
                {
                    BDConnectInfo info = value == null ? null : value.BdIndo.ConnectBase;
                    settings.Set(Settings.SV_DB_HOST, info == null ? string.Empty : info.Host);
                    settings.Set(Settings.SV_DB_PORT, info == null ? string.Empty : info.Port.ToString());
                    settings.Set(Settings.SV_DB_NAME, info == null ? string.Empty : info.BDName);
                    settings.Set(Settings.SV_DB_USER, info == null ? string.Empty : info.LoginAdmin);
                    settings.Set(Settings.SV_DB_PASS, info == null ? string.Empty : info.PasswordAdm);
                    settings.Apply();
                }
                OnChangProperty(new PropertyChangeArg((int)PropertyNames.NameProperty.BDNameWeb, value));
            }
        }
    }
}
