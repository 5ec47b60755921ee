/*
 * Describes a TFTP connection type whose address and port come from a TCPInfo built with each
 * instance and are shown read-only; nothing in the class changes them.
 */
using System;
using System.ComponentModel;
using SerialTepl;

using ConvertorsEdit;

namespace BDConfigTepl.Dictionary
{
    [global::System.Serializable]
    public class TypeTFTPConnectNode : ConnectType
    {
        /// <summary>
        /// Every instance gets its own TCPInfo with the same built-in address and port, and derived
        /// classes can reach it because it is protected.
        /// </summary>
        protected TCPInfo _TCPinfo =
            new TCPInfo(@"192.168.8.16", 1234, true);

        public TypeTFTPConnectNode()
            : base(enTypeConnect.TFTPVzliot)
        {
            displayname = "TFTP";
        }

        public TypeTFTPConnectNode(enTypeConnect idtyp)
            : base(idtyp)
        {
            displayname = "TFTP";
        }

        [ReadOnly(true)]
        [AtrebuteTaget(53,
            typeof(enPropertyTypeConnect))]
        public string IPAddres
        {
            get
            {
                return _TCPinfo.IPAdr;
            }
        }

        [AtrebuteTaget(52,
            typeof(enPropertyTypeConnect))]
        [ReadOnly(true)]
        public int Port
        {
            get
            {
                return _TCPinfo.nPort;
            }
        }

    }
}
