/*
 * Describes a UDP connection type shaped like TypeTFTPConnectNode: a TCPInfo built per instance,
 * exposed only through the read-only IPAddres and Port properties.
 */
using System;
using System.ComponentModel;
using SerialTepl;

using ConvertorsEdit;

namespace BDConfigTepl.Dictionary
{
    [Serializable]
    public class TypeUDPConnectNode : ConnectType
    {
        protected TCPInfo _TCPinfo =
            new TCPInfo(@"192.168.8.16", 1234, true);

        public TypeUDPConnectNode()
            : base(enTypeConnect.UDP)
        {
            displayname = "UDP";
        }

        /// <summary>
        /// Lets a caller pass another enTypeConnect value while the display name stays UDP.
        /// </summary>
        public TypeUDPConnectNode(enTypeConnect idtyp)
            : base(idtyp)
        {
            displayname = "UDP";
        }

        [AtrebuteTaget(51,
            typeof(enPropertyTypeConnect))]
        [ReadOnly(true)]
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
