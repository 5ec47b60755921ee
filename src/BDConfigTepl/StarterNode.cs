/*
 * Represents the root node of the configuration tree for one database connection and exposes the
 * remoting and API settings as editable properties. The constructor reads these settings from the
 * connection's stored property dictionary. A missing key keeps the field's built-in default and
 * marks the node as changed. Each setter marks the node as changed on every assignment, even when
 * the value is the same.
 */
using System;
using ConvertorsEdit;
using System.ComponentModel;
using System.Collections.Specialized;

namespace BDConfigTepl
{
    [TypeConverter(typeof(ConvertorsEdit.NodeConverterBase))]
    public class StarterNode : NodeConfig
    {
        public StarterNode(ConnectBDConfig bdconnect)
            : base(TypeNodeConfig.Starter)
        {
            id = int.MaxValue;
            // The connection must be set before the display name and both loaders run, since they
            // all read from it.
            _BDConnect = bdconnect;
            displayname = "База: " + _BDConnect.BDConnection.Database;
            LoadPropertiesRemoting();
            LoadProperties();
        }
        string m_remotingHost = "localhost";

        [AtrebuteTaget((int)PropertyNames.NameProperty.RemotingHost)]
        public string remotingHost
        {
            get { return m_remotingHost; }
            set
            {
                m_remotingHost = value;
                isChanged = true;
            }
        }

        int m_remotingPort = 9090;

        [AtrebuteTaget((int)PropertyNames.NameProperty.RemotingPort)]
        public int remotingPort
        {
            get { return m_remotingPort; }
            set
            {
                m_remotingPort = value;
                isChanged = true;
            }
        }

        UInt16 m_APIPort = 9000;

        [AtrebuteTaget((int)PropertyNames.NameProperty.APIPort)]
        public UInt16 APIPort
        {
            get { return m_APIPort; }
            set
            {
                m_APIPort = value;
                IsChanged = true;
            }
        }

        bool m_APIUSE = false;

        [AtrebuteTaget((int)PropertyNames.NameProperty.APIUSE)]
        [System.ComponentModel.TypeConverter(typeof(ConvertorsEdit.TeplBooleanConverter))]
        public bool APIUSE
        {
            get { return m_APIUSE; }
            set
            {
                m_APIUSE = value;
                IsChanged = true;
            }
        }

        bool m_remotingAutoStart = false;

        [AtrebuteTaget((int)PropertyNames.NameProperty.RemotingAutoStart)]
        [System.ComponentModel.TypeConverter(typeof(ConvertorsEdit.TeplBooleanConverter))]
        public bool remotingAutoStart
        {
            get { return m_remotingAutoStart; }
            set
            {
                m_remotingAutoStart = value;
                isChanged = true;
            }
        }

        void LoadPropertiesRemoting()
        {
            // StringDictionary stores keys in lower case and looks them up without regard to case,
            // so these keys match however they were saved.
            StringDictionary np = _BDConnect.GetBDProperties();
            const string key1 = "remotingHost";
            const string key2 = "remotingPort";
            const string key3 = "remotingAutoStart";

            if (np.ContainsKey(key1))
            {
                m_remotingHost = np[key1];
            }
            else
            {
                isChanged = true;                
            }
            if (np.ContainsKey(key2))
            {
                // Parse failures are not caught. A non-numeric port, or a flag other than "True"
                // or "False", makes Int32.Parse or Boolean.Parse throw out of the constructor.
                m_remotingPort = Int32.Parse(np[key2]);
            }
            else
            {
                isChanged = true;                
            }
            if (np.ContainsKey(key3))
            {
                m_remotingAutoStart = Boolean.Parse(np[key3]);
            }
            else
            {
                isChanged = true;                
            }
        }


        void LoadProperties()
        {
            // The dictionary is fetched again here instead of reusing the one read by
            // LoadPropertiesRemoting.
            StringDictionary np = _BDConnect.GetBDProperties();
            const string key1 = "APIPORT";
            const string key2 = "APIUSE";

            if (np.ContainsKey(key1))
            {
                // UInt16.Parse accepts 0 to 65535. A stored value such as 70000 throws
                // OverflowException, which propagates out of the constructor.
                m_APIPort = UInt16.Parse(np[key1]);
            }
            else
            {
                isChanged = true;
            }//end if
            if (np.ContainsKey(key2))
            {
                m_APIUSE = Boolean.Parse(np[key2]);
            }
            else
            {
                isChanged = true;
            }//end if
        }//end LoadProperties()
    }
}
