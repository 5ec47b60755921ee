/*
 * Represents a USPD node in the configuration tree. It loads its name and API connection settings
 * (IP, port, login, password) from database rows and tracks edits through IsChanged. It exports
 * the polling structure of its parent place node in two forms. GetStructJSON builds an object
 * graph of place properties, serial connections with their configs and devices, and per-place
 * resources that point back to devices through GUIDs generated during that same call; set_struct
 * sends that graph over HTTP after opening a session. GetXMLDocumentUSPD writes the place tree
 * recursively, then a connection pool whose serial settings are stored as attributes.
 */
using ConvertorsEdit;
using Logging;
using Pulsar.USPD.ClientsV2;
using Pulsar.USPD.OutputV2;
using Pulsar.USPD.Xml;
using SerialTepl;
using Storgs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Xml;

namespace BDConfigTepl
{
    /// <summary>
    /// Connection children are held in the base m_Childs list, and the export methods read
    /// ParentPlaceNode, so that node must be set before GetStructJSON, set_struct or
    /// GetXMLDocumentUSPD is called.
    /// </summary>
    public class USPDNode2 : ConnectsNode, IUSPDNode
    {

        /// <summary>
        /// Every other constructor chains here, so each instance starts with id -1, an empty name
        /// and the USPD type before any dictionaries, rows or database connection are applied.
        /// </summary>
        public USPDNode2()
        {
            id = -1;
            displayname = string.Empty;
            typ = NodeConfig.TypeNodeConfig.USPD;
        }
        /// <summary>
        /// A null dictionaries argument leaves the dictionaries field as it is, rather than
        /// overwriting it with null.
        /// </summary>
        public USPDNode2(BDConfigTepl.Dictionary.DictionariesNode dictionaries): this()
        {
            if (dictionaries != null)
            {
                
                this.dictionaries = dictionaries;                
            }
        }

        public USPDNode2(BDConfigTepl.Dictionary.DictionariesNode dictionaries, ConnectBDConfig bdConnect) : this(dictionaries)
        {
            _BDConnect = bdConnect;            
        }



        /// <summary>
        /// The node id comes only from the first row's usp_id, so a non-null array must hold at
        /// least one row. SetRows then applies every row in turn.
        /// </summary>
        public USPDNode2(Storgs.DSUSPDcnt.USPDRow[] ruspd) : this()
        {
            if (ruspd != null)
            {
                this.id = (int)ruspd[0].usp_id; 
                SetRows(ruspd);
            }
        }
        /// <summary>
        /// Same as the row-only constructor, but the dictionaries are applied first through the
        /// chained constructor.
        /// </summary>
        public USPDNode2(BDConfigTepl.Dictionary.DictionariesNode dictionaries, Storgs.DSUSPDcnt.USPDRow[] ruspd) : this(dictionaries)
        {
            if (ruspd != null)
            {
                this.typ = NodeConfig.TypeNodeConfig.USPD;
                this.id = (int)ruspd[0].usp_id;
                SetRows(ruspd);
            }

        }
        /// <summary>
        /// The database connection is stored after the rows are applied, so SetRows itself never
        /// uses _BDConnect.
        /// </summary>
        public USPDNode2(BDConfigTepl.Dictionary.DictionariesNode dictionaries, Storgs.DSUSPDcnt.USPDRow[] ruspd, ConnectBDConfig bdConnect) : this(dictionaries, ruspd)
        {
            _BDConnect = bdConnect;
        }

        /// <summary>
        /// The prefix is added only for display; Name returns the bare stored value.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return $"УСПД: {Name}";
            }
        }

        [AtrebuteTaget((int)PropertyNames.NameProperty.USPDName)]
        public string Name
        {
            get
            {
                return displayname;
            }
            set
            {
                // A change event carrying the USPDName property id is raised only when the value
                // actually differs, so assigning the same name neither notifies listeners nor
                // marks the node changed.
                if(value!= displayname)
                {
                    displayname = value;
                    PropertyChangeArg prg = new PropertyChangeArg((int)PropertyNames.NameProperty.USPDName, value, true);
                    OnChangProperty(prg);
                    IsChanged = true;
                }
            }
        }



        IPAddress ip = IPAddress.Parse("127.0.0.1");
        UInt16 port = 4000;
        string login = "root";
        string pasword = "root";
        /// <summary>
        /// SetRows maps rows to these members with Enum.TryParse on the row's NameProperty text. A
        /// row name must therefore match a member name exactly, for example "Port"; anything else
        /// is logged and skipped.
        /// </summary>
        public enum PropertyUSPD : int 
        { 
            Name = 0,
            [CommentDescriptAttr("IP адрес ","IP адрес API")]
            IPAddress = 1, 
            [CommentDescriptAttr("Порт API", "TCP порт для связи с УСПД через API ")]
            Port = 2,
            [CommentDescriptAttr("Логин API", "Имя пользователя при подключении через API ")]
            Login = 3,
            [CommentDescriptAttr("Пароль API", "Пароль пользователя при подключении через API ")]
            Pasword = 4,
        };
        #region PropertyUSPD
        [AtrebuteTaget((int)PropertyUSPD.Login, typeof(PropertyUSPD))]
        public string Login { get => login; set
            {
                // Unlike Name, this setter only sets IsChanged and raises no property change
                // event; the same holds for Paswprd and Port.
                if (value != login)
                {
                    login = value;
                    IsChanged = true;
                }
            }
        }
        [AtrebuteTaget((int)PropertyUSPD.Pasword, typeof(PropertyUSPD))]
        public string Paswprd { get => pasword; set
            {
                if (value != pasword)
                {
                    pasword = value;
                    IsChanged = true;
                }
            }
        }
        [AtrebuteTaget((int)PropertyUSPD.Port, typeof(PropertyUSPD))]
        public UInt16 Port { get => port; set
            {
                if (value != port)
                {
                    port = value;
                    IsChanged = true;
                }
            }
        }
        [AtrebuteTaget((int)PropertyUSPD.IPAddress, typeof(PropertyUSPD))]
        public string API_IPAddress { get => ip.ToString(); set
            {
                // The new text is compared with the current address in its ToString form.
                // IPAddress.Parse throws on text it cannot read, and it does so before ip or
                // IsChanged is touched, so a rejected value leaves the node unchanged.
                if (value != ip.ToString())
                {
                    ip = IPAddress.Parse(value);
                    IsChanged = true;
                }
            }
        }

        #endregion   
        /// <summary>
        /// The array is rebuilt from the child list on each access. The export loops therefore see
        /// the children as they are at the moment of the call.
        /// </summary>
        public ConnectNode[] Connects
        {
            get
            {
                return m_Childs.OfType<ConnectNode>().ToArray();
            }
        }
        /// <summary>
        /// Loads the name from the first row's Discript, then applies each row by property name.
        /// Each row runs inside its own try block, so one bad value does not stop the remaining
        /// rows. For example, Port with "4001" sets port to 4001, while "70000" overflows UInt16,
        /// is logged, and leaves port at its previous value.
        /// </summary>
        void SetRows(Storgs.DSUSPDcnt.USPDRow[] a)
        {
            if (a != null)
            {
                displayname = a[0].IsDiscriptNull() ? String.Empty : a[0].Discript;
                foreach (Storgs.DSUSPDcnt.USPDRow r in a)
                {
                    try
                    {
                        // A null value is replaced with an empty string in the row itself. The
                        // parsers below then see text rather than a null; IPAddress.Parse and
                        // Convert.ToUInt16 still throw on the empty text, and that failure is
                        // logged.
                        if (r.IsValuePropertyNull())
                            r.ValueProperty = String.Empty;
                        if (!Enum.TryParse<PropertyUSPD>(r.NameProperty, out PropertyUSPD prop))
                        {
                            Logger.Warn($"Не обработанно свойство УСПД - {r.NameProperty} ");
                            continue;
                        }

                        switch (prop)
                        {
                            case PropertyUSPD.IPAddress:
                                this.ip = IPAddress.Parse(r.ValueProperty);
                                break;
                            case PropertyUSPD.Port:
                                this.port = Convert.ToUInt16(r.ValueProperty);
                                break;
                            case PropertyUSPD.Name:
                                // A Name row overrides the name taken from the first row, using
                                // that row's Discript rather than its ValueProperty.
                                displayname = r.Discript;
                                break;
                            case PropertyUSPD.Login:
                                this.login = r.ValueProperty;
                                break;
                            case PropertyUSPD.Pasword:
                                this.pasword = r.ValueProperty;
                                break;
                            default:
                                break;
                        }


                    }
                    catch (Exception er)
                    {

                        Logger.AddMessage(er);
                    }
                }
                // Loading from rows is not an edit, so the flag is cleared after all rows are
                // applied, even though the property setters were bypassed.
                IsChanged = false;
            }
        }
        /// <summary>
        /// Relies on _BDConnect already being set, either by a constructor or by GetNodeBase, and
        /// queries with the connection's starter_id.
        /// </summary>
        protected override DataTable GetConnections(int parentId)
        {
            return _BDConnect.GetUSPDConnect(parentId, _BDConnect.starter_id);
        }

      
        /// <summary>
        /// The connection is stored before loading, so that GetConnections can use it while the
        /// base overload loads this node by its id.
        /// </summary>
        public override StorageResponce GetNodeBase(ConnectBDConfig bdconnect)
        {
            _BDConnect = bdconnect;
            return GetNodeBase(bdconnect, id);
        }


        #region Стурктура JSON
        public XmlDocument GetStruct()
        {
            return GetXMLDocumentUSPD();
        }

        public string GetStructJSON_string()
        {
            return GetStructJSON().ToString();
        }

        /// <summary>
        /// Builds the JSON graph fresh on every call. The address and properties come from
        /// ParentPlaceNode, connections come from Connects, and places come from the direct
        /// Assessment.Node children of the parent place.
        /// </summary>
        public StructObject GetStructJSON()
        {
            StructObject root = new StructObject() { Address= ParentPlaceNode.DisplayName };

            root.Properties = new List<Property>();

            foreach (var odp in ParentPlaceNode.AdditionalPropertys)
            {
                Property p = new Property();
                p.Name = odp.Name;
                // A property with a null value is exported as an empty string rather than being
                // omitted.
                if (odp.Value == null)
                    p.Value = String.Empty;
                else
                    p.Value = odp.Value.ToString();

                root.Properties.Add(p);
            }

            // Maps each device to the GUID generated for it below, so that resources can refer to
            // devices by GUID. New GUIDs are made on every call, so two calls produce different
            // identifiers. Add throws if the same device appears under two configs.
            Dictionary<BDConfigTepl.DeviceNode, String> guids = new Dictionary<DeviceNode, string>();

            root.Connections = new List<Connection>();

            foreach (var con in Connects)
            {
                Connection cron = new Connection();
                // The connection's port is read from its first config child, so a connection with
                // no configs throws here.
                cron.Port = (con.ChildNod[0] as ConnectConfigNode).PortName;
                root.Connections.Add(cron);
                cron.Configs = new List<Config>();
                foreach (var conf in con.ChildNod)
                {
                    var cnf = (ConnectConfigNode)conf;
                    Config cnog = new Config();

                    cron.Configs.Add(cnog);


                    cnog.DataBit = cnf.DataBit;

                    // Only even parity is exported as 1; every other parity value, including none
                    // and odd, becomes 0.
                    if (cnf.Parity == SerialTepl.EParity.Evan)
                        cnog.Parity = 1;
                    else cnog.Parity = 0;

                    cnog.Repeat = cnf.MaxRepeat;
                    cnog.Speed = cnf.Speed;
                    // StopBit is held as text and parsed as an integer, so "1" gives 1, while a
                    // value such as "1.5" throws a FormatException.
                    cnog.StopBit = Int32.Parse(cnf.StopBit);
                    cnog.Timeout = cnf.TimeOutAnswer;
                    cnog.Wait = cnf.TimeOutAfter;

                    cnog.Devices = new List<Device>();
                    foreach (var dn in cnf.Devices)
                    {
                        Device d = new Device();
                        d.Address = dn.Numbe;
                        d.Guid = Guid.NewGuid().ToString();
                        guids.Add(dn,d.Guid);
                        d.DeviceType = dn.TypDev;
                        cnog.Devices.Add(d);
                    }
                }
            }
            root.Places = new List<Place>();
            // Only the direct place children of the parent place are exported here, without
            // recursion, whereas the XML export walks the whole place tree.
            foreach (var plc in ParentPlaceNode.ChildNod.OfType<BDConfigTepl.Assessment.Node>().ToArray())
            {
                Place pl = new Place();
                pl.Address = plc.DisplayName;
                root.Places.Add(pl);
                pl.Resources = new List<Resource>();

                foreach (var two in plc.Resource)
                {
                    foreach (var tree in two.GroupParametrs)
                    {
                        foreach (var fore in tree.Parameters)
                        {
                            // Parameters that lack a point node or a selected device parameter are
                            // skipped. For the rest, the GUID lookup below requires that the
                            // selected device was registered above, otherwise a
                            // KeyNotFoundException is thrown.
                            if (fore.PointNod != null && fore.PointNod.SelectDeviceParametr != null)
                            {
                                Resource rs = new Resource();
                                rs.DevParam = fore.PointNod.SelectDeviceParametr.Type.ReaderId;
                                rs.Guid = guids[fore.PointNod.SelectDeviceParametr.Device];
                                rs.Param = fore.PointNod.ResourceParameter.Type.ResIndefer;
                                pl.Resources.Add(rs);
                            }
                        }
                    }
                }
            }
            return root;
        }


        public HttpStatusCode set_struct(EventHandler LogReqest, EventHandler LogResponse)
        {
            string server = $"http://{API_IPAddress}:{Port}";
            
            UspdClientV2 client = new UspdClientV2(server);

            client.log_request = LogReqest;
            client.log_response = LogResponse;

            // The structure is serialised before the session is opened, so any build error, for
            // example from a parse or lookup above, surfaces before anything is sent.
            string json_struct = GetStructJSON().ToString();
            // If the session fails, the client's last status is returned and the structure is
            // never sent.
            if(client.CreateSession(this.Login,this.Paswprd))
                return client.SetStruct(json_struct);
            else return client.Status;
        }


        #endregion
        #region Структура XML
        protected override void GetXMLnodUSPD(XmlNode xmlnod)
        {
            XmlDocument doc = new XmlDocument();

            XmlNode uspd_stuct = doc.CreateNode(XmlNodeType.Element, xmlConst.t_root, String.Empty);
            XmlNode nod_place = ParentPlaceNode.GetXMLDocument();
            uspd_stuct.AppendChild(nod_place);
            doc.AppendChild(uspd_stuct);                                   


        }

        /// <summary>
        /// Produces a root element holding a Place element, which wraps the recursive place tree of
        /// the parent place, followed by a connection pool element. Unlike the JSON form, it
        /// identifies configs by their database id rather than by device GUIDs.
        /// </summary>
        public override XmlDocument GetXMLDocumentUSPD()
        {
            XmlDocument doc = new XmlDocument();

            XmlNode uspd_stuct = doc.CreateNode(XmlNodeType.Element, xmlConst.t_root, String.Empty);

            //Адрес и свойства USPD
            XmlNode resourse_pl = doc.CreateElement(xmlConst.t_Place);
            uspd_stuct.AppendChild(resourse_pl);
            doc.AppendChild(uspd_stuct);
            this.GetXmlNode(this.ParentPlaceNode, resourse_pl);


            // Структура опроса 
            XmlNode var_comun = doc.CreateElement(xmlConst.t_ConnectionPool);
            uspd_stuct.AppendChild(var_comun);
            foreach (var con in Connects)
            {
                XmlNode cron = doc.CreateElement(xmlConst.t_Connection);
                var_comun.AppendChild(cron);
                XmlAttribute importance_conect = doc.CreateAttribute(xmlConst.at_Port);                   
                   
                // The port attribute is read from the first config, so a connection without
                // configs throws here, as in the JSON export.
                importance_conect.Value = (con.ChildNod[0] as ConnectConfigNode).PortName.ToString();
                cron.Attributes.Append(importance_conect);
                XmlAttribute type_conect = doc.CreateAttribute(xmlConst.at_Type);
                // The type attribute is written as "True" for every connection.
                type_conect.Value = true.ToString();
                cron.Attributes.Append(type_conect);

                foreach (var conf in con.ChildNod)
                {
                    var cnf = (ConnectConfigNode)conf;
                    XmlNode cnog = doc.CreateElement(xmlConst.t_Config);
                    cron.AppendChild(cnog);

                    XmlAttribute at_id = doc.CreateAttribute(xmlConst.at_id);
                    // The config id written here is the same value that resources reference
                    // through their idConnect attribute in GetXmlNode.
                    at_id.Value = cnf.id.ToString();
                    cnog.Attributes.Append(at_id);

                    XmlAttribute speed = doc.CreateAttribute(xmlConst.at_Speed);
                    speed.Value = cnf.Speed.ToString();
                    cnog.Attributes.Append(speed);

                    XmlAttribute stopbit = doc.CreateAttribute(xmlConst.at_StopBit);
                    stopbit.Value = cnf.StopBit.ToString();
                    cnog.Attributes.Append(stopbit);

                    XmlAttribute parity = doc.CreateAttribute(xmlConst.at_Parity);
                    // Parity is written as "True" for even parity and "False" for anything else,
                    // matching the 1/0 rule used in the JSON export.
                    if (cnf.Parity == EParity.Evan)
                        parity.Value = true.ToString();
                    else parity.Value = false.ToString();
                    cnog.Attributes.Append(parity);

                    XmlAttribute wait = doc.CreateAttribute(xmlConst.at_TimeOutAfter);
                    wait.Value = cnf.TimeOutAfter.ToString();
                    cnog.Attributes.Append(wait);

                    XmlAttribute time_out = doc.CreateAttribute(xmlConst.at_TimeOutAnswer);
                    time_out.Value = cnf.TimeOutAnswer.ToString();
                    cnog.Attributes.Append(time_out);

                    XmlAttribute repit = doc.CreateAttribute(xmlConst.at_MaxRepeat);
                    repit.Value = cnf.MaxRepeat.ToString();
                    cnog.Attributes.Append(repit);

                    XmlAttribute data_bit = doc.CreateAttribute(xmlConst.at_DataBit);
                    data_bit.Value = cnf.DataBit.ToString();
                    cnog.Attributes.Append(data_bit);

                }

            }

            return doc;

        }

        /// <summary>
        /// Writes one Place element for node n under the given parent, with its name, properties
        /// and resources, then recurses into each child place node, so nested places become nested
        /// elements.
        /// </summary>
        protected void GetXmlNode(BDConfigTepl.Assessment.Node n, XmlNode n_xml_parent)
        {
            XmlNode pl_n = n_xml_parent.OwnerDocument.CreateElement(xmlConst.t_Place);

            XmlAttribute d_name = n_xml_parent.OwnerDocument.CreateAttribute(xmlConst.at_Name);
            d_name.Value = n.DisplayName;
            pl_n.Attributes.Append(d_name);

            n_xml_parent.AppendChild(pl_n);

            XmlNode n_var_prop = n_xml_parent.OwnerDocument.CreateElement(xmlConst.t_Properys);
            pl_n.AppendChild(n_var_prop);

            foreach (BDConfigTepl.Assessment.AdditionProperty ad_p in n.AdditionalPropertys)
            {
                XmlNode chai = pl_n.OwnerDocument.CreateElement(xmlConst.t_Property);
                n_var_prop.AppendChild(chai);
                XmlAttribute name = chai.OwnerDocument.CreateAttribute(xmlConst.at_Name);
                name.Value = ad_p.Name.ToString();
                chai.Attributes.Append(name);
                XmlAttribute value = chai.OwnerDocument.CreateAttribute(xmlConst.at_Value);
                value.Value = ad_p.ValueString;
                chai.Attributes.Append(value);
                XmlAttribute typValue = chai.OwnerDocument.CreateAttribute(xmlConst.at_Type);
                typValue.Value = ad_p.TypeProp.TypeValue.ToString();
                chai.Attributes.Append(typValue);
            }

            //Записываем параметры групп ресурсов для задач
            if(n.Resource.Length>0)
            {
                XmlAttribute ident = n_xml_parent.OwnerDocument.CreateAttribute(xmlConst.at_ident);
                ident.Value = Guid.NewGuid().ToString();
                pl_n.Attributes.Append(ident);
                XmlNode pl_b = n_xml_parent.OwnerDocument.CreateElement(xmlConst.t_Resources);
                pl_n.AppendChild(pl_b);
                
                foreach (var re in n.Resource)
                {
                    foreach (var two in re.GroupParametrs)
                    {
                        foreach (var tree in two.Parameters)
                        {
                            // Parameters without a point node or a selected device parameter
                            // produce no Resource element.
                            if(tree.PointNod!=null && tree.PointNod.SelectDeviceParametr!=null)
                            {
                                XmlNode grp_pr = n_xml_parent.OwnerDocument.CreateElement(xmlConst.t_Resource);
                                pl_b.AppendChild(grp_pr);
                                var rGr = n_xml_parent.OwnerDocument.CreateAttribute(xmlConst.at_ResIndefer);
                                // The resource identifier comes from the parameter's own type
                                // here, while the JSON export reads it from the point node's
                                // resource parameter.
                                rGr.Value = tree.Type.ResIndefer;
                                grp_pr.Attributes.Append(rGr);
                                var rCon = n_xml_parent.OwnerDocument.CreateAttribute(xmlConst.at_idConnect);
                                rCon.Value = tree.PointNod.CurrentConfigNode.id.ToString();
                                grp_pr.Attributes.Append(rCon);
                                var rIdDT = n_xml_parent.OwnerDocument.CreateAttribute(xmlConst.at_idDeviceType);
                                rIdDT.Value = tree.PointNod.CurrentDevice.TypDev.ToString();
                                grp_pr.Attributes.Append(rIdDT);

                                var Dnumb = n_xml_parent.OwnerDocument.CreateAttribute(xmlConst.t_NumberD);
                                Dnumb.Value = tree.PointNod.CurrentDevice.Numbe;
                                grp_pr.Attributes.Append(Dnumb);

                                var PrCod = n_xml_parent.OwnerDocument.CreateAttribute(xmlConst.at_ParamCode);
                                PrCod.Value = tree.PointNod.SelectDeviceParametr.Type.ReaderId;
                                grp_pr.Attributes.Append(PrCod);
                                var rTask = n_xml_parent.OwnerDocument.CreateAttribute(xmlConst.at_TypeTask);
                                // Active task types are packed into bits: HalfHourly is bit 0,
                                // Hourly bit 1, Daily bit 2, Monthly bit 3, Custom bit 4 and
                                // Journal bit 5. For example, HalfHourly plus Daily gives 1 | 4 =
                                // 5, which is written in decimal.
                                UInt32 tasks = 0;
                                if (tree.ParametrTasks.tsk[TaskTypes.HalfHourly].Activ) tasks |= (1);
                                if (tree.ParametrTasks.tsk[TaskTypes.Hourly].Activ) tasks |= (1 << 1);
                                if (tree.ParametrTasks.tsk[TaskTypes.Daily].Activ) tasks |= (1 << 2);
                                if (tree.ParametrTasks.tsk[TaskTypes.Monthly].Activ) tasks |= (1 << 3);
                                if (tree.ParametrTasks.tsk[TaskTypes.Custom].Activ) tasks |= (1 << 4);
                                if (tree.ParametrTasks.tsk[TaskTypes.Journal].Activ) tasks |= (1 << 5);
                                rTask.Value = tasks.ToString();
                                grp_pr.Attributes.Append(rTask);
                            }
                        }
                    }
                }
            }
            
            // The recursion passes pl_n as the new parent, so each child place is nested inside
            // its own parent's element.
            foreach (var nd in n.ChildNod.OfType<BDConfigTepl.Assessment.Node>().ToArray())
            {
                GetXmlNode(nd, pl_n);
            }

        }
        #endregion
    }
}
