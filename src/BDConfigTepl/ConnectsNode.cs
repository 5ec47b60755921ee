using System.ComponentModel;
using System.Data;
using System.Linq;
using BDConfigTepl.Assessment;
using BDConfigTepl.Dictionary;
using ConvertorsEdit;
using Storgs;

namespace BDConfigTepl
{
    /// <summary>
    /// Группа соединений объекта учёта (ConnectNode). Базовый класс УСПД, которые читают свои
    /// соединения через GetConnections.
    /// </summary>
    [TypeConverter(typeof(NodeConverterBase))]
    public class ConnectsNode : NodeConfig
    {
        /// <summary>Справочники, из которых берутся типы соединений и приборов</summary>
        protected DictionariesNode dictionaries;

        /// <summary>
        /// Id 0, как у прочих узлов-контейнеров: группа сама в БД не хранится.
        /// </summary>
        public ConnectsNode()
            : base(TypeNodeConfig.Connects)
        {
            id = 0;
        }

        public ConnectsNode(DictionariesNode dictionaries, ConnectBDConfig bdconnect)
            : this()
        {
            this.dictionaries = dictionaries;
            _BDConnect = bdconnect;
        }

        /// <summary>
        /// Количество соединений (дочерних ConnectNode)
        /// </summary>
        public int Count
        {
            get { return m_Childs.OfType<ConnectNode>().Count(); }
        }

        /// <summary>
        /// Соединение по индексу; null, если дочерний узел не соединение
        /// </summary>
        public ConnectNode this[int index]
        {
            get { return m_Childs[index] as ConnectNode; }
        }

        /// <summary>
        /// Объект учёта, которому принадлежит группа
        /// </summary>
        public Node ParentPlaceNode
        {
            get { return ParentNode as Node; }
        }

        /// <summary>
        /// Соединения объекта учёта parentId (не относящиеся к УСПД)
        /// </summary>
        protected virtual DataTable GetConnections(int parentId)
        {
            return _BDConnect.GetConnect(parentId);
        }

        /// <summary>
        /// Читает соединения владельца parentId и их конфигурации. Ok, если всё прочитано.
        /// </summary>
        public StorageResponce GetNodeBase(ConnectBDConfig bdconnect, int parentId)
        {
            _BDConnect = bdconnect;
            DataTable connections = GetConnections(parentId);
            if (connections == null)
                return StorageResponce.Error;
            foreach (DataRow row in connections.Rows)
            {
                // The connection is attached before its configurations load, so they already see
                // their parent chain.
                ConnectNode connect = new ConnectNode(dictionaries, row);
                AddChild(connect);
                if (connect.GetNodeBase(bdconnect) != StorageResponce.Ok)
                    return StorageResponce.Error;
            }
            return StorageResponce.Ok;
        }

        /// <summary>
        /// Создать новое соединение в группе
        /// </summary>
        public ConnectNode NewConnection()
        {
            ConnectNode connect = new ConnectNode(dictionaries, _BDConnect);
            AddChild(connect);
            return connect;
        }
    }
}
