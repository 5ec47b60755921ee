/*
 * Describes a radio link connection with serial-style settings. A readonly RadioLinkInfo, set to
 * port 1, 921600 baud, a stored stop-bit string, parity off and a fifth value of 8, feeds four
 * read-only properties tagged with RadioLink enum members.
 */
using System;
using System.ComponentModel;
using ConvertorsEdit;
using SerialTepl;

namespace BDConfigTepl.Dictionary;

[Serializable]
public class TypeConnectRadioLink : ConnectType
{
    /// <summary>
    /// Readonly, so the reference is fixed after construction; the fifth value has no property here
    /// and is reachable only through RADIOLINKINFO.
    /// </summary>
    private readonly RadioLinkInfo _rsInfo = new(1, 921600, StringDecryptor.GetString(-1711334083), false, 8);

    public TypeConnectRadioLink() : base(enTypeConnect.RadioLink)
    {
    }

    /// <summary>
    /// Lets the same radio settings be reused under another enTypeConnect value.
    /// </summary>
    public TypeConnectRadioLink(enTypeConnect idtyp) : base(idtyp)
    {
    }

    public RadioLinkInfo RADIOLINKINFO => _rsInfo;

    [ReadOnly(true)]
    [AtrebuteTaget((int)enPropertyTypeConnect.RadioLinkPortName, typeof(enPropertyTypeConnect))]
    public int PortName => _rsInfo.PortName;

    [ReadOnly(true)]
    [AtrebuteTaget((int)enPropertyTypeConnect.RadioLinkSpeed, typeof(enPropertyTypeConnect))]
    public int Speed => _rsInfo.Speed;

    [ReadOnly(true)]
    [AtrebuteTaget((int)enPropertyTypeConnect.RadioLinkStopBit, typeof(enPropertyTypeConnect))]
    public string StopBit => _rsInfo.StopBit;

    [AtrebuteTaget((int)enPropertyTypeConnect.RadioLinkParity, typeof(enPropertyTypeConnect))]
    [ReadOnly(true)]
    public bool Parity => _rsInfo.Parity;
}
