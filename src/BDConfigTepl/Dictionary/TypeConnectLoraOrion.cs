/*
 * Describes a LoRa Orion connection whose single visible setting is the access point held in a
 * LoraOrionInfo built for each instance.
 */
using System;
using System.ComponentModel;
using ConvertorsEdit;
using SerialTepl;

namespace BDConfigTepl.Dictionary;

[Serializable]
public class TypeConnectLoraOrion : ConnectType
{
    /// <summary>
    /// The second and third arguments come from the same lookup key, so they start equal.
    /// </summary>
    protected LoraOrionInfo _LORAOrionInfo =
        new LoraOrionInfo(string.Empty, StringDecryptor.GetString(-1711321514), StringDecryptor.GetString(-1711321514), StringDecryptor.GetString(-1711321534));

    public TypeConnectLoraOrion() : base(enTypeConnect.LoraOrion)
    {
    }

    [ReadOnly(true)]
    [AtrebuteTaget((int)enPropertyTypeConnect.IP_PintLora, typeof(enPropertyTypeConnect))]
    public string IP_Pint => _LORAOrionInfo.Ip_Point;
}
