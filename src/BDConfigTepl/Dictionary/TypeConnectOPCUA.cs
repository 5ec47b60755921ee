/*
 * Describes an OPC UA connection. One OPCUAInfo, made with a stored URL and an empty username and
 * password, backs the read-only URL, Username and Password properties and is also exposed whole
 * through OPCUAinfo.
 */
using System;
using System.ComponentModel;
using ConvertorsEdit;
using SerialTepl;

namespace BDConfigTepl.Dictionary;

[Serializable]
public class TypeConnectOPCUA : ConnectType
{
    private OPCUAInfo _OPCUAinfo = new(StringDecryptor.GetString(-1711319943), string.Empty, string.Empty);

    public TypeConnectOPCUA() : base(enTypeConnect.OPCUA)
    {
    }

    /// <summary>
    /// Exposes the whole settings object beside the per-field properties; unlike them, it carries
    /// no ReadOnly or AtrebuteTaget attribute.
    /// </summary>
    public OPCUAInfo OPCUAinfo => _OPCUAinfo;


    [ReadOnly(true)]
    [AtrebuteTaget((int)enPropertyTypeConnect.URL, typeof(enPropertyTypeConnect))]
    public string URL => _OPCUAinfo.URL;

    [ReadOnly(true)]
    [AtrebuteTaget((int)enPropertyTypeConnect.Username, typeof(enPropertyTypeConnect))]
    public string Username => _OPCUAinfo.Username;

    [ReadOnly(true)]
    [AtrebuteTaget((int)enPropertyTypeConnect.Password, typeof(enPropertyTypeConnect))]
    public string Password => _OPCUAinfo.Password;

    public override string DisplayName => StringDecryptor.GetString(-1711321597);
}
