/*
 * Holds the fixed catalogue of connection types as child nodes of one configuration node. Given a
 * non-null database connection, GetNodeBase creates one instance of each connection type and
 * attaches it as a child. It keeps each instance in its own field and records it in a Hashtable
 * keyed by its DisplayName. The typed getters and Types hand out those same instances, so they
 * read null or empty until GetNodeBase has run.
 */
using System;
using System.Collections;
using System.ComponentModel;
using Storgs;

namespace BDConfigTepl.Dictionary
{
	[Serializable()]
	[TypeConverter(typeof(ConvertorsEdit.TypesConnectedConverter))]
	public class TypesConnected : NodeConfig
	{
		/// <summary>
		/// Each field holds the instance created by the latest successful GetNodeBase call and
		/// stays null until then; the getters below return them as they are.
		/// </summary>
		TypeConnectRS _connectRS;

		TypeConnectRadioUSB _connectRadioUSB;
		TypeConnectRadioLink _connectRadioLink;
		TypeConnectLoraOrion _ConnectLoraOrion;

		TypeConnectBacNetUDP _ConnectBacNetUDP;
		TypeConnectTeleoffis _ConnectTeleoffis;

		TypePLCConnect _connectPLC;


		TypeConnectTCPNode _ConnectTCP;
		TypeConnectTCPMoxaNode _ConnectTCPMoxa;

		TypeConnnect_USPDOUT _Connectuspdout;
		TypeConnectGSM _ConnectGSM;
		TypeConnectContainer _ConnectContainer;
		TypeConnectMindCSD _ConnectMindCSD;

		TypeConnectTCPNodeMind _ConnectTCPMind;

		TypeConnectPulsarServer _connectPulsarServer;
		TypeConnectPulsarTCPServerNS _connectPulsarTCPServerNS;
		TypeConnectTCPServerID _connectTCPServerID;
		TypeUDPConnectNode _typeudpconnectnode;
		TypeTFTPConnectNode _typetftpconnectnode;

		TypeConnectModemPool _typemodempoolconnectnode;

		TypeConnectRadioModemPulsar _connectRadioModemPulsar;
		TypeConnectTCPPulsarModem4k _ConnectTCP_PulsarModem4k;

		/// <summary>
		/// Maps each DisplayName to its connection type node. Hashtable.Add throws
		/// ArgumentException on a repeated key, so every type's DisplayName must be distinct for
		/// loading to finish.
		/// </summary>
		Hashtable ht = new Hashtable();

		public TypesConnected()
			: base(TypeNodeConfig.ConnectTypes)
		{
			// The catalogue node itself always carries id 0.
			id = 0;
		}
		/// <summary>
		/// ParentNode is cast directly, so a parent of another node type makes this getter throw
		/// InvalidCastException.
		/// </summary>
		public DictionariesNode ParentDictonary
		{
			get { return (DictionariesNode)this.ParentNode; }
		}

		public TypeConnectRS ConnectRS
		{
			get{return this._connectRS;}
		}

		public TypeConnectRadioUSB ConnectRadioUSB
		{
			get { return this._connectRadioUSB; }
		}
		public TypeConnectRadioLink ConnectRadioLink
		{
			get { return this._connectRadioLink; }
		}
		public TypeConnectLoraOrion ConnectLoraOrion
		{
			get {return this._ConnectLoraOrion; }
		}
		
		public TypeConnectBacNetUDP ConnectBacNetUDP
		{
			get { return this._ConnectBacNetUDP; }
		}
		public TypeConnectTeleoffis ConnectTeleoffis
		{
			get {return this._ConnectTeleoffis; }
		}

		public TypePLCConnect ConnectPLC
		{
			get{return this._connectPLC;}
		}

		public TypeConnectTCPNode ConnectTCP
		{
			get { return this._ConnectTCP; }
		}

		public TypeConnectTCPMoxaNode ConnectTCPMoxa
		{
			get { return _ConnectTCPMoxa; }
		}

		public TypeConnnect_USPDOUT ConnectUSPDout
		{
			get { return _Connectuspdout; }
		}

		public TypeConnectGSM ConnectGSM
		{
			get { return _ConnectGSM; }
		}

		public TypeConnectContainer ConnectContainer
		{
			get { return this._ConnectContainer; }
		}
		public TypeConnectMindCSD ConnectMindCSD
		{
			get { return _ConnectMindCSD; }
		}

		public TypeConnectOPC ConnectOPC
		{
			get { return null; }
		}
		
		public TypeConnectTCPNodeMind ConnectTCPMind
		{
			get { return _ConnectTCPMind; }
		}

		public TypeConnectOPCUA ConnectOPCUA
		{
			get { return null; }
		}


		public TypeConnectPulsarServer ConnectPulsarServer
		{
			get { return _connectPulsarServer; }
		}
		public TypeConnectPulsarTCPServerNS ConnectPulsarTCPServerNS
		{
			get { return _connectPulsarTCPServerNS; }
		}
		public TypeConnectTCPServerID ConnectTCPServerID
		{
			get { return _connectTCPServerID; }
		}
		/// <summary>
		/// Like the getters above, these return the node stored in a field by GetNodeBase, not a
		/// lookup in Types.
		/// </summary>
		public TypeUDPConnectNode TypeUDPConnect
		{
			get {return _typeudpconnectnode;}
		}
		public TypeTFTPConnectNode TypeTFTPConnectVzliot
		{
			get {return _typetftpconnectnode;}
		}
		public TypeConnectModemPool TypeModemPool
		{
			get {return _typemodempoolconnectnode;}
		}
		public TypeConnectRadioModemPulsar ConnectRadioModemPulsar
		{
			get {return _connectRadioModemPulsar;}
		}
		public TypeConnectTCPPulsarModem4k ConnectTCP_PulsarModem4k
		{
			get {return _ConnectTCP_PulsarModem4k;}
		}

		/// <summary>
		/// Returns the live table rather than a copy, so changes made through it also change what
		/// other callers of Types see.
		/// </summary>
		public Hashtable Types
		{
			get { return ht; }
		}

		/// <summary>
		/// Builds the catalogue in memory. The connection is only stored in _BDConnect and nothing
		/// is read from it here. Each call replaces every field with a new instance.
		/// </summary>
		public override StorageResponce GetNodeBase(ConnectBDConfig bdconnect)
		{
			// A null connection returns DataConnectEndl and leaves the fields, table and children
			// untouched.
			if (bdconnect != null)
			{
				this._BDConnect = bdconnect;
				// Clearing first lets a repeated call register the same DisplayName keys again
				// without a duplicate-key exception.
				ht.Clear();

				#region ADD_TYPE_CONNECTED
				// Each type follows the same order: construct, attach with AddChild, then register
				// under the DisplayName its constructor set. As a result, the table holds only
				// nodes that are already children.
				_connectRS = new TypeConnectRS();
				this.AddChild(this._connectRS);
				// If two types shared a DisplayName, the second Add would throw. The later fields
				// would stay null, and the method would return no StorageResponce.
				ht.Add(_connectRS.DisplayName, _connectRS);

				_ConnectTCP = new TypeConnectTCPNode();
				this.AddChild(_ConnectTCP);
				ht.Add(_ConnectTCP.DisplayName, _ConnectTCP);

				_ConnectTCPMoxa = new TypeConnectTCPMoxaNode();
				this.AddChild(_ConnectTCPMoxa);
				ht.Add(_ConnectTCPMoxa.DisplayName, _ConnectTCPMoxa);

				_Connectuspdout=new TypeConnnect_USPDOUT();
				this.AddChild(_Connectuspdout);
				ht.Add(_Connectuspdout.DisplayName, _Connectuspdout);

				_ConnectGSM = new TypeConnectGSM();
				this.AddChild(this._ConnectGSM);
				ht.Add(_ConnectGSM.DisplayName, _ConnectGSM);

				_ConnectContainer = new TypeConnectContainer();
				this.AddChild(_ConnectContainer); 
				ht.Add(_ConnectContainer.DisplayName, _ConnectContainer);

				_ConnectTCPMind = new TypeConnectTCPNodeMind();
				this.AddChild(_ConnectTCPMind);
				ht.Add(_ConnectTCPMind.DisplayName, _ConnectTCPMind);

				_ConnectMindCSD = new TypeConnectMindCSD();
				AddChild(this._ConnectMindCSD);
				ht.Add(_ConnectMindCSD.DisplayName, _ConnectMindCSD);

				_connectPulsarServer =new TypeConnectPulsarServer();
				AddChild(this._connectPulsarServer);
				ht.Add(_connectPulsarServer.DisplayName, _connectPulsarServer);

				_connectPulsarTCPServerNS=new TypeConnectPulsarTCPServerNS();
				AddChild(this._connectPulsarTCPServerNS);
				ht.Add(_connectPulsarTCPServerNS.DisplayName, _connectPulsarTCPServerNS);


				_connectTCPServerID= new TypeConnectTCPServerID();
				AddChild(this._connectTCPServerID);
				ht.Add(_connectTCPServerID.DisplayName, _connectTCPServerID);

				_typeudpconnectnode=new TypeUDPConnectNode();
				AddChild(this._typeudpconnectnode);
				ht.Add(_typeudpconnectnode.DisplayName, _typeudpconnectnode);

				_typetftpconnectnode = new TypeTFTPConnectNode();
				AddChild(this._typetftpconnectnode);
				ht.Add(_typetftpconnectnode.DisplayName, _typetftpconnectnode);

				_typemodempoolconnectnode=new TypeConnectModemPool();
				AddChild(this._typemodempoolconnectnode);
				ht.Add(_typemodempoolconnectnode.DisplayName, _typemodempoolconnectnode);

				_connectRadioModemPulsar= new TypeConnectRadioModemPulsar();
				AddChild(this._connectRadioModemPulsar);
				ht.Add(_connectRadioModemPulsar.DisplayName, _connectRadioModemPulsar);

				// The PLC type is created here, late in the sequence, even though its field and
				// getter come earlier. The Hashtable does not depend on this order, but the
				// AddChild calls follow it.
				_connectPLC= new TypePLCConnect();
				this.AddChild(this._connectPLC);
				ht.Add(_connectPLC.DisplayName, _connectPLC);

				_ConnectTCP_PulsarModem4k=new TypeConnectTCPPulsarModem4k();
				this.AddChild(this._ConnectTCP_PulsarModem4k);
				ht.Add(_ConnectTCP_PulsarModem4k.DisplayName, _ConnectTCP_PulsarModem4k);

				_connectRadioUSB = new TypeConnectRadioUSB();
				this.AddChild(this._connectRadioUSB);
				ht.Add(_connectRadioUSB.DisplayName, _connectRadioUSB);

				_connectRadioLink = new TypeConnectRadioLink();
				this.AddChild(this._connectRadioLink);
				ht.Add(_connectRadioLink.DisplayName, _connectRadioLink);

				_ConnectLoraOrion = new TypeConnectLoraOrion();
				this.AddChild(this._ConnectLoraOrion);
				ht.Add(_ConnectLoraOrion.DisplayName, _ConnectLoraOrion);

				_ConnectBacNetUDP = new TypeConnectBacNetUDP();
				this.AddChild(this._ConnectBacNetUDP);
				ht.Add(_ConnectBacNetUDP.DisplayName, _ConnectBacNetUDP);
	
				_ConnectTeleoffis = new TypeConnectTeleoffis();
				this.AddChild(this._ConnectTeleoffis);
				ht.Add(_ConnectTeleoffis.DisplayName, _ConnectTeleoffis);

				#endregion

				
				// Success is reported once every type is registered; no step in this branch
				// returns another value.
				return StorageResponce.OK;

			}
			// Reached only when bdconnect is null.
			return StorageResponce.DataConnectEndl;
		}
	}
}
