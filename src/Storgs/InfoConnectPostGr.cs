/*
 * Holds the five values needed to connect to a PostgreSQL database in public fields. The
 * constructor stores them as given; nothing checks for null, empty strings or the port's range.
 */
namespace Storgs
{
    /// <summary>
    /// Connection data of a PostgreSQL configuration database.
    /// </summary>
    public class InfoConnectPostGr
    {
        public string Login;
        public string Host;
        public string Password;
        public string DBName;
        public int Port;

        public InfoConnectPostGr(string login, string host, string password, string dbName, int port)
        {
            Login = login;
            Host = host;
            Password = password;
            DBName = dbName;
            Port = port;
        }
    }
}
