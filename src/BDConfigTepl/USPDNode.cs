/*
 * Holds the editable settings of one USPD node in the configuration tree: it loads them from
 * storage rows, exposes them as property-grid properties and writes them back as XML. Stored rows
 * arrive as name/value pairs. SetIndefic matches each row against the PropertyUSPD enum and writes
 * private fields directly. After that, the setters set IsChanged only when a value really changes.
 * The selected interface (ETH1, ETH2 or PPP) and three priority fields are kept in step: setting
 * typeInterface rewrites the priorities, and loading derives the interface from them.
 * GetXMLnodUSPD also appends Task elements built from the read tasks of resource parameters found
 * under the node's connections.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Windows.Forms.Design;
using System.Xml;
using Logging;
using Npgsql;
using BDConfigTepl.Assessment;
using BDConfigTepl.Dictionary;
using Storgs;
using ACommentAttribute = ConvertorsEdit.CommentDescriptAttr;
using AConvertTypeIntfaceAttr = ConvertorsEdit.PropertyTypeIntefaceAttribute;
using ATagetAttribute = ConvertorsEdit.AtrebuteTaget;
using StructDS = Storgs.DSUSPDcnt;
using TeplBooleanConverter = ConvertorsEdit.TeplBooleanConverter;

namespace BDConfigTepl
{
	[TypeConverter(typeof(ConvertorsEdit.USPDNodeConverter))]
	public partial class USPDNode : ConnectsNode, NodeConfig.IMoveable, IUSPDNode
	{
		/// <summary>
		/// Serialized backing state for the grid properties below. SetIndefic assigns these fields
		/// directly, bypassing the setters, and then clears IsChanged.
		/// </summary>
		[TeplXmlSerialize] private bool logOn;

		[TeplXmlSerialize] private bool sysLogOn;

		/// <summary>
		/// Interface priorities. The typeInterface setter zeroes all three and gives only the
		/// selected interface a nonzero value. SetIndefic compares them against ppp_Pririty to pick
		/// fisrtInterface.
		/// </summary>
		[TeplXmlSerialize] private ushort ethernet1Priority;

		[TeplXmlSerialize] private ushort ethernet2Priority;

		/// <summary>Повторное чтение при ошибках</summary>
		[TeplXmlSerialize] private bool isRepeatErrorRead = false;

		/// <summary>
		/// Port for both IPend and PriorityIP. Being ushort, it is limited to 0 to 65535.
		/// </summary>
		[TeplXmlSerialize] private ushort port = 30000;

		[TeplXmlSerialize] private bool slaveOn = true;

		[TeplXmlSerialize] private bool autoLoad = true;

		[TeplXmlSerialize] private string sysLogServer_IPAddress = string.Empty;

		/// <summary>
		/// Selected interface. The PPP default agrees with the default ppp_Pririty of 3 while both
		/// Ethernet priorities start at 0, so a fresh node's interface and priorities match.
		/// </summary>
		[TeplXmlSerialize]
		private enTypeInterface fisrtInterface = enTypeInterface.PPP;

		[TeplXmlSerialize] private ushort structureId = 200;

		[TeplXmlSerialize] private string identUspd = "50510000010107D9001F1414223F328707";

		/// <summary>
		/// Milliseconds, according to the PropertyUSPD description: 300000 ms is 5 minutes between
		/// link checks on an open connection.
		/// </summary>
		[TeplXmlSerialize] private uint periodTest = 300000;

		/// <summary>
		/// Milliseconds to wait for a packet acknowledgement before a resend; at most maxRepeat
		/// resends follow.
		/// </summary>
		[TeplXmlSerialize] private uint timeOutSend = 7000;

		[TeplXmlSerialize] private ushort maxRepeat = 3;

		/// <summary>
		/// 30000 ms, that is 30 s between link probes while no connection exists in client mode.
		/// </summary>
		[TeplXmlSerialize] private uint periodPing = 30000;

		/// <summary>
		/// 600000 ms, that is 10 minutes without any exchange before the GPRS connection is
		/// reinitialised, as the enum description states.
		/// </summary>
		[TeplXmlSerialize] private uint timeReconnect = 600000;

		[TeplXmlSerialize] private string apn = string.Empty;

		[TeplXmlSerialize] private string apn_Login = string.Empty;

		[TeplXmlSerialize] private string apn_Password = string.Empty;

		[TeplXmlSerialize] private string pinCode = string.Empty;

		[TeplXmlSerialize]
		System.Net.IPAddress ppp_IPAddress = System.Net.IPAddress.Parse("192.168.8.1");

		[TeplXmlSerialize]
		System.Net.IPAddress ppp_IPServer = System.Net.IPAddress.Parse("203.0.113.10");

		/// <summary>Приоритет интерфейса</summary>
		[TeplXmlSerialize] private ushort ppp_Pririty = 3;

		[TeplXmlSerialize] private string telNumber = string.Empty;

		[TeplXmlSerialize]
		System.Net.IPAddress eth1_IPAddress = System.Net.IPAddress.Parse("192.168.8.1");

		[TeplXmlSerialize]
		System.Net.IPAddress eth1_Mask = System.Net.IPAddress.Parse("255.255.255.0");

		[TeplXmlSerialize]
		System.Net.IPAddress eth1_Gate = System.Net.IPAddress.Parse("192.168.1.1");

		[TeplXmlSerialize]
		System.Net.IPAddress eth1_IPServer = System.Net.IPAddress.Parse("203.0.113.10");

		[TeplXmlSerialize]
		System.Net.IPAddress eth2_IPAddress = System.Net.IPAddress.Parse("192.168.1.1");

		[TeplXmlSerialize]
		System.Net.IPAddress eth2_Mask = System.Net.IPAddress.Parse("255.255.255.0");

		[TeplXmlSerialize]
		System.Net.IPAddress eth2_Gate = System.Net.IPAddress.Parse("192.168.1.1");

		[TeplXmlSerialize]
		System.Net.IPAddress eth2_IPServer = System.Net.IPAddress.Parse("203.0.113.10");

		/// <summary>
		/// Free-form strings that are stored, copied and written to XML as they are; nothing in
		/// this class parses them.
		/// </summary>
		[TeplXmlSerialize] string readPeriod = string.Empty;
		[TeplXmlSerialize] string readTimes = string.Empty;

		/// <summary>
		/// Every other constructor chains here, so each instance starts with id -1, an empty name
		/// and the USPD node type.
		/// </summary>
		public USPDNode()
		{
			id = -1;
			displayname = string.Empty;
			NodeType = TypeNodeConfig.USPD;
		}

		public USPDNode(DictionariesNode dictionaries)
			: this()
		{
			// A null dictionary leaves the inherited field untouched rather than overwriting it
			// with null.
			if (dictionaries != null)
			{
				this.dictionaries = dictionaries;
			}
		}

		public USPDNode(DictionariesNode dictionaries, ConnectBDConfig bdConnect) : this(dictionaries)
		{
			_BDConnect = bdConnect;
		}

		/// <summary>
		/// A non-null array must hold at least one row, because row 0 supplies the id. SetIndefic
		/// then applies every row as one property.
		/// </summary>
		public USPDNode(StructDS.USPDRow[] ruspd) : this()
		{
			if (ruspd != null)
			{
				this.id = (int) ruspd[0].usp_id;
				SetIndefic(ruspd);
			}
		}

		public USPDNode(DictionariesNode dictionaries, StructDS.USPDRow[] ruspd) : this(dictionaries)
		{
			if (ruspd != null)
			{
				this.NodeType = TypeNodeConfig.USPD;
				this.id = (int) ruspd[0].usp_id;
				SetIndefic(ruspd);
			}
		}

		/// <summary>
		/// Combines the dictionary, the rows and a database connection that GetConnections needs
		/// later.
		/// </summary>
		public USPDNode(DictionariesNode dictionaries, StructDS.USPDRow[] ruspd, ConnectBDConfig bdConnect) : this(dictionaries
			, ruspd)
		{
			_BDConnect = bdConnect;
		}

		/// <summary>
		/// Counts only ConnectNode children; other child types in m_Childs are not counted.
		/// </summary>
		public int Count
		{
			get
			{
				return m_Childs.OfType<ConnectNode>().Count();
			}
		}

		/// <summary>
		/// Uses the PPP address whatever interface is selected; PriorityIP is the one that follows
		/// the selection.
		/// </summary>
		public IPEndPoint IPend
		{
			get
			{
				return new IPEndPoint(ppp_IPAddress, port);
			}
		}

		public IPEndPoint PriorityIP
		{
			get
			{
				IPEndPoint retVal = null;
				IPAddress address = null;
				// Base matches no case, so address stays null and the property returns null.
				switch (fisrtInterface)
				{
					case enTypeInterface.ETH1:
						address = eth1_IPAddress;
						break;
					case enTypeInterface.ETH2:
						address = eth2_IPAddress;
						break;
					case enTypeInterface.PPP:
						address = ppp_IPAddress;
						break;
				}
				if (address != null)
				{
					retVal = new IPEndPoint(address, port);
				}
				return retVal;
			}
		}

		public override string DisplayName
		{
			get
			{
				// Example: Name "A1" is shown as "УСПД_A1".
				return "УСПД_" + Name;
			}
		}

		#region Таймауты

		/// <summary>
		/// The grid sorts category text, and leading carriage returns sort first. Four \r put
		/// Главное first, then Интерфейс (3), Информация (2) and Таймауты (1).
		/// </summary>
		[Category("\rТаймауты")]
		[ATagetAttribute((int) PropertyUSPD.PeriodTest, typeof (PropertyUSPD))]
		[AConvertTypeIntfaceAttr(enTypeInterface.Base)]
		public uint PeriodTest
		{
			get
			{
				return periodTest;
			}
			set
			{
				// Every setter here follows this pattern: it assigns and sets IsChanged only on a
				// real difference, so assigning the same value again leaves the node clean.
				if (value != periodTest)
				{
					periodTest = value;
					IsChanged = true;
				}
			}
		}

		[ATagetAttribute((int) PropertyUSPD.PeriodPing, typeof (PropertyUSPD))]
		[AConvertTypeIntfaceAttr(enTypeInterface.Base)]
		[Category("\rТаймауты")]
		public uint PeriodPing
		{
			get
			{
				return periodPing;
			}
			set
			{
				if (value != periodPing)
				{
					periodPing = value;
					IsChanged = true;
				}
			}
		}

		/// <summary>
		/// Таймаут для отправки
		/// </summary>
		[Category("\rТаймауты")]
		[ATagetAttribute((int) PropertyUSPD.TimeOutSend, typeof (PropertyUSPD))]
		[AConvertTypeIntfaceAttr(enTypeInterface.Base)]
		public uint TimeOutSend
		{
			get
			{
				return timeOutSend;
			}
			set
			{
				if (value != timeOutSend)
				{
					timeOutSend = value;
					IsChanged = true;
				}
			}
		}

		[AConvertTypeIntfaceAttr(enTypeInterface.Base)]
		[Category("\rТаймауты")]
		[ATagetAttribute((int) PropertyUSPD.ReconnectTimeout, typeof (PropertyUSPD))]
		public uint ReconnectTimeout
		{
			get
			{
				return timeReconnect;
			}
			set
			{
				if (value != timeReconnect)
				{
					timeReconnect = value;
					IsChanged = true;
				}
			}
		}

		[Category("\rТаймауты")]
		[ATagetAttribute((int) PropertyUSPD.MaxRepeat, typeof (PropertyUSPD))]
		[AConvertTypeIntfaceAttr(enTypeInterface.Base)]
		public ushort MaxRepeat
		{
			get
			{
				return maxRepeat;
			}
			set
			{
				if (value != maxRepeat)
				{
					maxRepeat = value;
					IsChanged = true;
				}
			}
		}
		#endregion

		#region Информация

		[Category("\r\rИнформация")]
		[ATagetAttribute(116)]
		[AConvertTypeIntfaceAttr(enTypeInterface.Base)]
		public string Name
		{
			get
			{
				return displayname;
			}
			set
			{
				// Besides setting IsChanged, this setter raises OnChangProperty with the USPDName
				// id. The event fires before IsChanged is set, which is the reverse of SlaveOn and
				// typeInterface.
				if (value != displayname)
				{
					displayname = value;
					PropertyChangeArg arg = new PropertyChangeArg((int)PropertyNames.NameProperty.USPDName, value, true);
					OnChangProperty(arg);
					IsChanged = true;
				}
			}
		}

		[AConvertTypeIntfaceAttr(enTypeInterface.Base)]
		[Category("\r\rИнформация")]
		[ATagetAttribute((int) PropertyUSPD.IdentUspd, typeof (PropertyUSPD))]
		public string IdentUspd
		{
			get
			{
				return identUspd;
			}
			set
			{
				if (value != identUspd)
				{
					identUspd = value;
					IsChanged = true;
				}
			}
		}

		[Category("\r\rИнформация")]
		[ATagetAttribute((int) PropertyUSPD.idStructure, typeof (PropertyUSPD))]
		[AConvertTypeIntfaceAttr(enTypeInterface.Base)]
		public ushort idStructure
		{
			get
			{
				return structureId;
			}
			set
			{
				if (value != structureId)
				{
					structureId = value;
					IsChanged = true;
				}
			}
		}
		#endregion

		#region Главное

		[Category("\r\r\r\rГлавное")]
		[TypeConverter(typeof(TeplBooleanConverter))]
		[AConvertTypeIntfaceAttr(enTypeInterface.Base)]
		[ATagetAttribute((int) PropertyUSPD.LogOn, typeof (PropertyUSPD))]
		public bool LogOn
		{
			get
			{
				return logOn;
			}
			set
			{
				if (value != logOn)
				{
					logOn = value;
					IsChanged = true;
				}
			}
		}

		[Category("\r\r\r\rГлавное")]
		[TypeConverter(typeof(TeplBooleanConverter))]
		[ATagetAttribute((int) PropertyUSPD.SysLogOn, typeof (PropertyUSPD))]
		[AConvertTypeIntfaceAttr(enTypeInterface.Base)]
		public bool SysLogOn
		{
			get
			{
				return sysLogOn;
			}
			set
			{
				if (value != sysLogOn)
				{
					sysLogOn = value;
					IsChanged = true;
				}
			}
		}

		[AConvertTypeIntfaceAttr(enTypeInterface.Base)]
		[ATagetAttribute((int) PropertyUSPD.SysLogServer_IPAddress, typeof (PropertyUSPD))]
		[Category("\r\r\r\rГлавное")]
		public string SysLogServer_IPAddress
		{
			get
			{
				return sysLogServer_IPAddress;
			}

			set
			{
				if (value != sysLogServer_IPAddress)
				{
					sysLogServer_IPAddress = value;
					IsChanged = true;
				}
			}
		}

		[Category("\r\r\r\rГлавное")]
		[TypeConverter(typeof(TeplBooleanConverter))]
		[AConvertTypeIntfaceAttr(enTypeInterface.Base)]
		[ATagetAttribute((int) PropertyUSPD.AutoLoad, typeof (PropertyUSPD))]
		public bool AutoLoad
		{
			get
			{
				return autoLoad;
			}
			set
			{
				if (value != autoLoad)
				{
					autoLoad = value;
					IsChanged = true;
				}
			}
		}

		[Category("\r\r\r\rГлавное")]
		[AConvertTypeIntfaceAttr(enTypeInterface.Base)]
		[ATagetAttribute((int) PropertyUSPD.Port, typeof (PropertyUSPD))]
		public ushort Port
		{
			get
			{
				return port;
			}
			set
			{
				if (value != port)
				{
					port = value;
					IsChanged = true;
				}
			}
		}

		[Category("\r\r\r\rГлавное")]
		[AConvertTypeIntfaceAttr(enTypeInterface.Base)]
		[ATagetAttribute((int) PropertyUSPD.SlaveOn, typeof (PropertyUSPD))]
		public bool SlaveOn
		{
			get
			{
				return slaveOn;
			}
			set
			{
				if (value != slaveOn)
				{
					slaveOn = value;
					IsChanged = true;
					// The event is raised after IsChanged is set, so handlers see the node already
					// marked changed.
					PropertyChangeArg arg = new PropertyChangeArg((int) PropertyUSPD.SlaveOn, value, false, true
						, false);
					OnChangProperty(arg);
				}
			}
		}

		[AConvertTypeIntfaceAttr(enTypeInterface.Base)]
		[ATagetAttribute(117)]
		[Category("\r\r\r\rГлавное")]
		public enTypeInterface typeInterface
		{
			get
			{
				return fisrtInterface;
			}
			set
			{
				if (value != fisrtInterface)
				{
					fisrtInterface = value;
					IsChanged = true;
					// All three priorities are cleared first so that only the selected interface
					// keeps a nonzero value. Base matches no case and leaves all three at 0.
					// Example: switching from PPP to ETH2 gives ETH1 0, ETH2 2 and PPP 0.
					ethernet1Priority = 0;
					ethernet2Priority = 0;
					ppp_Pririty = 0;
					switch (fisrtInterface)
					{
						case enTypeInterface.ETH1:
							ethernet1Priority = 1;
							break;
						case enTypeInterface.ETH2:
							ethernet2Priority = 2;
							break;
						case enTypeInterface.PPP:
							ppp_Pririty = 3;
							break;
					}
					// Raised last, after the priorities are updated, so handlers read a consistent
					// interface and priorities.
					PropertyChangeArg arg = new PropertyChangeArg((int)PropertyNames.NameProperty.TypeInterfaceUSPDNode, value, false, true, false);
					OnChangProperty(arg);
				}
			}
		}

		[Category("\r\r\rИнтерфейс")]
		[ATagetAttribute((int) PropertyUSPD.IPAddress, typeof (PropertyUSPD))]
		[AConvertTypeIntfaceAttr(enTypeInterface.PPP)]
		public string ipAdress
		{
			get
			{
				return this.ppp_IPAddress.ToString();
			}
			set
			{
				// The new text is compared with the current address's ToString, so an equal
				// address written in another textual form is parsed again and marks the node
				// changed. Invalid text makes IPAddress.Parse throw before the field or IsChanged
				// changes.
				if (value != this.ppp_IPAddress.ToString())
				{
					this.ppp_IPAddress = IPAddress.Parse(value);
					this.IsChanged = true;
				}
			}
		}

		[Category("\r\r\rИнтерфейс")]
		[ATagetAttribute((int) PropertyUSPD.APN, typeof (PropertyUSPD))]
		[AConvertTypeIntfaceAttr(enTypeInterface.PPP)]
		public string APN
		{
			get
			{
				return this.apn;
			}
			set
			{
				if (value != this.apn)
				{
					this.apn = value;
					this.IsChanged = true;
				}
			}
		}

		[ATagetAttribute((int) PropertyUSPD.APNLogin, typeof (PropertyUSPD))]
		[AConvertTypeIntfaceAttr(enTypeInterface.PPP)]
		[Category("\r\r\rИнтерфейс")]
		public string APNLogin
		{
			get
			{
				return this.apn_Login;
			}
			set
			{
				if (value != this.apn_Login)
				{
					this.apn_Login = value;
					this.IsChanged = true;
				}
			}
		}

		[AConvertTypeIntfaceAttr(enTypeInterface.PPP)]
		[ATagetAttribute((int) PropertyUSPD.APNPassword, typeof (PropertyUSPD))]
		[Category("\r\r\rИнтерфейс")]
		public string APNPassword
		{
			get
			{
				return this.apn_Password;
			}
			set
			{
				if (value != this.apn_Password)
				{
					this.apn_Password = value;
					this.IsChanged = true;
				}
			}
		}

		[AConvertTypeIntfaceAttr(enTypeInterface.PPP)]
		[ATagetAttribute((int) PropertyUSPD.TelNumber, typeof (PropertyUSPD))]
		[Category("\r\r\rИнтерфейс")]
		public string TelNumber
		{
			get
			{
				return this.telNumber;
			}
			set
			{
				if (value != this.telNumber)
				{
					this.telNumber = value;
					this.IsChanged = true;
				}
			}
		}

		[Category("\r\r\rИнтерфейс")]
		[ATagetAttribute((int) PropertyUSPD.PinCode, typeof (PropertyUSPD))]
		[AConvertTypeIntfaceAttr(enTypeInterface.PPP)]
		public string PinCode
		{
			get
			{
				return this.pinCode;
			}
			set
			{
				if (value != this.pinCode)
				{
					this.pinCode = value;
					this.IsChanged = true;
				}
			}
		}

		[AConvertTypeIntfaceAttr(enTypeInterface.PPP)]
		[ATagetAttribute((int) PropertyUSPD.PPP_IPServer, typeof (PropertyUSPD))]
		[Category("\r\r\rИнтерфейс")]
		public string PPP_IPServer
		{
			get
			{
				return ppp_IPServer.ToString();
			}

			set
			{
				if (value != ppp_IPServer.ToString())
				{
					ppp_IPServer = IPAddress.Parse(value);
					IsChanged = true;
				}
			}
		}

		/// <summary>
		/// Unlike the grid properties, this has no category or target attributes. SetIndefic, the
		/// typeInterface setter and CopyConnectProperty change the value.
		/// </summary>
		public ushort PPP_Priority
		{
			get
			{
				return ppp_Pririty;
			}

			set
			{
				if (value != ppp_Pririty)
				{
					ppp_Pririty = value;
					IsChanged = true;
				}
			}
		}

		[Category("\r\r\rИнтерфейс")]
		[ATagetAttribute((int) PropertyUSPD.ETH1_IPAddress, typeof (PropertyUSPD))]
		[AConvertTypeIntfaceAttr(enTypeInterface.ETH1)]
		public string ETH1_IPAddress
		{
			get
			{
				return this.eth1_IPAddress.ToString();
			}
			set
			{
				if (value != this.eth1_IPAddress.ToString())
				{
					this.eth1_IPAddress = IPAddress.Parse(value);
					this.IsChanged = true;
				}
			}
		}

		[AConvertTypeIntfaceAttr(enTypeInterface.ETH1)]
		[ATagetAttribute((int) PropertyUSPD.ETH1_Mask, typeof (PropertyUSPD))]
		[Category("\r\r\rИнтерфейс")]
		public string ETH1_Mask
		{
			get
			{
				return this.eth1_Mask.ToString();
			}
			set
			{
				if (value != this.eth1_Mask.ToString())
				{
					this.eth1_Mask = IPAddress.Parse(value);
					this.IsChanged = true;
				}
			}
		}

		[ATagetAttribute((int) PropertyUSPD.ETH1_Gate, typeof (PropertyUSPD))]
		[AConvertTypeIntfaceAttr(enTypeInterface.ETH1)]
		[Category("\r\r\rИнтерфейс")]
		public string ETH1_Gate
		{
			get
			{
				return this.eth1_Gate.ToString();
			}
			set
			{
				if (value != this.eth1_Gate.ToString())
				{
					this.eth1_Gate = IPAddress.Parse(value);
					this.IsChanged = true;
				}
			}
		}

		[AConvertTypeIntfaceAttr(enTypeInterface.ETH1)]
		[ATagetAttribute((int) PropertyUSPD.ETH1_IPServer, typeof (PropertyUSPD))]
		[Category("\r\r\rИнтерфейс")]
		public string ETH1_IPServer
		{
			get
			{
				return this.eth1_IPServer.ToString();
			}
			set
			{
				if (value != this.eth1_IPServer.ToString())
				{
					this.eth1_IPServer = IPAddress.Parse(value);
					this.IsChanged = true;
				}
			}
		}

		public ushort ETH1_Priority
		{
			get
			{
				return ethernet1Priority;
			}

			set
			{
				if (value != ethernet1Priority)
				{
					ethernet1Priority = value;
					IsChanged = true;
				}
			}
		}

		[ATagetAttribute((int) PropertyUSPD.ETH2_IPAddress, typeof (PropertyUSPD))]
		[AConvertTypeIntfaceAttr(enTypeInterface.ETH2)]
		[Category("\r\r\rИнтерфейс")]
		public string ETH2_IPAddress
		{
			get
			{
				return this.eth2_IPAddress.ToString();
			}
			set
			{
				if (value != this.eth2_IPAddress.ToString())
				{
					this.eth2_IPAddress = IPAddress.Parse(value);
					this.IsChanged = true;
				}
			}
		}

		[Category("\r\r\rИнтерфейс")]
		[ATagetAttribute((int) PropertyUSPD.ETH2_Mask, typeof (PropertyUSPD))]
		[AConvertTypeIntfaceAttr(enTypeInterface.ETH2)]
		public string ETH2_Mask
		{
			get
			{
				return this.eth2_Mask.ToString();
			}
			set
			{
				if (value != this.eth2_Mask.ToString())
				{
					this.eth2_Mask = IPAddress.Parse(value);
					this.IsChanged = true;
				}
			}
		}

		[Category("\r\r\rИнтерфейс")]
		[ATagetAttribute((int) PropertyUSPD.ETH2_Gate, typeof (PropertyUSPD))]
		[AConvertTypeIntfaceAttr(enTypeInterface.ETH2)]
		public string ETH2_Gate
		{
			get
			{
				return this.eth2_Gate.ToString();
			}
			set
			{
				if (value != this.eth2_Gate.ToString())
				{
					this.eth2_Gate = IPAddress.Parse(value);
					this.IsChanged = true;
				}
			}
		}

		[Category("\r\r\rИнтерфейс")]
		[ATagetAttribute((int) PropertyUSPD.ETH2_IPServer, typeof (PropertyUSPD))]
		[AConvertTypeIntfaceAttr(enTypeInterface.ETH2)]
		public string ETH2_IPServer
		{
			get
			{
				return this.eth2_IPServer.ToString();
			}
			set
			{
				if (value != this.eth2_IPServer.ToString())
				{
					this.eth2_IPServer = IPAddress.Parse(value);
					this.IsChanged = true;
				}
			}
		}

		public ushort ETH2_Priority
		{
			get
			{
				return ethernet2Priority;
			}

			set
			{
				if (value != ethernet2Priority)
				{
					ethernet2Priority = value;
					IsChanged = true;
				}
			}
		}

		#endregion

		#region Стандартные параметры

		/// <summary>
		/// Plain string with no grid attributes; see readPeriod.
		/// </summary>
		public string ReadPeriod
		{
			get
			{
				return readPeriod;
			}

			set
			{
				if (value != readPeriod)
				{
					readPeriod = value;
					IsChanged = true;
				}
			}
		}

		public string ReadTimes
		{
			get
			{
				return readTimes;
			}

			set
			{
				if (value != readTimes)
				{
					readTimes = value;
					IsChanged = true;
				}
			}
		}

		public bool RepeatErrorRead
		{
			get
			{
				return isRepeatErrorRead;
			}

			set
			{
				if (value != isRepeatErrorRead)
				{
					isRepeatErrorRead = value;
					IsChanged = true;
				}
			}
		}

		#endregion

		/// <summary>
		/// Snapshot array of ConnectNode children. GetParametors walks this copy, not m_Childs
		/// itself.
		/// </summary>
		public ConnectNode[] Connects
		{
			get
			{
				return m_Childs.OfType<ConnectNode>().ToArray();
			}
		}

		protected override DataTable GetConnections(int parentId)
		{
			// _BDConnect must already be set, either by a constructor taking ConnectBDConfig or by
			// GetNodeBase. The query also passes the connection's starter_id.
			return _BDConnect.GetUSPDConnect(parentId, _BDConnect.starter_id);
		}

		public override StorageResponce GetNodeBase(ConnectBDConfig bdconnect)
		{
			// Stored first so that later GetConnections calls use this connection; the load then
			// uses this node's id.
			_BDConnect = bdconnect;
			return GetNodeBase(bdconnect, id);
		}

		public override ViewListObject[] GetListView()
		{
			// Example: three linked resource parameters give one list entry that holds three
			// TaskParametr objects, in the order GetParametors found them.
			var lists = GetParametors();
			var tasks = new TaskParametr[lists.Length];
			for (int i = 0; i < lists.Length; i++)
				tasks[i] = lists[i].UspdFlashParametrTasks;
			return new[] { new ViewListObject("Задания на чтение", "Задания на чтение параметров в УСПД", null, tasks) };
		}

		private ResourceParameter[] GetParametors()
		{
			// Walks connection, then child, then device, then parameter. Parameters without a
			// point node or resource parameter are skipped. No duplicate check is made, so a
			// resource parameter reached twice appears twice.
			List<ResourceParameter> linklist = new List<ResourceParameter>();
			foreach (ConnectNode child in Connects)
			{
				foreach (NodeConfig leaf in child.ChildNod)
				{
					foreach (DeviceNode device in leaf.ChildNod)
					{
						foreach (DeviceParametr param in device.Parameters)
						{
							if ((param.PointNod != null) && (param.PointNod.ResourceParameter != null))
								linklist.Add(param.PointNod.ResourceParameter);

						}
					}
				}
			}
			return linklist.ToArray();
		}

		private void SetIndefic(StructDS.USPDRow[] ruspd)
		{
			if (ruspd != null)
			{
				// The first row's description seeds the name. A later Name row replaces it with
				// that row's description.
				displayname = ruspd[0].IsDiscriptNull() ? string.Empty : ruspd[0].Discript;
				foreach (StructDS.USPDRow dr in ruspd)
				{
					// Each row is handled in its own try. A malformed value (bad address, number
					// or boolean) is logged, that field keeps its previous value, and the
					// remaining rows still load.
					try
					{
						// Null values are written back to the row as empty strings. String fields
						// then load as empty, while numeric or boolean rows with an empty value
						// throw into the catch and keep their defaults.
						if (dr.IsValuePropertyNull())
							dr.ValueProperty = string.Empty;
						PropertyUSPD prop;
						// Row names must match PropertyUSPD member names. Unknown names are logged
						// as a warning and skipped, not treated as errors. Enum.TryParse also
						// accepts a numeric string and maps it to the member with that value.
						if (!Enum.TryParse(dr.NameProperty, out prop))
						{
							Logger.Warn(
								string.Format(
									"При инициализации свойств узла УСПД обнаружено неизвестное свойство {0}, пропускаю",
									dr.NameProperty));
							continue;
						}

						switch (prop)
						{
							case PropertyUSPD.IPAddress:
								ppp_IPAddress = IPAddress.Parse(dr.ValueProperty);
								break;
							case PropertyUSPD.Port:
								// Convert.ToUInt16 throws on values above 65535 or non-numeric
								// text; the catch below logs it.
								port = Convert.ToUInt16(dr.ValueProperty);
								break;
							case PropertyUSPD.Name:
								// Name takes the row's description, not ValueProperty.
								displayname = dr.Discript;
								break;
							case PropertyUSPD.SlaveOn:
								// Convert.ToBoolean and bool.Parse accept True or False in any
								// letter case; other text throws into the catch.
								slaveOn = Convert.ToBoolean(dr.ValueProperty);
								break;
							case PropertyUSPD.idStructure:
								this.structureId = Convert.ToUInt16(dr.ValueProperty);
								break;
							case PropertyUSPD.PeriodTest:
								periodTest = uint.Parse(dr.ValueProperty);
								break;
							case PropertyUSPD.TimeOutSend:
								timeOutSend = uint.Parse(dr.ValueProperty);
								break;
							case PropertyUSPD.MaxRepeat:
								maxRepeat = ushort.Parse(dr.ValueProperty);
								break;
							case PropertyUSPD.PeriodPing:
								periodPing = uint.Parse(dr.ValueProperty);
								break;
							case PropertyUSPD.IdentUspd:
								identUspd = dr.ValueProperty;
								break;
							case PropertyUSPD.APN:
								apn = dr.ValueProperty;
								break;
							case PropertyUSPD.APNLogin:
								apn_Login = dr.ValueProperty;
								break;
							case PropertyUSPD.APNPassword:
								apn_Password = dr.ValueProperty;
								break;
							case PropertyUSPD.TelNumber:
								telNumber = dr.ValueProperty;
								break;
							case PropertyUSPD.PinCode:
								pinCode = dr.ValueProperty;
								break;
							case PropertyUSPD.PPP_IPServer:
								ppp_IPServer = IPAddress.Parse(dr.ValueProperty);
								break;
							// The three priority rows feed the interface choice made after the
							// loop.
							case PropertyUSPD.PPP_Priority:
								ppp_Pririty = ushort.Parse(dr.ValueProperty);
								break;
							case PropertyUSPD.ETH1_IPAddress:
								eth1_IPAddress = IPAddress.Parse(dr.ValueProperty);
								break;
							case PropertyUSPD.ETH1_Mask:
								eth1_Mask = IPAddress.Parse(dr.ValueProperty);
								break;
							case PropertyUSPD.ETH1_Gate:
								eth1_Gate = IPAddress.Parse(dr.ValueProperty);
								break;
							case PropertyUSPD.ETH1_IPServer:
								eth1_IPServer = IPAddress.Parse(dr.ValueProperty);
								break;
							case PropertyUSPD.ETH1_Priority:
								ethernet1Priority = ushort.Parse(dr.ValueProperty);
								break;
							case PropertyUSPD.ETH2_IPAddress:
								eth2_IPAddress = IPAddress.Parse(dr.ValueProperty);
								break;
							case PropertyUSPD.ETH2_Mask:
								eth2_Mask = IPAddress.Parse(dr.ValueProperty);
								break;
							case PropertyUSPD.ETH2_Gate:
								eth2_Gate = IPAddress.Parse(dr.ValueProperty);
								break;
							case PropertyUSPD.ETH2_IPServer:
								eth2_IPServer = IPAddress.Parse(dr.ValueProperty);
								break;
							case PropertyUSPD.ETH2_Priority:
								ethernet2Priority = ushort.Parse(dr.ValueProperty);
								break;
							case PropertyUSPD.ReconnectTimeout:
								timeReconnect = uint.Parse(dr.ValueProperty);
								break;
							case PropertyUSPD.AutoLoad:
								autoLoad = bool.Parse(dr.ValueProperty);
								break;
							case PropertyUSPD.LogOn:
								logOn = bool.Parse(dr.ValueProperty);
								break;
							case PropertyUSPD.ReadPeriod:
								readPeriod = dr.ValueProperty;
								break;
							case PropertyUSPD.ReadTimes:
								readTimes = dr.ValueProperty;
								break;
							case PropertyUSPD.RepeatErrorRead:
								isRepeatErrorRead = bool.Parse(dr.ValueProperty);
								break;
							case PropertyUSPD.SysLogOn:
								sysLogOn = bool.Parse(dr.ValueProperty);
								break;
							case PropertyUSPD.SysLogServer_IPAddress:
								sysLogServer_IPAddress = dr.ValueProperty;
								break;
						}
					}
					catch (Exception ex)
					{
						Logger.AddMessage(ex);
					}
				}
				// Derives the selected interface from the loaded priorities. An Ethernet interface
				// wins only when its priority exceeds PPP's, and ETH1 must strictly exceed ETH2,
				// so ties go to ETH2. Example: ETH1 1, ETH2 0, PPP 0 gives ETH1. ETH1 0, ETH2 2,
				// PPP 3 keeps the previous fisrtInterface.
				if ((ethernet1Priority > PPP_Priority) || (ethernet2Priority > PPP_Priority))
				{
					if (ethernet1Priority > ethernet2Priority)
					{
						fisrtInterface = enTypeInterface.ETH1;
					}
					else
					{
						fisrtInterface = enTypeInterface.ETH2;
					}
				}
				// Loading assigns fields directly, so this clears the changed flag and a freshly
				// loaded node reads as unmodified.
				IsChanged = false;
			}
		}

		public XmlDocument GetStruct()
		{
			return GetXMLDocumentUSPD();
		}

		protected override XmlNode CreateXMLnod(XmlNode xmlnod)
		{
			// Fills the given node with the USPD property set and returns that same node.
			CreateXmlPropertyUSPD(xmlnod);
			return xmlnod;
		}

		protected override void GetXMLnodUSPD(XmlNode xmlnod)
		{
			// Children are sorted in place with NodeConfig.CompareTo before base serialization.
			// The XML order follows that comparison, and m_Childs stays sorted afterwards.
			m_Childs.Sort(new ChildSortComparer());
			base.GetXMLnodUSPD(xmlnod);
			// Task elements are appended to the same node after the base content.
			SetItemReadXML(xmlnod);
		}

		void SetItemReadXML(XmlNode nod)
		{
			// Uses the same traversal as GetListView. Each active task of each resource parameter
			// found becomes one Task element.
			var pars = GetParametors();
			foreach (var par in pars)
				SetItemReadXML(nod, par);
		}

		void SetItemReadXML(XmlNode nod, ResourceParameter resParam)
		{
			// Only tasks marked active produce an element. The dictionary key supplies the task
			// type that is passed on.
			foreach (var pairtask in resParam.UspdFlashParametrTasks.Tasks)
			{
				if (pairtask.Value.Activ)
				{
					var itemNod = CreateItemReadTask(pairtask.Key, nod, pairtask.Value);
					if (itemNod != null)
						nod.AppendChild(itemNod);
				}
			}
		}

		XmlNode CreateItemReadTask(TaskTypes TypeTask, XmlNode NodParemetr, TaskItem tsk)
		{
			// Without an owner document no element can be created, so null is returned and the
			// caller appends nothing.
			if (NodParemetr.OwnerDocument != null)
			{
				XmlNode newNod = NodParemetr.OwnerDocument.CreateNode(XmlNodeType.Element, "Task", string.Empty);
				if (newNod.OwnerDocument != null && newNod.Attributes != null)
				{
					XmlAttribute attrib;
					attrib = newNod.OwnerDocument.CreateAttribute("Prior");
					// The priority attribute is fixed at 40 for every read task.
					attrib.Value = 40.ToString();
					newNod.Attributes.Append(attrib);
					attrib = newNod.OwnerDocument.CreateAttribute("IdParam");
					// IdParam is the id of the parameter that owns this task's collection.
					attrib.Value = tsk.OwnerTasks.ОwnerParametr.id.ToString();
					newNod.Attributes.Append(attrib);
					attrib = newNod.OwnerDocument.CreateAttribute("TypePeriod");
					// TypePeriod is the TaskTypes value minus one; a task type with value 2 writes
					// "1".
					attrib.Value = ((int)TypeTask - 1).ToString();
					newNod.Attributes.Append(attrib);
					attrib = newNod.OwnerDocument.CreateAttribute("TypeMask");
					attrib.Value = "ShortAsic";
					newNod.Attributes.Append(attrib);

					// The period is "100" unless the task is periodical; a periodical task writes
					// its own Period.
					string period = "100";
					if (TaskTypes.Periodical == TypeTask)
						period = tsk.Period.ToString();
					attrib = newNod.OwnerDocument.CreateAttribute("Period");
					attrib.Value = period;
					newNod.Attributes.Append(attrib);

					attrib = newNod.OwnerDocument.CreateAttribute("IdAction");
					// Joins fixed text with the parameter id and the same TypePeriod number. For
					// id 57 and TypePeriod 1 the result is F1B0F2B0F57F1B0F3B0F1F.
					attrib.Value = "F1B0F2B0F" + tsk.OwnerTasks.ОwnerParametr.id.ToString() + "F1B0F3B0F" + ((int)TypeTask - 1).ToString() + "F";
					newNod.Attributes.Append(attrib);

					attrib = newNod.OwnerDocument.CreateAttribute("DateStart");
					// Periodical tasks start at the current time; other task types use the task's
					// own start date.
					DateTime start = DateTime.Now;
					if (TypeTask != TaskTypes.Periodical)
					{
						start = tsk.DateStart;
					}

					// A new DateTimeFormatInfo is used instead of the current culture. In the
					// pattern the dots are literal and ':' takes TimeSeparator, so the output
					// keeps the dd.MM.yyyy HH:mm:ss shape with a 24-hour clock on any machine.
					var format = new DateTimeFormatInfo();
					format.DateSeparator = ".";
					format.TimeSeparator = ":";

					String dateString = start.ToString("dd.MM.yyyy HH:mm:ss", format);
					attrib.Value = dateString;
					newNod.Attributes.Append(attrib);
				}
				return newNod;
			}

			return null;
		}

		protected override void CreateXmlPropertyUSPD(XmlNode nod)
		{
			// Writes the common properties, then an interface block for PPP or ETH1 only. With any
			// other selection, only the common properties before and after this block are written.
			AppendPropertyUSPD(nod, PropertyUSPD.LogOn.ToString(), logOn);
			AppendPropertyUSPD(nod, PropertyUSPD.SlaveOn.ToString(), SlaveOn);
			AppendPropertyUSPD(nod, PropertyUSPD.SysLogOn.ToString(), SysLogOn);
			AppendPropertyUSPD(nod, PropertyUSPD.SysLogServer_IPAddress.ToString(), SysLogServer_IPAddress);
			AppendPropertyUSPD(nod, PropertyUSPD.PPP_Priority.ToString(), PPP_Priority);
			if (typeInterface == enTypeInterface.PPP)
			{
				AppendPropertyUSPD(nod, PropertyUSPD.PPP_IPServer.ToString(), PPP_IPServer);
				AppendPropertyUSPD(nod, PropertyUSPD.APN.ToString(), APN);
				AppendPropertyUSPD(nod, PropertyUSPD.APNLogin.ToString(), APNLogin);
				AppendPropertyUSPD(nod, PropertyUSPD.APNPassword.ToString(), APNPassword);
				AppendPropertyUSPD(nod, PropertyUSPD.TelNumber.ToString(), TelNumber);
				AppendPropertyUSPD(nod, PropertyUSPD.PinCode.ToString(), PinCode);
			}
			else if (typeInterface == enTypeInterface.ETH1)
			{
				AppendPropertyUSPD(nod, PropertyUSPD.PPP_IPServer.ToString(), ETH1_IPServer);
				AppendPropertyUSPD(nod, PropertyUSPD.ETH1_IPAddress.ToString(), ETH1_IPAddress);
				AppendPropertyUSPD(nod, PropertyUSPD.ETH1_Mask.ToString(), ETH1_Mask);
				AppendPropertyUSPD(nod, PropertyUSPD.ETH1_Gate.ToString(), ETH1_Gate);
				AppendPropertyUSPD(nod, PropertyUSPD.ETH1_Priority.ToString(), ETH1_Priority);
			}
			AppendPropertyUSPD(nod, PropertyUSPD.Port.ToString(), Port);
			AppendPropertyUSPD(nod, PropertyUSPD.Name.ToString(), Name);
			AppendPropertyUSPD(nod, PropertyUSPD.IdentUspd.ToString(), IdentUspd);
			AppendPropertyUSPD(nod, PropertyUSPD.idStructure.ToString(), idStructure);
			AppendPropertyUSPD(nod, PropertyUSPD.PeriodTest.ToString(), PeriodTest);
			AppendPropertyUSPD(nod, PropertyUSPD.TimeOutSend.ToString(), TimeOutSend);
			AppendPropertyUSPD(nod, PropertyUSPD.MaxRepeat.ToString(), MaxRepeat);
			AppendPropertyUSPD(nod, PropertyUSPD.PeriodPing.ToString(), PeriodPing);
			AppendPropertyUSPD(nod, PropertyUSPD.ReconnectTimeout.ToString(), ReconnectTimeout.ToString());
			AppendPropertyUSPD(nod, PropertyUSPD.ReadPeriod.ToString(), readPeriod);
			AppendPropertyUSPD(nod, PropertyUSPD.ReadTimes.ToString(), readTimes);
			AppendPropertyUSPD(nod, PropertyUSPD.RepeatErrorRead.ToString(), isRepeatErrorRead.ToString());
		}

		protected override void CreateXmlProperty(XmlNode nod)
		{
			// The third argument is each property's PropertyUSPD value as text (Name 0, PinCode
			// 33, PPP_Priority 16). Each number matches the enum even though the writing order
			// differs.
			AppendProperty(nod, PropertyUSPD.Name.ToString(), Name, 0.ToString());
			AppendProperty(nod, PropertyUSPD.IPAddress.ToString(), ipAdress, 1.ToString());
			AppendProperty(nod, PropertyUSPD.Port.ToString(), Port, 2.ToString());
			AppendProperty(nod, PropertyUSPD.idStructure.ToString(), idStructure, 5.ToString());
			AppendProperty(nod, PropertyUSPD.SlaveOn.ToString(), SlaveOn, 4.ToString());
			AppendProperty(nod, PropertyUSPD.PeriodTest.ToString(), PeriodTest, 6.ToString());
			AppendProperty(nod, PropertyUSPD.TimeOutSend.ToString(), TimeOutSend, 7.ToString());
			AppendProperty(nod, PropertyUSPD.MaxRepeat.ToString(), MaxRepeat, 8.ToString());
			AppendProperty(nod, PropertyUSPD.PeriodPing.ToString(), PeriodPing, 9.ToString());
			AppendProperty(nod, PropertyUSPD.IdentUspd.ToString(), IdentUspd, 10.ToString());
			AppendProperty(nod, PropertyUSPD.APN.ToString(), APN, 11.ToString());
			AppendProperty(nod, PropertyUSPD.APNLogin.ToString(), APNLogin, 12.ToString());
			AppendProperty(nod, PropertyUSPD.APNPassword.ToString(), APNPassword, 13.ToString());
			AppendProperty(nod, PropertyUSPD.TelNumber.ToString(), TelNumber, 14.ToString());
			AppendProperty(nod, PropertyUSPD.PinCode.ToString(), PinCode, 33.ToString());
			AppendProperty(nod, PropertyUSPD.PPP_IPServer.ToString(), PPP_IPServer, 15.ToString());
			AppendProperty(nod, PropertyUSPD.ETH1_IPAddress.ToString(), ETH1_IPAddress, 18.ToString());
			AppendProperty(nod, PropertyUSPD.ETH1_Mask.ToString(), ETH1_Mask, 19.ToString());
			AppendProperty(nod, PropertyUSPD.ETH1_Gate.ToString(), ETH1_Gate, 20.ToString());
			AppendProperty(nod, PropertyUSPD.ETH1_Priority.ToString(), ETH1_Priority, 21.ToString());
			AppendProperty(nod, PropertyUSPD.ETH1_IPServer.ToString(), ETH1_IPServer, 22.ToString());
			AppendProperty(nod, PropertyUSPD.ETH2_IPAddress.ToString(), ETH2_IPAddress, 23.ToString());
			AppendProperty(nod, PropertyUSPD.ETH2_Mask.ToString(), ETH2_Mask, 24.ToString());
			AppendProperty(nod, PropertyUSPD.ETH2_Gate.ToString(), ETH2_Gate, 25.ToString());
			AppendProperty(nod, PropertyUSPD.ETH2_Priority.ToString(), ETH2_Priority, 26.ToString());
			AppendProperty(nod, PropertyUSPD.ETH2_IPServer.ToString(), ETH2_IPServer, 27.ToString());
			AppendProperty(nod, PropertyUSPD.PPP_Priority.ToString(), PPP_Priority, 16.ToString());
			AppendProperty(nod, PropertyUSPD.AutoLoad.ToString(), AutoLoad, 29.ToString());
		}

		public void CopyConnectProperty(USPDNode toCopyUSPD)
		{
			// Copies through the public setters. The target sets IsChanged only for values that
			// differ, Name raises its change event, and address strings are parsed again.
			toCopyUSPD.APN = this.APN;
			toCopyUSPD.APNLogin = this.APNLogin;
			toCopyUSPD.APNPassword = this.APNPassword;
			toCopyUSPD.AutoLoad = this.AutoLoad;
			toCopyUSPD.Name = this.Name;
			toCopyUSPD.ETH1_Gate = this.ETH1_Gate;
			toCopyUSPD.ETH1_IPAddress = this.ETH1_IPAddress;
			toCopyUSPD.ETH1_IPServer = this.ETH1_IPServer;
			toCopyUSPD.ETH1_Mask = this.ETH1_Mask;
			toCopyUSPD.ETH1_Priority = this.ETH1_Priority;
			toCopyUSPD.ETH2_Gate = this.ETH2_Gate;
			toCopyUSPD.ETH2_IPAddress = this.ETH2_IPAddress;
			toCopyUSPD.ETH2_IPServer = this.ETH2_IPServer;
			toCopyUSPD.ETH2_Mask = this.ETH2_Mask;
			toCopyUSPD.ETH2_Priority = this.ETH2_Priority;
			toCopyUSPD.IdentUspd = this.IdentUspd;
			toCopyUSPD.idStructure = this.idStructure;
			toCopyUSPD.ipAdress = this.ipAdress;
			toCopyUSPD.LogOn = this.LogOn;
			toCopyUSPD.MaxRepeat = this.MaxRepeat;
			toCopyUSPD.Name = toCopyUSPD.Name;
			toCopyUSPD.PeriodPing = this.PeriodPing;
			toCopyUSPD.PeriodTest = this.PeriodTest;
			toCopyUSPD.PinCode = this.PinCode;
			toCopyUSPD.Port = this.Port;
			toCopyUSPD.PPP_IPServer = this.PPP_IPServer;
			toCopyUSPD.PPP_Priority = this.PPP_Priority;
			toCopyUSPD.ReadPeriod = this.ReadPeriod;
			toCopyUSPD.ReadTimes = this.ReadTimes;
			toCopyUSPD.ReconnectTimeout = this.ReconnectTimeout;
			toCopyUSPD.RepeatErrorRead = this.RepeatErrorRead;
			toCopyUSPD.SlaveOn = this.SlaveOn;
			toCopyUSPD.TelNumber = this.TelNumber;
			toCopyUSPD.TimeOutSend = this.TimeOutSend;
			// typeInterface is copied last. If it differs from the target's, the setter zeroes the
			// three priorities copied above and sets only the new interface's value. If it is the
			// same, the copied priorities stay.
			toCopyUSPD.typeInterface = this.typeInterface;
		}
		#region IMoveable

		bool NodeConfig.IMoveable.CanMoveTo(NodeConfig nodconf)
		{
			// Only a Place node may receive a USPD node.
			if (nodconf.NodeType == TypeNodeConfig.Place)
				return true;
			return false;
		}

		void NodeConfig.IMoveable.AfterMove(NodeConfig parrentFrom, NodeConfig parrentTo)
		{
			// A move marks an already stored node changed but leaves a new node's flag as it was;
			// a flag that is already true stays true.
			IsChanged = IsChanged || !IsNew;
		}

		#endregion

		private sealed partial class ChildSortComparer : IComparer<NodeConfig>
		{
			public ChildSortComparer()
			{
			}

			/// <summary>
			/// Delegates ordering to NodeConfig.CompareTo; GetXMLnodUSPD sorts children with it.
			/// </summary>
			public int Compare(NodeConfig x, NodeConfig y)
			{
				return x.CompareTo(y);
			}
		}

		public enum PropertyUSPD
		{
			/// <summary>
			/// Member names serve as storage row names, parsed in SetIndefic, and as XML property
			/// names through ToString, so renaming a member stops saved rows from loading. The
			/// numbers are the target ids in the grid attributes and the order numbers in
			/// CreateXmlProperty.
			/// </summary>
			Name = 0
			, [ACommentAttribute("IP адрес УСПД", "IP адрес УСПД при активном GPRS интерфейсе")] IPAddress = 1
			, [ACommentAttribute("Порт TCP", "TCP порт для связи с УСПД в режиме сервера")] Port = 2
			, [ACommentAttribute("Тип", "")] TypeConnect = 3
			, [ACommentAttribute("Режим УСПД", "Режим работы УСПД")] SlaveOn = 4
			, [ACommentAttribute("ID структуры", "ID структуры УСПД")] idStructure = 5
			, [ACommentAttribute("Период проверки связи", "Период проверки связи при установленном соединении (мс)")] PeriodTest
				= 6
			, [ACommentAttribute("Время ожидания подтверждения", "Время ожидания подтверждения о получении информационного пакета")]
			TimeOutSend = 7
			, [ACommentAttribute("Повторные отправки", "Максимальное количество повторных отправок информационных пакетов при отсутствии подтверждения на них")]
			MaxRepeat = 8
			, [ACommentAttribute("Период поиска", "Период отправки проверок связи при отсутствии установленного соединения в режиме клиента")]
			PeriodPing = 9
			, [ACommentAttribute("Идентификатор", "Идентификатор УСПД - информационное поле")] IdentUspd = 10
			, [ACommentAttribute("Точка доступа (APN)", "Точка доступа (APN) - предоставляется оператором сотовой связи")]
			APN = 11
			, [ACommentAttribute("Логин точки доступа", "Имя пользователя для точки доступа - предоставляется оператором сотовой связи")]
			APNLogin = 12
			, [ACommentAttribute("Пароль точки доступа", "Пароль пользователя для точки доступа - предоставляется оператором сотовой связи")]
			APNPassword = 13
			, [ACommentAttribute("Телефон", "Телефон для установления GPRS соединения - предоставляется оператором сотовой связи")]
			TelNumber = 14
			, [ACommentAttribute("IP адрес сервера", "IP адрес сервера для интерфейса GPRS (используется только в режиме клиента)")]
			PPP_IPServer = 15
			, PPP_Priority = 16
			, [ACommentAttribute("Время переподключения", "Время через которое происходит переинициализация GPRS соединения, при отсутсвии любого обмена с сервером (мс)")]
			ReconnectTimeout = 17
			, [ACommentAttribute("IP адрес УСПД", "IP адрес УСПД при активном интерфейсе ETH1")] ETH1_IPAddress = 18
			, [ACommentAttribute("Маска подсети", "Маска подсети для интерфейса ETH1")] ETH1_Mask = 19
			, [ACommentAttribute("Шлюз", "Шлюз при активном интерфейсе ETH1")] ETH1_Gate = 20
			, ETH1_Priority = 21
			, [ACommentAttribute("IP адрес сервера", "IP адрес сервера для интерфейса ETH1 (используется только в режиме клиента)")]
			ETH1_IPServer = 22
			, [ACommentAttribute("IP адрес", "IP адрес УСПД при активном интерфейсе ETH2")] ETH2_IPAddress = 23
			, [ACommentAttribute("Маска подсети", "Маска подсети для интерфейса ETH2")] ETH2_Mask = 24
			, [ACommentAttribute("Шлюз", "Шлюз при активном интерфейсе ETH2")] ETH2_Gate = 25
			, ETH2_Priority = 26
			, [ACommentAttribute("IP адрес сервера", "IP адрес сервера для интерфейса ETH2 (используется только в режиме клиента)")]
			ETH2_IPServer = 27
			, [ACommentAttribute("Лог", "Лог на флеш карту УСПД ")] LogOn = 28
			, [ACommentAttribute("Автозапуск", "Автозапуск УСПД при загрузке менеджера опроса ")] AutoLoad = 29,
		/// <summary>
		/// These three members have no description attribute, and their properties carry no grid
		/// category.
		/// </summary>
		ReadPeriod = 30,
		ReadTimes = 31,
		RepeatErrorRead = 32,
		[ACommentAttribute("PIN", "PIN код SIM карты")] PinCode = 33,
		[ACommentAttribute("Систем. лог", "Передача лога на ip:1024")] SysLogOn = 34,
		[ACommentAttribute("IP Систем. лог", "IP для системного лога")] SysLogServer_IPAddress = 35,
		Model = 36
	};

		/// <summary>
		/// Base tags properties common to every interface in AConvertTypeIntfaceAttr. It has no
		/// branch in PriorityIP or in the typeInterface priority switch.
		/// </summary>
		public enum enTypeInterface { Base = 0, ETH1 = 1, ETH2 = 2, PPP = 3 };
	}
}
