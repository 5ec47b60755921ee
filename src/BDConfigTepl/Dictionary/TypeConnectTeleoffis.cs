/*
 * Describes a Teleoffis connection. A TeleOffisInfo created with port 5000 and a fixed 16-digit
 * imei supplies the read-only Port and imei properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ConvertorsEdit;
using SerialTepl;

namespace BDConfigTepl.Dictionary;

[Serializable]
public class TypeConnectTeleoffis : ConnectType
{

    /// <summary>
    /// Protected, so subclasses can reach the settings that Port and imei read.
    /// </summary>
    protected TeleOffisInfo TeleOffisInfo = new TeleOffisInfo { Port=5000, imei = 1234567812345678ul };

    public TypeConnectTeleoffis() : base(enTypeConnect.Teleoffis)
    {
    }

    [ReadOnly(true)]
    [AtrebuteTaget( (int)enPropertyTypeConnect.Port, typeof(enPropertyTypeConnect))]
    public int Port
    {
        get { return TeleOffisInfo.Port; }
    }

    [ReadOnly(true)]
    [AtrebuteTaget((int)enPropertyTypeConnect.imei, typeof(enPropertyTypeConnect))]
    public ulong imei
    {
        get { return TeleOffisInfo.imei; }
    }
}
