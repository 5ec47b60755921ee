/*
 * Describes a MindCSD connection by extending TypeConnectRS, so it keeps the inherited serial
 * settings. It adds a phone number, CAN line settings and a password, each a read-only
 * pass-through to one MindCSDInfo created with the instance. DisplayName is overridden with a
 * stored string.
 */
using System;
using System.ComponentModel;
using ConvertorsEdit;
using SerialTepl;

namespace BDConfigTepl.Dictionary;

[Serializable]
public class TypeConnectMindCSD : TypeConnectRS
{
    /// <summary>
    /// Built with the parameterless constructor, so every value shown below is whatever MindCSDInfo
    /// sets by default.
    /// </summary>
    private MindCSDInfo _mindCsdInfo = new();

    /// <summary>
    /// Passes MindCSD through TypeConnectRS's enum constructor, so the inherited RS232Info defaults
    /// still apply alongside the CAN settings.
    /// </summary>
    public TypeConnectMindCSD() : base(enTypeConnect.MindCSD)
    {
    }

    public override string DisplayName => StringDecryptor.GetString(-1711321475);


    [AtrebuteTaget((int)enPropertyTypeConnect.Tel_Number, typeof(enPropertyTypeConnect))]
    [ReadOnly(true)]
    public string Tel_Number => _mindCsdInfo.Tel_Number;

    [ReadOnly(true)]
    [AtrebuteTaget((int)enPropertyTypeConnect.CAN, typeof(enPropertyTypeConnect))]
    public byte CAN => _mindCsdInfo.CAN;

    [AtrebuteTaget((int)enPropertyTypeConnect.SpeedCAN, typeof(enPropertyTypeConnect))]
    [ReadOnly(true)]
    public int SpeedCAN => _mindCsdInfo.SpeedCAN;

    [ReadOnly(true)]
    [AtrebuteTaget((int)enPropertyTypeConnect.StopbitCAN, typeof(enPropertyTypeConnect))]
    public byte StopbitCAN => _mindCsdInfo.StopbitCAN;

    [ReadOnly(true)]
    [AtrebuteTaget((int)enPropertyTypeConnect.DataBitCAN, typeof(enPropertyTypeConnect))]
    public byte DataBitCAN => _mindCsdInfo.DatabitCAN;

    [AtrebuteTaget((int)enPropertyTypeConnect.ParityCAN, typeof(enPropertyTypeConnect))]
    [ReadOnly(true)]
    public EParity ParityCAN => _mindCsdInfo.ParityCAN;

    [ReadOnly(true)]
    [AtrebuteTaget((int)enPropertyTypeConnect.PasswordMind, typeof(enPropertyTypeConnect))]
    public string PasswordMind => _mindCsdInfo.PasswordMind;
}
