/*
 * Decides whether two configuration nodes count as the same entry. Both nodes must be non-null and
 * have equal typ, and then only the fields chosen for that node kind are compared. The Connect
 * branch compares just the first child config of each side, mostly by port or address. The
 * ConnectConfig branch compares the full line settings. For TCP and TFTPVzliot, the Connect branch
 * re-enters the method with those children. Connects, group and unknown kinds are never equal.
 */
using System;
using BDConfigTepl;

namespace Utils
{
    /// <summary>
    /// Сравнение нодов, типа "идентичны ли два нода по содержимому"
    /// </summary>
    static public class Comparison
    {
        /// <summary>
        /// Эквивалентны ли ноды nod1 и nod2, подходят ли они для записи в таблицу.
        /// </summary>
        public static bool EqualsConfigNode(NodeConfig nod1, NodeConfig nod2)
        {
            // A null on either side gives false, so even two nulls are not equal.
            if ((nod1 == null) || (nod2 == null))
                return false;

            // Differing typ values are rejected before any cast, so each branch below only sees
            // two nodes of the same declared kind.
            if (nod1.typ != nod2.typ)
                return false;

            switch (nod1.typ)
            {
                case NodeConfig.TypeNodeConfig.USPD:
                    {
                        // The branch relies on typ matching the runtime class, since these as
                        // casts are not checked for null before fields are read.
                        USPDNode value1 = nod1 as USPDNode;
                        USPDNode value2 = nod2 as USPDNode;

                        // Every network, APN, phone and interface field must match. One differing
                        // field, such as ETH2_Mask, makes the two USPD nodes different.
                        return (value1.APN == value2.APN) && (value1.APNLogin == value2.APNLogin) && (value1.APNPassword == value2.APNPassword) && (value1.ETH1_Gate == value2.ETH1_Gate) && (value1.ETH1_IPAddress == value2.ETH1_IPAddress) &&
                            (value1.ETH1_IPServer == value2.ETH1_IPServer) && (value1.ETH1_Mask == value2.ETH1_Mask) && (value1.ETH1_Priority == value2.ETH1_Priority) && (value1.ETH2_Gate == value2.ETH2_Gate) &&
                            (value1.ETH2_IPAddress == value2.ETH2_IPAddress) && (value1.ETH2_IPServer == value2.ETH2_IPServer) && (value1.ETH2_Mask == value2.ETH2_Mask) && (value1.ETH2_Priority == value2.ETH2_Priority) &&
                            (value1.IdentUspd == value2.IdentUspd) && (value1.ipAdress == value2.ipAdress) && (value1.Port == value2.Port) && (value1.PPP_IPServer == value2.PPP_IPServer) && (value1.PPP_Priority == value2.PPP_Priority) &&
                            (value1.TelNumber == value2.TelNumber) && (value1.typeInterface == value2.typeInterface);
                    }

                case NodeConfig.TypeNodeConfig.Connect:
                    {
                        ConnectNode value1 = nod1 as ConnectNode;
                        ConnectNode value2 = nod2 as ConnectNode;

                        // The connection types are compared by id first. Children are only looked
                        // at once the ids agree.
                        if (value1.Type.id != value2.Type.id)
                            return false;

                        // A connect with no child config never matches, even when both sides are
                        // empty.
                        if ((value1.Count == 0) || (value2.Count == 0))
                            return false;

                        // Only the first child config of each connect takes part in the
                        // comparison.
                        ConnectConfigNode connectConfig1 = value1[0];
                        ConnectConfigNode connectConfig2 = value2[0];
                        // The switch uses the first node's type, which equals the second's after
                        // the id check. For example, two RS232 connects whose first configs both
                        // use "COM1" but differ in speed still return true, because only PortName
                        // is compared here.
                        switch (value1.Type.TypeConnect)
                        {
                            case ConnectType.enTypeConnect.RS232:
                                return (connectConfig1.RSInfo.PortName == connectConfig2.RSInfo.PortName);
                            case ConnectType.enTypeConnect.TCP:
                                // Re-enters this method with the two first child configs, which
                                // are then dispatched by their own typ.
                                return EqualsConfigNode(connectConfig1, connectConfig2);
                            case ConnectType.enTypeConnect.USPD_OUT:
                                // USPD_OUT, OPC, TCPMind, OPCUA and unlisted types match as soon
                                // as the type ids agree and both sides have a child.
                                return true;
                            case ConnectType.enTypeConnect.GSM:
                                return (connectConfig1.GSMInfo.PortName == connectConfig2.GSMInfo.PortName);
                            case ConnectType.enTypeConnect.TCPMoxaRealCom:
                                return (connectConfig1.TCPINFOMOXA.IPAdr == connectConfig2.TCPINFOMOXA.IPAdr) && (connectConfig1.TCPINFOMOXA.nPortMoxa == connectConfig2.TCPINFOMOXA.nPortMoxa);
                            case ConnectType.enTypeConnect.OPC:
                                return true;
                            case ConnectType.enTypeConnect.TCPMind:
                                return true;
                            case ConnectType.enTypeConnect.OPCUA:
                                return true;
                            case ConnectType.enTypeConnect.PulsarServer:
                                return connectConfig1.PulsarServerinfo.Port == connectConfig2.PulsarServerinfo.Port;
                            case ConnectType.enTypeConnect.PulsarTCPServerNS:
                                return connectConfig1.PulsarTCPServerNSinfo.Port == connectConfig2.PulsarTCPServerNSinfo.Port;
                            case ConnectType.enTypeConnect.UDP:
                                // UDP uses object.Equals on the two first configs. This is true
                                // for the same instance, or when the config type's Equals override
                                // accepts them.
                                return object.Equals(connectConfig1, connectConfig2);
                            case ConnectType.enTypeConnect.TFTPVzliot:
                                return EqualsConfigNode(connectConfig1, connectConfig2);
                            case ConnectType.enTypeConnect.TCPServerID:
                                return connectConfig1.TCPServerIDinfo.Port == connectConfig2.TCPServerIDinfo.Port;
                            case ConnectType.enTypeConnect.PLCModem:
                                return (connectConfig1.PLCInfo.PortName == connectConfig2.PLCInfo.PortName);
                            default:
                                return true;
                        }
                    }
                // This branch compares the full settings of a single connection config.
                case NodeConfig.TypeNodeConfig.ConnectConfig:
                    ConnectConfigNode value11 = nod1 as ConnectConfigNode;
                    ConnectConfigNode value12 = nod2 as ConnectConfigNode;

                    // Unlike the other branches, failed casts here are caught and give false.
                    if ((value11 == null) || (value12 == null))
                        return false;

                    // The ParentConnect types are compared with != on the Type objects themselves,
                    // not on their id as in the Connect branch.
                    if (value11.ParentConnect.Type != value12.ParentConnect.Type)
                        return false;

                    switch (value11.ParentConnect.Type.TypeConnect)
                    {
                        case ConnectType.enTypeConnect.RS232:
                            return (value11.RSInfo.PortName == value12.RSInfo.PortName) && (value11.RSInfo.DataBits == value12.RSInfo.DataBits) &&
                                (value11.RSInfo.Parity == value12.RSInfo.Parity) && (value11.RSInfo.Speed == value12.RSInfo.Speed) && (value11.RSInfo.StopBit == value12.RSInfo.StopBit);
                        case ConnectType.enTypeConnect.PLCModem:
                            return (value11.PLCInfo.PortName == value12.PLCInfo.PortName) && (value11.PLCInfo.DataBits == value12.PLCInfo.DataBits) &&
                                    (value11.PLCInfo.Parity == value12.PLCInfo.Parity) && (value11.PLCInfo.Speed == value12.PLCInfo.Speed) && (value11.PLCInfo.StopBit == value12.PLCInfo.StopBit) && (value11.PLCInfo.RS_addr == value12.PLCInfo.RS_addr);
                        // TCP, UDP and TFTPVzliot share the TCPINFO block. Address, port and
                        // server mode must all match.
                        case ConnectType.enTypeConnect.TCP:
                        case ConnectType.enTypeConnect.UDP:
                        case ConnectType.enTypeConnect.TFTPVzliot:
                            return (value11.TCPINFO.IPAdr == value12.TCPINFO.IPAdr) && (value11.TCPINFO.nPort == value12.TCPINFO.nPort) && (value11.TCPINFO.ServerMode == value12.TCPINFO.ServerMode);
                        case ConnectType.enTypeConnect.USPD_OUT:
                            return true;
                        case ConnectType.enTypeConnect.GSM:
                            return (value11.GSMInfo.PortName == value12.GSMInfo.PortName) && (value11.GSMInfo.DataBits == value12.GSMInfo.DataBits) &&
                                    (value11.GSMInfo.Parity == value12.GSMInfo.Parity) && (value11.GSMInfo.Speed == value12.GSMInfo.Speed) && (value11.GSMInfo.StopBit == value12.GSMInfo.StopBit) && (value11.GSMInfo.Tel_Number == value12.GSMInfo.Tel_Number);
                        case ConnectType.enTypeConnect.TCPMoxaRealCom:
                            return (value11.TCPINFOMOXA.IPAdr == value12.TCPINFOMOXA.IPAdr) && (value11.TCPINFOMOXA.nPortMoxa == value12.TCPINFOMOXA.nPortMoxa) &&
                                    (value11.TCPINFOMOXA.Parity == value12.TCPINFOMOXA.Parity) && (value11.TCPINFOMOXA.Speed == value12.TCPINFOMOXA.Speed) && (value11.TCPINFOMOXA.StopBit == value12.TCPINFOMOXA.StopBit) && (value11.TCPINFOMOXA.DataBits == value12.TCPINFOMOXA.DataBits);
                        case ConnectType.enTypeConnect.OPC:
                            return true;
                        case ConnectType.enTypeConnect.TCPMind:
                            return true;
                        case ConnectType.enTypeConnect.OPCUA:
                            return true;
                        case ConnectType.enTypeConnect.PulsarServer:
                            return value11.PulsarServerinfo.Port == value12.PulsarServerinfo.Port;
                        case ConnectType.enTypeConnect.PulsarTCPServerNS:
                            return value11.PulsarTCPServerNSinfo.Port == value12.PulsarTCPServerNSinfo.Port;
                        case ConnectType.enTypeConnect.TCPServerID:
                            // TCPServerID needs both the port and the client id to match. In the
                            // Connect branch, only the port is checked.
                            return (value11.TCPServerIDinfo.Port == value12.TCPServerIDinfo.Port)
                                && (value11.TCPServerIDinfo.ClientID == value12.TCPServerIDinfo.ClientID);
                        default:
                            return true;
                    }
                // Devices match on type id plus Numbe, so two devices of the same type on
                // different numbers differ.
                case NodeConfig.TypeNodeConfig.Device:
                    {
                        DeviceNode value1 = nod1 as DeviceNode;
                        DeviceNode value2 = nod2 as DeviceNode;

                        return (value1.Type.id == value2.Type.id) && (value1.Numbe == value2.Numbe);
                    }
                case NodeConfig.TypeNodeConfig.ParametrDevice:
                    {
                        DeviceParametr value1 = nod1 as DeviceParametr;
                        DeviceParametr value2 = nod2 as DeviceParametr;

                        // Parameters match on type id alone, so two parameters of the same type
                        // always compare equal.
                        return (value1.Type.id == value2.Type.id);
                    }
                // Container kinds and any unknown typ are never treated as equal.
                case NodeConfig.TypeNodeConfig.Connects:
                case NodeConfig.TypeNodeConfig.GroupParamDevice:
                default:
                    return false;
            }
        }
    }
}
