/*
 * Holds two serializable settings objects edited in a property grid: a database name with its
 * comment, and PostgreSQL connection settings. The lowercase properties read and write the same
 * public fields, adding grid category and editor attributes. BDConnectInfo also turns its settings
 * into a display string, a Storgs connection object, and a hash-based identifier that stays the
 * same for the same settings.
 */
using System;
using System.Windows.Forms;
using Npgsql;

namespace BDConfigTepl
{

    [Serializable]
    public class BDCommentInfo
    {
        public string Name = "";
        public string Comment = string.Empty;

        public BDCommentInfo(string name, string comment)
        {
            Name = name;
            Comment = comment;
        }

        /// <summary>
        /// The parameterless constructor sets a default database name and an empty comment.
        /// </summary>
        public BDCommentInfo()
        {
            Name = "КСМ АСУТП1";
            Comment = string.Empty;

        }

        /// <summary>
        /// Wraps the Name field so the grid can show it under a category; both always hold the same
        /// value.
        /// </summary>
        [System.ComponentModel.Category("Описание базы")]
        public string name
        {
            get
            {
                return Name;
            }
            set
            {
                Name = value;
            }
        }

        [System.ComponentModel.Category("Описание базы")]
        public string comment
        {
            get
            {
                return Comment;
            }
            set
            {
                Comment = value;
            }
        }

    }

    [Serializable]
    public class BDConnectInfo
    {

        public string Host;
        public int Port;
        public string BDName;
        public string LoginAdmin;
        public string PasswordAdm;


        public BDConnectInfo(string host, int port, string bdname, string loginadmin,
                string passwordadm)
        {
            Host = host;
            Port = port;
            BDName = bdname;
            LoginAdmin = loginadmin;
            PasswordAdm = passwordadm;

        }

        /// <summary>
        /// The parameterless constructor fills local defaults, including the usual PostgreSQL port
        /// 5432.
        /// </summary>
        public BDConnectInfo()
        {
            Host = "127.0.0.1";
            Port = 5432;
            BDName = "TeplUchetTest";
            LoginAdmin = "postgres";
            PasswordAdm = "postgres";
        }

        [System.ComponentModel.Category("Подключение к базе")]
        [ConvertorsEdit.AtrebuteTaget((int)PropertyNames.NameProperty.BDHost)]
        public string host
        {
            get
            {
                return Host;
            }
            set
            {
                Host = value;
            }
        }

        [System.ComponentModel.Category("Подключение к базе")]
        [ConvertorsEdit.AtrebuteTaget((int)PropertyNames.NameProperty.BDPort)]
        public int port
        {
            get
            {
                return Port;
            }
            set
            {
                Port = value;
            }
        }


        public string bdName
        {
            get
            {
                return BDName;
            }
            set
            {
                BDName = value;
            }
        }

        [System.ComponentModel.Category("Подключение к базе")]
        [ConvertorsEdit.AtrebuteTaget((int)PropertyNames.NameProperty.BDLogin)]
        public string loginfadmin
        {
            get
            {
                return LoginAdmin;
            }
            set
            {
                LoginAdmin = value;
            }
        }

        /// <summary>
        /// PasswordPropertyText masks the value in the property grid.
        /// </summary>
        [System.ComponentModel.Category("Подключение к базе")]
        [ConvertorsEdit.AtrebuteTaget((int)PropertyNames.NameProperty.BDPassword)]
        [System.ComponentModel.PasswordPropertyText(true)]
        public string passwordаdm
        {
            get
            {
                return PasswordAdm;
            }
            set
            {
                PasswordAdm = value;
            }
        }


        /// <summary>
        /// Builds a unique but static string for this connection string from a hash of its settings.
        /// </summary>
        /// <param name="preffix">
        /// Optional preffix (like "DEFAULT") to be appended at the frist of returned string.
        /// </param>
        /// <param name="maxChars">
        /// Optional maximum occupied chars of returned string. It can be used (for example) to avoind schema names greater than 64 characters (which is 
        /// not accepted in PostgreSQL). If value is 0 the whole unique instance identifier will be returned.
        /// </param>
        /// <returns></returns>
        public string GetUniqueHash(string preffix = null, int maxChars = 0)
        {
            // A negative limit is rejected; 0 means no truncation.
            if (maxChars < 0)
                throw new ArgumentOutOfRangeException("maxChars");

            // All five settings, including the password, go into the hash input, so changing any
            // one of them gives a different identifier.
            var inputString = this.Host + this.Port + this.BDName + this.LoginAdmin + this.PasswordAdm;
            // MD5 over the UTF-16 bytes yields 16 bytes, which become 32 lowercase hex characters.
            byte[] bytes = System.Security.Cryptography.MD5.Create().ComputeHash(System.Text.Encoding.Unicode.GetBytes(inputString));


            var sbHash = new System.Text.StringBuilder();
            if (!String.IsNullOrWhiteSpace(preffix))
                sbHash.Append(preffix);

            foreach (byte b in bytes)
                sbHash.Append(b.ToString("x2"));

            // Truncation happens after the prefix is added, so the prefix counts toward the limit.
            // Example: "DEFAULT" plus 32 hex characters is 39; with maxChars 20, the prefix and
            // the first 13 hex characters remain.
            if (maxChars > 0 && sbHash.Length > maxChars) sbHash.Length = maxChars; 

            return sbHash.ToString();
        }

        public override string ToString()
        {
            // The display string leaves out the password.
            return string.Format("{0}@{1}:{2}/{3}", Host, Port, BDName, LoginAdmin);
        }

        public Storgs.InfoConnectPostGr ToStorgs()
        {
            // Arguments are passed in the order the Storgs constructor takes them: login, host,
            // password, database name, port.
            return new Storgs.InfoConnectPostGr(LoginAdmin, Host, PasswordAdm, BDName, Port);
        }
    }
}
