using System;

namespace BDConfigTepl
{
    /// <summary>
    /// Содержит информацию об одной базе данных
    /// </summary>
    [Serializable]
    public class BDInfo
    {
        /// <summary>
        /// Инициализируем объект
        /// </summary>
        /// <param name="host">Имя хоста</param>
        /// <param name="port">Номер порта подключения</param>
        /// <param name="bdname">Имя базы данных</param>
        /// <param name="loginadmin">Логин пользоватеся</param>
        /// <param name="passwordadm">Пароль</param>
        /// <param name="name">Отображаемое имя</param>
        /// <param name="comment">Комментарий</param>
        public BDInfo(string host, int port, string bdname, string loginadmin, string passwordadm, string name, string comment)
        {
            // The display part and the connection part are kept as separate objects.
            CommentBase = new BDCommentInfo(name, comment);
            ConnectBase = new BDConnectInfo(host, port, bdname, loginadmin, passwordadm);
        }
        /// <summary>
        /// Конструктор для сериализации
        /// </summary>
        public BDInfo()
        {
            // Creates empty parts so that neither field is null after deserialization.
            CommentBase = new BDCommentInfo();
            ConnectBase = new BDConnectInfo();
        }

        /// <summary>
        /// Public fields, so the serializer can read and write them.
        /// </summary>
        public BDCommentInfo CommentBase;
        public BDConnectInfo ConnectBase;
    }
}
