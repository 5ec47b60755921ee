/*
 * Writes parts of a configuration tree to storage: USPD controllers, users, user groups and their
 * links, sensors with their properties, device properties and device contingency codes. Each saver
 * flattens node fields into index-aligned arrays and makes one insert or update call. Ids returned
 * by the insert calls are written back onto the nodes. Parent rows are inserted before their
 * property rows, because the property insert needs the new parent id. Failures either throw
 * USPDInsertException or return StorageResponce.DATA_ERROR. The virtual Get/Insert/Update members
 * here return null or true unless overridden.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Security.Cryptography;

using System.Windows.Forms;
using BDConfigTepl.Assessment;
using BDConfigTepl.Dictionary;
using BDConfigTepl.PropertysDevices;
using Storgs;
using System.Collections.Generic;

namespace BDConfigTepl
{
    public partial class ConnectBDConfig
    {
        /// <summary>
        /// Inserts the USPD row under its parent place, then stores every USPD setting as a
        /// property row tied to the new id. A negative id from InsertUspd counts as failure and
        /// stops before any property is written. The four ArrayLists are parallel columns: entry k
        /// of each list describes the same property. Adding or removing a property therefore means
        /// touching all four lists together.
        /// </summary>
        private void SaveUspdNode(USPDNode pUSPD)
        {
            int pId_Ind = InsertUspd(pUSPD.ParentPlaceNode.id, pUSPD.Name);
            if (pId_Ind < 0)
            {
                throw new BDConfigTepl.Exceptions.USPDInsertException();
            }
            // The id is set on the node before the property insert, since that insert reads
            // pUSPD.id as the owner key.
            pUSPD.id = pId_Ind;
            ArrayList ps_Pr = new ArrayList();
            ArrayList ps_cod = new ArrayList();
            ArrayList ps_vl = new ArrayList();
            ArrayList pis_Typ = new ArrayList();
            // Enum.GetName and ToString give the same text for a defined enum member, so the name
            // column and the code column receive identical strings for each property.
            ps_Pr.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), USPDNode.PropertyUSPD.APN));
            ps_cod.Add(USPDNode.PropertyUSPD.APN.ToString());
            ps_vl.Add(pUSPD.APN);
            // Each property carries its own fixed integer type id in pis_Typ. The value must stay
            // paired with the same property when entries are reordered.
            pis_Typ.Add(11);
            ps_Pr.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), USPDNode.PropertyUSPD.APNLogin));
            ps_cod.Add(USPDNode.PropertyUSPD.APNLogin.ToString());
            ps_vl.Add(pUSPD.APNLogin);
            pis_Typ.Add(12);
            ps_Pr.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), USPDNode.PropertyUSPD.APNPassword));
            ps_cod.Add(USPDNode.PropertyUSPD.APNPassword.ToString());
            ps_vl.Add(pUSPD.APNPassword);
            pis_Typ.Add(13);
            ps_Pr.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), USPDNode.PropertyUSPD.AutoLoad));
            ps_cod.Add(USPDNode.PropertyUSPD.AutoLoad.ToString());
            // Non-string fields are turned into text with ToString because the value column is
            // later copied into a string[].
            ps_vl.Add(pUSPD.AutoLoad.ToString());
            pis_Typ.Add(29);
            ps_Pr.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), USPDNode.PropertyUSPD.ETH1_Gate));
            ps_cod.Add(USPDNode.PropertyUSPD.ETH1_Gate.ToString());
            ps_vl.Add(pUSPD.ETH1_Gate);
            pis_Typ.Add(20);
            ps_Pr.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), USPDNode.PropertyUSPD.ETH1_IPAddress));
            ps_cod.Add(USPDNode.PropertyUSPD.ETH1_IPAddress.ToString());
            ps_vl.Add(pUSPD.ETH1_IPAddress);
            pis_Typ.Add(18);
            ps_Pr.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), USPDNode.PropertyUSPD.ETH1_IPServer));
            ps_cod.Add(USPDNode.PropertyUSPD.ETH1_IPServer.ToString());
            ps_vl.Add(pUSPD.ETH1_IPServer);
            pis_Typ.Add(22);
            ps_Pr.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), USPDNode.PropertyUSPD.ETH1_Mask));
            ps_cod.Add(USPDNode.PropertyUSPD.ETH1_Mask.ToString());
            ps_vl.Add(pUSPD.ETH1_Mask);
            pis_Typ.Add(19);
            ps_Pr.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), USPDNode.PropertyUSPD.ETH1_Priority));
            ps_cod.Add(USPDNode.PropertyUSPD.ETH1_Priority.ToString());
            ps_vl.Add(pUSPD.ETH1_Priority.ToString());
            pis_Typ.Add(21);
            ps_Pr.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), USPDNode.PropertyUSPD.ETH2_Gate));
            ps_cod.Add(USPDNode.PropertyUSPD.ETH2_Gate.ToString());
            ps_vl.Add(pUSPD.ETH2_Gate);
            pis_Typ.Add(25);
            ps_Pr.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), USPDNode.PropertyUSPD.ETH2_IPAddress));
            ps_cod.Add(USPDNode.PropertyUSPD.ETH2_IPAddress.ToString());
            ps_vl.Add(pUSPD.ETH2_IPAddress);
            pis_Typ.Add(23);
            ps_Pr.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), USPDNode.PropertyUSPD.ETH2_IPServer));
            ps_cod.Add(USPDNode.PropertyUSPD.ETH2_IPServer.ToString());
            ps_vl.Add(pUSPD.ETH2_IPServer);
            pis_Typ.Add(27);
            ps_Pr.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), USPDNode.PropertyUSPD.ETH2_Mask));
            ps_cod.Add(USPDNode.PropertyUSPD.ETH2_Mask.ToString());
            ps_vl.Add(pUSPD.ETH2_Mask);
            pis_Typ.Add(24);
            ps_Pr.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), USPDNode.PropertyUSPD.ETH2_Priority));
            ps_cod.Add(USPDNode.PropertyUSPD.ETH2_Priority.ToString());
            ps_vl.Add(pUSPD.ETH2_Priority.ToString());
            pis_Typ.Add(26);
            ps_Pr.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), USPDNode.PropertyUSPD.IdentUspd));
            ps_cod.Add(USPDNode.PropertyUSPD.IdentUspd.ToString());
            ps_vl.Add(pUSPD.IdentUspd);
            pis_Typ.Add(10);
            ps_Pr.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), USPDNode.PropertyUSPD.idStructure));
            ps_cod.Add(USPDNode.PropertyUSPD.idStructure.ToString());
            ps_vl.Add(pUSPD.idStructure.ToString());
            pis_Typ.Add(5);
            ps_Pr.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), USPDNode.PropertyUSPD.IPAddress));
            ps_cod.Add(USPDNode.PropertyUSPD.IPAddress.ToString());
            ps_vl.Add(pUSPD.ipAdress);
            pis_Typ.Add(1);
            ps_Pr.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), USPDNode.PropertyUSPD.LogOn));
            ps_cod.Add(USPDNode.PropertyUSPD.LogOn.ToString());
            ps_vl.Add(pUSPD.LogOn.ToString());
            pis_Typ.Add(28);
            ps_Pr.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), USPDNode.PropertyUSPD.MaxRepeat));
            ps_cod.Add(USPDNode.PropertyUSPD.MaxRepeat.ToString());
            ps_vl.Add(pUSPD.MaxRepeat.ToString());
            pis_Typ.Add(8);
            ps_Pr.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), USPDNode.PropertyUSPD.PeriodPing));
            ps_cod.Add(USPDNode.PropertyUSPD.PeriodPing.ToString());
            ps_vl.Add(pUSPD.PeriodPing.ToString());
            pis_Typ.Add(9);
            ps_Pr.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), USPDNode.PropertyUSPD.PeriodTest));
            ps_cod.Add(USPDNode.PropertyUSPD.PeriodTest.ToString());
            ps_vl.Add(pUSPD.PeriodTest.ToString());
            pis_Typ.Add(6);
            ps_Pr.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), USPDNode.PropertyUSPD.Port));
            ps_cod.Add(USPDNode.PropertyUSPD.Port.ToString());
            ps_vl.Add(pUSPD.Port.ToString());
            pis_Typ.Add(2);
            ps_Pr.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), USPDNode.PropertyUSPD.PPP_IPServer));
            ps_cod.Add(USPDNode.PropertyUSPD.PPP_IPServer.ToString());
            ps_vl.Add(pUSPD.PPP_IPServer);
            pis_Typ.Add(15);
            ps_Pr.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), USPDNode.PropertyUSPD.PPP_Priority));
            ps_cod.Add(USPDNode.PropertyUSPD.PPP_Priority.ToString());
            ps_vl.Add(pUSPD.PPP_Priority.ToString());
            pis_Typ.Add(16);
            ps_Pr.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), USPDNode.PropertyUSPD.ReadPeriod));
            ps_cod.Add(USPDNode.PropertyUSPD.ReadPeriod.ToString());
            ps_vl.Add(pUSPD.ReadPeriod);
            pis_Typ.Add(30);
            ps_Pr.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), USPDNode.PropertyUSPD.ReadTimes));
            ps_cod.Add(USPDNode.PropertyUSPD.ReadTimes.ToString());
            ps_vl.Add(pUSPD.ReadTimes);
            pis_Typ.Add(31);
            ps_Pr.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), USPDNode.PropertyUSPD.ReconnectTimeout));
            ps_cod.Add(USPDNode.PropertyUSPD.ReconnectTimeout.ToString());
            ps_vl.Add(pUSPD.ReconnectTimeout.ToString());
            pis_Typ.Add(17);
            ps_Pr.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), USPDNode.PropertyUSPD.RepeatErrorRead));
            ps_cod.Add(USPDNode.PropertyUSPD.RepeatErrorRead.ToString());
            ps_vl.Add(pUSPD.RepeatErrorRead.ToString());
            pis_Typ.Add(32);
            ps_Pr.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), USPDNode.PropertyUSPD.SlaveOn));
            ps_cod.Add(USPDNode.PropertyUSPD.SlaveOn.ToString());
            ps_vl.Add(pUSPD.SlaveOn.ToString());
            pis_Typ.Add(4);
            ps_Pr.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), USPDNode.PropertyUSPD.TelNumber));
            ps_cod.Add(USPDNode.PropertyUSPD.TelNumber.ToString());
            ps_vl.Add(pUSPD.TelNumber);
            pis_Typ.Add(14);
            ps_Pr.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), USPDNode.PropertyUSPD.PinCode));
            ps_cod.Add(USPDNode.PropertyUSPD.PinCode.ToString());
            ps_vl.Add(pUSPD.PinCode);
            pis_Typ.Add(33);
            ps_Pr.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), USPDNode.PropertyUSPD.TimeOutSend));
            ps_cod.Add(USPDNode.PropertyUSPD.TimeOutSend.ToString());
            ps_vl.Add(pUSPD.TimeOutSend.ToString());
            pis_Typ.Add(7);
            ps_Pr.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), USPDNode.PropertyUSPD.SysLogOn));
            ps_cod.Add(USPDNode.PropertyUSPD.SysLogOn.ToString());
            ps_vl.Add(pUSPD.SysLogOn.ToString());
            pis_Typ.Add(34);
            ps_Pr.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), USPDNode.PropertyUSPD.SysLogServer_IPAddress));
            ps_cod.Add(USPDNode.PropertyUSPD.SysLogServer_IPAddress.ToString());
            ps_vl.Add(pUSPD.SysLogServer_IPAddress.ToString());
            pis_Typ.Add(35);
            // ArrayList.ToArray(typeof(string)) throws InvalidCastException if any element is not
            // a string. A null string value is copied as null.
            string[] pArrPr = (string[])ps_Pr.ToArray(typeof(string));
            string[] pArrCode = (string[])ps_cod.ToArray(typeof(string));
            string[] pArrprVal = (string[])ps_vl.ToArray(typeof(string));
            int[] pIsTyp = (int[])pis_Typ.ToArray(typeof(int));
            // A null result is treated as failure and raises the same exception as a failed USPD
            // insert. pUSPD.id keeps the id already assigned.
            int[] props_Id = InsertUspdProperty(pArrPr, pArrCode, pArrprVal, pIsTyp, pUSPD.id);
            if (props_Id == null)
            {
                throw new Exceptions.USPDInsertException();
            }
        }

        /// <summary>
        /// Same insert-then-properties flow as SaveUspdNode, but for USPDNode2 and with a shorter
        /// property set. The device's API_IPAddress is stored under the IPAddress property, and the
        /// node Name is also saved as a property with type id 0.
        /// </summary>
        private void SaveUspdNode2(USPDNode2 pUSPD)
        {
            int pId_Ind = InsertUspd(pUSPD.ParentPlaceNode.id, pUSPD.Name);
            if (pId_Ind < 0)
            {
                throw new BDConfigTepl.Exceptions.USPDInsertException();
            }
            pUSPD.id = pId_Ind;
            ArrayList ps_Pr = new ArrayList();
            ArrayList ps_cod = new ArrayList();
            ArrayList ps_vl = new ArrayList();
            ArrayList pis_Typ = new ArrayList();


            ps_Pr.Add(Enum.GetName(typeof(USPDNode2.PropertyUSPD), USPDNode2.PropertyUSPD.IPAddress));
            ps_cod.Add(USPDNode2.PropertyUSPD.IPAddress.ToString());
            ps_vl.Add(pUSPD.API_IPAddress);//ipAdress
            pis_Typ.Add(1);

            ps_Pr.Add(Enum.GetName(typeof(USPDNode2.PropertyUSPD), USPDNode2.PropertyUSPD.Login));
            ps_cod.Add(USPDNode2.PropertyUSPD.Login.ToString());
            ps_vl.Add(pUSPD.Login);
            pis_Typ.Add(3);

            ps_Pr.Add(Enum.GetName(typeof(USPDNode2.PropertyUSPD), USPDNode2.PropertyUSPD.Name));
            ps_cod.Add(USPDNode2.PropertyUSPD.Name.ToString());

            ps_vl.Add(pUSPD.Name);
            pis_Typ.Add(0);

            ps_Pr.Add(Enum.GetName(typeof(USPDNode2.PropertyUSPD), USPDNode2.PropertyUSPD.Pasword));
            ps_cod.Add(USPDNode2.PropertyUSPD.Pasword.ToString());

            // Paswprd is converted with ToString so the value column holds only strings when
            // copied into the string[].
            ps_vl.Add(pUSPD.Paswprd.ToString());
            pis_Typ.Add(4);

            ps_Pr.Add(Enum.GetName(typeof(USPDNode2.PropertyUSPD), USPDNode2.PropertyUSPD.Port));
            ps_cod.Add(USPDNode2.PropertyUSPD.Port.ToString());

            ps_vl.Add(pUSPD.Port.ToString());//port
            pis_Typ.Add(2);


            // The Model entry takes its name and code from USPDNode.PropertyUSPD, not
            // USPDNode2.PropertyUSPD. Its value is always the literal "0".
            ps_Pr.Add(Enum.GetName(typeof(USPDNode.PropertyUSPD), USPDNode.PropertyUSPD.Model));
            ps_cod.Add(USPDNode.PropertyUSPD.Model.ToString());
            ps_vl.Add("0");
            pis_Typ.Add(36);



            string[] pArrPr = (string[])ps_Pr.ToArray(typeof(string));
            string[] pArrCode = (string[])ps_cod.ToArray(typeof(string));
            string[] pArrprVal = (string[])ps_vl.ToArray(typeof(string));
            int[] pIsTyp = (int[])pis_Typ.ToArray(typeof(int));
            int[] props_Id = InsertUspdProperty(pArrPr, pArrCode, pArrprVal, pIsTyp, pUSPD.id);
            if (props_Id == null)
            {
                throw new Exceptions.USPDInsertException();
            }

        }

        /// <summary>
        /// Inserts each user in array order, writes the returned id onto the node, then inserts two
        /// properties: the start and end visibility dates. The first failed user or property insert
        /// returns DATA_ERROR at once. Users saved before that point keep their ids and rows. An
        /// empty array returns OK without any call.
        /// </summary>
        private StorageResponce SaveUsers(UserNode[] pUser)
        {
            StorageResponce r = StorageResponce.OK;
            for (int i = 0; i < pUser.Length; i++)
            {
                int us_id = InsertUser(pUser[i].Login, pUser[i].Password, pUser[i].Name, pUser[i].Famali, pUser[i].Comment, pUser[i].ProfID, pUser[i].Privileges);

                if (us_id >= 0)
                {
                    pUser[i].id = us_id;
                    ArrayList ps_Pr = new ArrayList();
                    ArrayList pis_Typ = new ArrayList();
                    // A new DateTimeFormatInfo is culture-independent, so ShortDatePattern is
                    // MM/dd/yyyy. The dates are written as month/day/year with "/" separators
                    // whatever the machine's culture. TimeSeparator does not affect this date-only
                    // pattern.
                    DateTimeFormatInfo dfi = new DateTimeFormatInfo();
                    dfi.DateSeparator = "/";
                    dfi.TimeSeparator = ":";
                    ps_Pr.Add(pUser[i].StartVisibleDate.ToString(dfi.ShortDatePattern, dfi));
                    // The integer pushed after each date tells InsertUserProperty which property
                    // the value at the same index is.
                    pis_Typ.Add(0); //START_DATE
                    ps_Pr.Add(pUser[i].EndVisibleDate.ToString(dfi.ShortDatePattern, dfi));
                    pis_Typ.Add(1); //END_DATE
                    string[] pArrPr = (string[])ps_Pr.ToArray(typeof(string));
                    int[] pIsTyp = (int[])pis_Typ.ToArray(typeof(int));
                    int[] props_Id = InsertUserProperty(pIsTyp, pArrPr, pUser[i].id);
                    if (props_Id == null)
                    {
                        return StorageResponce.DATA_ERROR;
                    }

                }
                else
                {
                    return StorageResponce.DATA_ERROR;
                }
            }
            return r;
        }

        /// <summary>
        /// Inserts groups in order and writes each returned id back onto its node. Processing stops
        /// at the first negative id with DATA_ERROR, leaving earlier groups inserted.
        /// </summary>
        private StorageResponce SaveUserGroups(UserGroupNode[] pGrUser)
        {
            StorageResponce r = StorageResponce.OK;
            for (int i = 0; i < pGrUser.Length; i++)
            {
                int us_id = InsertUserGroup(pGrUser[i].Name, pGrUser[i].Comment);
                if (us_id >= 0)
                {
                    pGrUser[i].id = us_id;
                }
                else
                {
                    return StorageResponce.DATA_ERROR;
                }
            }

            return r;
        }
        /// <summary>
        /// Sends the ids of all ResourceParameter keys in DependResParam as the group's full
        /// parameter set in one call. Keys of other types are skipped. A null dictionary returns OK
        /// without calling storage. An empty dictionary still calls UpdateUserGroupParamRes with an
        /// empty array.
        /// </summary>
        private StorageResponce SaveUserGroupResourceParams(UserGroupNode pGroup)
        {
            StorageResponce resp = StorageResponce.OK;
            if (pGroup.DependResParam != null)
            {
                ArrayList p_Ids = new ArrayList();
                foreach (object obj in pGroup.DependResParam.Keys)
                {
                    ResourceParameter rp = obj as ResourceParameter;
                    if (rp != null)
                    {
                        p_Ids.Add(rp.id);
                    }
                }
                int[] ids = (int[])p_Ids.ToArray(typeof(int));
                if (!UpdateUserGroupParamRes(pGroup.id, ids))
                {
                    resp = StorageResponce.DATA_ERROR;
                }
            }

            return resp;
        }
        /// <summary>
        /// Same pattern as the resource-parameter saver, collecting ids of Node keys in
        /// DependPlaces. Non-Node keys are ignored, and a null dictionary makes no call.
        /// </summary>
        private StorageResponce SaveUserGroupPlaces(UserGroupNode pGroup)
        {
            StorageResponce resp = StorageResponce.OK;
            if (pGroup.DependPlaces != null)
            {
                ArrayList p_Ids = new ArrayList();
                foreach (object obj in pGroup.DependPlaces.Keys)
                {
                    Node r = obj as Node;
                    if (r != null)
                    {
                        p_Ids.Add(r.id);
                    }
                }
                int[] ids = (int[])p_Ids.ToArray(typeof(int));
                if (!UpdateUserGroupPlaces(pGroup.id, ids))
                {
                    resp = StorageResponce.DATA_ERROR;
                }
            }

            return resp;
        }
        private StorageResponce SaveUserGroupPaternReps(UserGroupNode pGroup)
        {
            StorageResponce resp = StorageResponce.OK;
            if (pGroup.PaternRep != null)
            {
                ArrayList p_Ids = new ArrayList();
                foreach (object obj in pGroup.PaternRep.Keys)
                {
                    // Keys are unboxed straight to int, so any key that is not a boxed int throws
                    // InvalidCastException here.
                    p_Ids.Add((int)obj);
                }
                int[] ids = (int[])p_Ids.ToArray(typeof(int));
                if (!UpdateUserGroupPaternRep(pGroup.id, ids))
                {
                    resp = StorageResponce.DATA_ERROR;
                }
            }
            return resp;
        }
        /// <summary>
        /// Collects the ids of the user's groups and passes them in one UpdateGroupsForUser call.
        /// The foreach casts every key to UserGroupNode, so a key of another type throws, while
        /// null keys are skipped. The update result is not checked, so this method returns OK
        /// unless an exception is thrown.
        /// </summary>
        private StorageResponce SaveUserGroupsForUser(UserNode pUser)
        {
            StorageResponce resp = StorageResponce.OK;
            if (pUser.Groups != null)
            {
                ArrayList a_Gr = new ArrayList();
                foreach (UserGroupNode gr in pUser.Groups.Keys)
                {
                    if (gr != null)
                    {
                        a_Gr.Add(gr.id);
                    }
                }
                int[] grId = (int[])a_Gr.ToArray(typeof(int));
                UpdateGroupsForUser(pUser.id, grId);
            }
            return resp;
        }

        public virtual Hashtable GetPaternRep(int plc_typ)
        {
            return null;
        }
      
        /// <summary>
        /// Saves all sensors with a single InsertSensor call, using four parallel lists indexed
        /// like pSensor. The OnKoff flag is sent as 1 for true and 0 for false. Unlike the property
        /// savers, an empty array still reaches InsertSensor.
        /// </summary>
        private StorageResponce SaveFirstSensors(FirstSensor[] pSensor)
        {
            List<int> pType = new List<int>();
            List<int> pOnKoff = new List<int>();
            List<string> pComm = new List<string>();
            List<int> pIdPl = new List<int>();

            foreach (FirstSensor fs in pSensor)
            {
                pType.Add(fs.Type.id);
                if (fs.OnKoff)
                {
                    pOnKoff.Add(1);
                }
                else
                {
                    pOnKoff.Add(0);
                }
                pComm.Add(fs.Comment);
                pIdPl.Add(fs.ParentParametr.id);
            }

            int[] ids = InsertSensor(pType.ToArray(), pOnKoff.ToArray(), pComm.ToArray(), pIdPl.ToArray());
            if (ids != null)
            {
                // Ids are matched to sensors by position: ids[i] goes to pSensor[i]. The result
                // must therefore hold at least pSensor.Length entries, or indexing throws.
                for (int i = 0; i < pSensor.Length; i++)
                {
                    FirstSensor _Sensor = pSensor[i];
                    _Sensor.id = ids[i];
                }
                return StorageResponce.OK;
            }
            else
            {
                return StorageResponce.DATA_ERROR;
            }
        }

        /// <summary>
        /// Flattens each property into owner id, string value and numeric type, then inserts them
        /// all in one call. With no properties the insert is skipped and OK is returned. A null
        /// result from InsertPropSensor becomes DATA_ERROR. With the default InsertPropSensor,
        /// which returns null, any non-empty input ends in DATA_ERROR.
        /// </summary>
        private StorageResponce SaveFirstSensorProperties(ProppertyFirstSensor[] pPropSen)
        {
            List<int> p_Pls = new List<int>();
            List<string> p_Val = new List<string>();
            List<int> p_Typs = new List<int>();
            foreach (ProppertyFirstSensor pr in pPropSen)
            {
                p_Pls.Add(pr.Owner.id);
                p_Val.Add(pr.Propert.StringValue);
                p_Typs.Add((int)pr.Propert.TypePropert);
            }
            if (p_Typs.Count > 0)
            {
                int[] ids = InsertPropSensor(p_Pls.ToArray(), p_Val.ToArray(), p_Typs.ToArray());
                if (ids != null)
                {
                    // The loop runs over ids.Length, and id i is written to pPropSen[i]. The two
                    // arrays are assumed to line up one-to-one.
                    for (int i = 0; i < ids.Length; i++)
                    {
                        ProppertyFirstSensor pr = pPropSen[i];
                        pr.id = ids[i];
                    }
                    return StorageResponce.OK;
                }
                else
                {
                    return StorageResponce.DATA_ERROR;
                }
            }
            else
            {
                return StorageResponce.OK;
            }
        }

        /// <summary>
        /// Device-property counterpart of SaveFirstSensorProperties, with the same flattening,
        /// empty-input shortcut and positional id write-back, using InsertPropDevice.
        /// </summary>
        private StorageResponce SaveSecondDeviceProperties(ProppertySecondDevice[] pPropSen)
        {
            List<int> p_Pls = new List<int>();
            List<string> p_Val = new List<string>();
            List<int> p_Typs = new List<int>();
            foreach (ProppertySecondDevice pr in pPropSen)
            {
                p_Pls.Add(pr.Owner.id);
                p_Val.Add(pr.Property.StringValue);
                p_Typs.Add((int)pr.Property.TypePropert);
            }
            if (p_Typs.Count > 0)
            {
                int[] ids = InsertPropDevice(p_Pls.ToArray(), p_Val.ToArray(), p_Typs.ToArray());
                if (ids != null)
                {
                    for (int i = 0; i < ids.Length; i++)
                    {
                        ProppertySecondDevice pr = pPropSen[i];
                        pr.id = ids[i];
                    }
                    return StorageResponce.OK;
                }
                else
                {
                    return StorageResponce.DATA_ERROR;
                }
            }
            else
            {
                return StorageResponce.OK;
            }
        }

        public virtual System.Data.DataTable GetSensor(int plc_id)
        {
            return null;
        }

        public virtual DSSensor_Property.PropSensDataTable GetSensorProperty(int[] psen_id)
        {
            return null;
        }

        /// <summary>
        /// Default returns null, which callers in this class read as a failed insert.
        /// </summary>
        public virtual int[] InsertPropSensor(int[] ps_id, string[] pValue, int[] pid_typ)
        {
            return null;
        }

        /// <summary>
        /// Default reports success without storing anything.
        /// </summary>
        public virtual bool UpdateSensorProp(int[] pprop_id, string[] pValue)
        {
            return true;
        }

        public virtual DSDeviceProp.DEVPROPDataTable GetDeviceProperty(int[] pDev_id)
        {
            return null;
        }

        public virtual int[] InsertPropDevice(int[] pdev_id, string[] pValue, int[] pid_typ)
        {
            return null;
        }

        /// <summary>
        /// Like UpdateSensorProp, the default returns true, so callers see success.
        /// </summary>
        public virtual bool UpdateDeviceProp(int[] pprop_id, string[] pValue)
        {
            return true;
        }

        public virtual System.Data.DataTable GetPaternImport()
        {
            return null;
        }

        public virtual System.Data.DataTable GetRealitDataInport(int pPat_imp_id)
        {
            return null;
        }

        /// <summary>
        /// Inserts a contingency code only when the entry has a pattern with a positive id. Entries
        /// without one are skipped with no error. The first insert that returns false ends the loop
        /// with DATA_ERROR, and codes inserted before it stay.
        /// </summary>
        private StorageResponce SaveDeviceContingencyCodes(TypeDeviceContingencyCode[] pDevContNew)
        {
            for (int i = 0; i < pDevContNew.Length; i++)
            {

                if (pDevContNew[i].PatternContingency != null && pDevContNew[i].PatternContingency.id > 0)
                {
                    if (!InsertDeviceContingencyCode(pDevContNew[i].DeviceTypeId, pDevContNew[i].DeviceContingencyCode, pDevContNew[i].PatternContingency.id))
                    {
                        return StorageResponce.DATA_ERROR;
                    }
                }


            }
            return StorageResponce.OK;
        }
    
        /// <summary>
        /// The || chain short-circuits. The two Refresh calls run only when MoveList and DeleteList
        /// are both empty, and RefreshUpdateList runs only if RefreshInsertList returned 0 or less.
        /// </summary>
        public bool HasChanges(BDNode BD)
        {
            return MoveList.Count > 0 || DeleteList.Count > 0 || RefreshInsertList(BD) > 0 || RefreshUpdateList(BD) > 0;
        }
    }
}
