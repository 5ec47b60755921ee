/*
 * Describes a BACnet-over-UDP connection. The constructor tags the base with BacNetUdp, and two
 * read-only properties pass through the address and port of one BacNetUDPInfo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ConvertorsEdit;
using SerialTepl;

namespace BDConfigTepl.Dictionary;

[Serializable]
public class TypeConnectBacNetUDP : ConnectType
{
    /// <summary>
    /// Starts with an empty address and port 47808, the standard BACnet/IP UDP port.
    /// </summary>
    protected BacNetUDPInfo _BacNetUDP = new BacNetUDPInfo { IpАdr=string.Empty, port=47808};

    public TypeConnectBacNetUDP() : base(enTypeConnect.BacNetUdp)
    {
    }
    [ReadOnly(true)]
    [AtrebuteTaget((int)enPropertyTypeConnect.IP_Pint, typeof(enPropertyTypeConnect))]
    public string IP_Pint {
        get { return _BacNetUDP.IpАdr; }
    }

    [ReadOnly(true)]
    [AtrebuteTaget((int)enPropertyTypeConnect.IP_Port, typeof(enPropertyTypeConnect))]
    public int IP_Port
    {
        get { return _BacNetUDP.port; }
    }
}
