/*
 * Mirrors TypeConnectRadioLink for the RadioUSB type. A readonly RadioUSBInfo with port 1, 921600
 * baud, a stored stop-bit string, parity off and 8 feeds four read-only properties tagged with the
 * RadioUSB enum members.
 */
using System;
using System.ComponentModel;
using ConvertorsEdit;
using SerialTepl;

namespace BDConfigTepl.Dictionary;

[Serializable]
public class TypeConnectRadioUSB : ConnectType
{
    /// <summary>
    /// The final 8 has no matching property and can only be read through RADIOUSBINFO.
    /// </summary>
    private readonly RadioUSBInfo _rsInfo = new(1, 921600, StringDecryptor.GetString(-1711334083), false, 8);

    public TypeConnectRadioUSB() : base(enTypeConnect.RadioUSB)
    {
    }

    /// <summary>
    /// Lets a subclass keep these settings under a different enTypeConnect value.
    /// </summary>
    public TypeConnectRadioUSB(enTypeConnect idtyp) : base(idtyp)
    {
    }

    public RadioUSBInfo RADIOUSBINFO => _rsInfo;

    [ReadOnly(true)]
    [AtrebuteTaget((int)enPropertyTypeConnect.RadioUSBPortName, typeof(enPropertyTypeConnect))]
    public int PortName => _rsInfo.PortName;

    [ReadOnly(true)]
    [AtrebuteTaget((int)enPropertyTypeConnect.RadioUSBSpeed, typeof(enPropertyTypeConnect))]
    public int Speed => _rsInfo.Speed;

    [ReadOnly(true)]
    [AtrebuteTaget((int)enPropertyTypeConnect.RadioUSBStopBit, typeof(enPropertyTypeConnect))]
    public string StopBit => _rsInfo.StopBit;

    [ReadOnly(true)]
    [AtrebuteTaget((int)enPropertyTypeConnect.RadioUSBParity, typeof(enPropertyTypeConnect))]
    public bool Parity => _rsInfo.Parity;
}
