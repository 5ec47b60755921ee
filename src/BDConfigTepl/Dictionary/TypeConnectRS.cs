/*
 * Describes a serial connection. One RS232Info, created with port 1, 9600 baud, a stored stop-bit
 * string and parity off, backs four read-only properties. The enum constructor lets subclasses
 * such as TypeConnectMindCSD and TypeConnectPCIxRS232 reuse these settings under their own type.
 */
using System;
using System.ComponentModel;
using ConvertorsEdit;
using SerialTepl;

namespace BDConfigTepl.Dictionary;

[Serializable]
public class TypeConnectRS : ConnectType
{
    private RS232Info _rsInfo = new(1, 9600, StringDecryptor.GetString(-1711334083), false);


    public TypeConnectRS() : base(enTypeConnect.RS232)
    {
    }

    /// <summary>
    /// Used by subclasses; the parameterless constructor always fixes the type to RS232.
    /// </summary>
    public TypeConnectRS(enTypeConnect idtyp) : base(idtyp)
    {
    }

    public RS232Info RSINFO => _rsInfo;

    [ReadOnly(true)]
    [AtrebuteTaget((int)enPropertyTypeConnect.PortName, typeof(enPropertyTypeConnect))]
    public int PortName => _rsInfo.PortName;

    [ReadOnly(true)]
    [AtrebuteTaget((int)enPropertyTypeConnect.Speed, typeof(enPropertyTypeConnect))]
    public int Speed => _rsInfo.Speed;

    [ReadOnly(true)]
    [AtrebuteTaget((int)enPropertyTypeConnect.StopBit, typeof(enPropertyTypeConnect))]
    public string StopBit => _rsInfo.StopBit;

    [ReadOnly(true)]
    [AtrebuteTaget((int)enPropertyTypeConnect.Parity, typeof(enPropertyTypeConnect))]
    public bool Parity => _rsInfo.Parity;
}
