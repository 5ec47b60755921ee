/*
 * Keeps the two database connections, the command objects, the pending change lists and the lookup
 * caches that the configuration code works through. Connect clears the pending lists, opens both
 * connections and runs one query on the insert connection as a probe. ReConnect probes, closes,
 * waits, reopens and then checks the starter's IP against local addresses. The Prepea_ methods
 * fill the caches by grouping rows on a key. The static helpers build one XML tree from every
 * top-level place and prune a deep copy of it by "key=value" filter pairs. Most query methods are
 * virtual and return null, true or false in this class.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Xml;
using System.Net;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Specialized;
using System.Threading;
using System.Collections.Generic;

using Storgs;
using Logging;
using System.Linq;
using System.Data.SqlTypes;
using System.Collections.Concurrent;
using Npgsql;
using static BDConfigTepl.NodeConfig;
using System.Runtime.InteropServices.ComTypes;

namespace BDConfigTepl
{
    [Serializable()]
    public partial class ConnectBDConfig
    {
        /// <summary>
        /// Main connection. Connected, ReConnect and Close all act on it, and Connect opens it
        /// before dbInsertConnection, so a failure here means the second connection is not opened.
        /// </summary>
        protected IDbConnection dbConnection;

        /// <summary>
        /// Second connection, opened and closed together with dbConnection. Connect checks it by
        /// running cmGetPropertiesBDforInsertConnect, and ReConnect reopens it separately with its
        /// own error log.
        /// </summary>
        protected IDbConnection dbInsertConnection;

        /// <summary>
        /// Stored only by the Connect(BDConnectInfo) overload, before the try block, so it is kept
        /// even when that connect attempt fails.
        /// </summary>
        protected BDConnectInfo connectInfo;
        /// <summary>
        /// Read by ReConnect, which passes it to get_starter_ip and to set_pid_starter_id and
        /// writes it into the mismatch log message.
        /// </summary>
        public int starter_id { get; set; }

        #region Команды ---------------------------------
        #region XXXX
        #region Task

        /// <summary>
        /// Command objects shared with the rest of the class. The base InitCommand creates none of
        /// them, so each one is null here until something assigns it.
        /// </summary>
        internal IDbCommand cmGetAssesmentPlaces;
        internal IDbCommand cmGetAssesmentPlace;
        internal IDbCommand cmGetDbPatterns;
        internal IDbCommand cmGetPlaceUserPatterns;
        internal IDbCommand cmUpdateAssesmentPlaces;
        internal IDbCommand cmUpdatePlaceUserPatterns;
        internal IDbCommand cmInsertPlace;
        internal IDbCommand cmDeleteAssessmentPlace;
        internal IDbCommand cmGetAssessmentParameters;
        internal IDbCommand cmInsertAssessmentParameters;
        internal IDbCommand cmDeleteAssessmentParameters;
        internal IDbCommand cmUpdateAssessmentParameters;
        internal IDbCommand cmGetMasterRelationAssessmentParameters;
        internal IDbCommand cmInsertRelationAssessmentParameters;
        internal IDbCommand cmUpdateRelationAssessmentParameters;
        internal IDbCommand cmDeleteMasterRelationAssessmentParameters;
        internal IDbCommand cmDeleteMasterRelationsAssessmentParameters;
        internal IDbCommand cmDeleteDependRelationAssessmentParameters;
        internal IDbCommand cmGetAdditionPlaceProperties;
        internal IDbCommand cmUpdateAdditionPlaceProperties;
        internal IDbCommand cmDeleteAdditionPlaceProperties;
        internal IDbCommand cmInsertAdditionPlaceProperties;
        #endregion
        #region Конфигурирование (опрос)

        internal IDbCommand cmUpdate_data_tab;
        internal IDbCommand cmInsert_data_tab;
        internal IDbCommand cmDelete_data_tab;

        internal IDbCommand cmGetTypesDevice;
        internal IDbCommand cmGetPropertyTypeDevice;
        internal IDbCommand cmGetAdditInfoTypeDev;
        internal IDbCommand cmGetInfoTypeParametr;
        internal IDbCommand cmUpdateTypeDevice;
        internal IDbCommand cmUpdateTypeParametrDevice;

        internal IDbCommand cmGetTypesSensor;
        internal IDbCommand cmUpdateTypeSensor;
        internal IDbCommand cmInsertTypeSensor;
        internal IDbCommand cmDeleteTypeSensor;

        internal IDbCommand cmInsertSensor;
        internal IDbCommand cmDeleteSensor;
        internal IDbCommand cmUpdateSensor;

        internal IDbCommand cmGetTypesResource;
        internal IDbCommand cmUpdateResourse;
        internal IDbCommand cmUpdateParmetrResourse;

        internal IDbCommand cmInsertTypePlace;
        internal IDbCommand cmGetTypesPlace;
        internal IDbCommand cmUpdateTypesPlace;
        internal IDbCommand cmDeleteTypePlace;
        internal IDbCommand cmInsertPropertyTypePlace;
        internal IDbCommand cmGetPropertyTypePlace;
        internal IDbCommand cmUpdatePropertyTypePlace;
        internal IDbCommand cmDeleteProperyTypePlace;

        internal IDbCommand cmGetProperTypeConnect;
        internal IDbCommand cmGetTypeConnect;
        internal IDbCommand cmGetConnect;
        internal IDbCommand cmInsertConnect;
        internal IDbCommand cmDeleteConnect;
        internal IDbCommand cmUpdateConnect;
        internal IDbCommand cmGetUSPDConnect;
        internal IDbCommand cmInsertUSPDConnect;
        internal IDbCommand cmUpdateUSPDConnect;
        internal IDbCommand cmGetConfigConnect;
        internal IDbCommand cmInsertConfigConnect;
        internal IDbCommand cmDeleteConfigConnect;
        internal IDbCommand cmDeletePropConfConnect;
        internal IDbCommand cmUpdateConfigConnect;
        internal IDbCommand cmInsertProperConnect;
        internal IDbCommand cmUpdateProperConnect;
        internal IDbCommand cmMoveConfigConnect;

        internal IDbCommand cmGetDevice;
        internal IDbCommand cmInsertDevice;
        internal IDbCommand cmDeleteDevice;
        internal IDbCommand cmUpdateDevice;
        internal IDbCommand cmGetSensorPlc;
        internal IDbCommand cmInsertDeviceTimeDiff;
        internal IDbCommand cmDeleteDeviceTimeDiff;
        internal IDbCommand cmInsertDeviceContingencyArhiv;

        internal IDbCommand cmGetJournal;
        internal IDbCommand cmInsertJournal;
        internal IDbCommand cmGetLastDataJrn;
        internal IDbCommand cmGetPointRead;
        internal IDbCommand cmGetPointRead2;
        internal IDbCommand cmDeletePointRead;
        internal IDbCommand cmDeletePointReadByParamRes;
        internal IDbCommand cmInsertPointRead;
        internal IDbCommand cmUpdatePointRead;
        internal IDbCommand cmGetPointReadAll;

        internal IDbCommand cmGetTask;
        internal IDbCommand cmGetTaskViaPlaceId;
        internal IDbCommand cmInsertTasks;
        internal IDbCommand cmUpdateTasks;

        internal IDbCommand cmGetAutoReportTaskViaPlaceId;
        internal IDbCommand cmInsertAutoReportTasks;
        internal IDbCommand cmDeleteAutoReportTask;

        internal IDbCommand cmInsertArh;
        internal IDbCommand cmInsertArhs;
        internal IDbCommand cmInsertArhContingency;
        internal IDbCommand cmInsertContingencyComment;
        internal IDbCommand cmGetContingencyComments;
        internal IDbCommand cmInsertArhivErrorRead;
        internal IDbCommand cmDeleteOldArhivErrorRead;

        internal IDbCommand cmGetArhivMany;
        internal IDbCommand cmGetArhiv;
        internal IDbCommand cmUpdateArchives;
        internal IDbCommand cmDeleteArhivs;
        internal IDbCommand cmCorrectArhivs;

        internal IDbCommand cmGetUSPD;
        internal IDbCommand cmInsertUSPD;
        internal IDbCommand cmUpdateUSPD;
        internal IDbCommand cmDeleteUSPD;
        internal IDbCommand cmInsertUSPDProperty;
        internal IDbCommand cmUpdateUSPDProperty;

        internal IDbCommand cmGetPatternContingencies;
        internal IDbCommand cmInsertPatternContingencies;
        internal IDbCommand cmUpdatePatternContingencies;
        internal IDbCommand cmDeletePatternContingencies;

        internal IDbCommand cmGetDevicePatternContingencies;
        internal IDbCommand cmInsertDevicePatternContingencies;
        internal IDbCommand cmUpdateDevicePatternContingencies;
        internal IDbCommand cmDeleteDevicePatternContingencies;

        internal IDbCommand cmGetContingencies;
        internal IDbCommand cmInsertContingencies;
        internal IDbCommand cmUpdateContingencies;
        internal IDbCommand cmDeleteContingencies;

        /// <summary>
        /// cmGetPropertiesBD is the first of the two probes that ReConnect runs.
        /// cmGetPropertiesBDforInsertConnect must be an NpgsqlCommand, because Connect casts it to
        /// one.
        /// </summary>
        internal IDbCommand cmGetPropertiesBD;
        internal IDbCommand cmGetPropertiesBDforInsertConnect;
        internal IDbCommand cmRefreshPropertyBD;

        internal IDbCommand cmGetSensorProperty;
        internal IDbCommand cmInsertPropSensor;
        internal IDbCommand cmUpdateSensorProp;

        internal IDbCommand cmGetDeviceProperty;
        internal IDbCommand cmInsertPropDevice;
        internal IDbCommand cmUpdateDeviceProp;

        internal IDbCommand cmGetTaskArhivUSPD;
        internal IDbCommand cmGetTaskArhivUSPDViaPlaceId;
        internal IDbCommand cmDeleteTaskArhivUSPD;
        internal IDbCommand cmInsertTaskArhivUSPD;
        internal IDbCommand cmUpdateTaskArhivUSPD;

        internal IDbCommand cmGetUsers;
        internal IDbCommand cmInsertUser;
        internal IDbCommand cmUpdateUser;
        internal IDbCommand cmDeleteUser;
        internal IDbCommand cmUpdateGroupsForUser;
        internal IDbCommand cmGetGroupsForUser;

        internal IDbCommand cmInsertUserProperty;
        internal IDbCommand cmUpdateUserProperty;
        internal IDbCommand cmGetUserProperties;

        internal IDbCommand cmGetUserGroups;
        internal IDbCommand cmInsertUserGroup;
        internal IDbCommand cmUpdateUserGroup;
        internal IDbCommand cmDeleteUserGroup;

        internal IDbCommand cmGetParamResForUserGroup;
        internal IDbCommand cmUpdateUserGroupParamRes;

        internal IDbCommand cmGetPlacesForUserGroup;
        internal IDbCommand cmUpdateUserGroupPlaces;

        internal IDbCommand cmGetPaternRepForUserGroup;
        internal IDbCommand cmUpdateUserGroupPaternRep;

        internal IDbCommand cmGetPaterns;
        internal IDbCommand cmGetPaternImport;
        internal IDbCommand cmGetRealitDataInport;

        internal IDbCommand cmGetDeviceContingencyCodes;
        internal IDbCommand cmInsertDeviceContingencyCode;
        internal IDbCommand cmUpdateDeviceContingencyCode;
        internal IDbCommand cmDeleteDeviceContingencyCode;

        internal IDbCommand cmGetAnalyticRanges;
        internal IDbCommand cmInsertAnalyticRanges;
        internal IDbCommand cmUpdateAnalyticRanges;
        internal IDbCommand cmDeleteAnalyticRanges;

        internal IDbCommand cmGetRangesForParam;
        internal IDbCommand cmInsertRangesForParam;
        internal IDbCommand cmDeleteRangesForParam;

        internal IDbCommand cmGetLastExportedDate80020;
        internal IDbCommand cmGetNumberForDate80020;
        internal IDbCommand cmInsertOrUpdateNumberForDate80020;
        internal IDbCommand cmInsert_Iot_cache;
        internal IDbCommand cmGet_IoT_reciver_cache;
        internal IDbCommand cmClear_Iot_cache;
        internal IDbCommand cmInsert_Iot_cache_message;
        #endregion
        #endregion
        #endregion


        /// <summary>
        /// Called from the constructor. Because the call is virtual, an override runs before any
        /// derived constructor body has run, and so before that derived class's field initializers
        /// have taken effect.
        /// </summary>
        public virtual bool InitCommand()
        {
            return true;
        }
        #region ТАБЛИЦЫ
        /// <summary>
        /// Pending change lists. They are only exposed through the properties below, and both
        /// Connect overloads and Close empty all four, so anything queued is lost on every connect
        /// and every ReConnect.
        /// </summary>
        ArrayList deleteList = new ArrayList();
        ArrayList updateList = new ArrayList();
        ArrayList insertList = new ArrayList();
        List<NodeConfig> movelist = new List<NodeConfig>();


        public ArrayList DeleteList
        {
            get { return deleteList; }
        }
        public ArrayList UpdateList
        {
            get { return updateList; }
        }
        public ArrayList InsertList
        {
            get { return insertList; }
        }
        public List<NodeConfig> MoveList
        {
            get { return movelist; }
        }
        #endregion
        /// <summary>
        /// The constructor assigns no connection or command itself. Connect, Close and Connected
        /// all dereference dbConnection, so something must set it, through InitCommand or
        /// BDConnection, before they are called.
        /// </summary>
        public ConnectBDConfig()
        {
            this.InitCommand();
        }

        /// <summary>
        /// True only when dbConnection is Open. A Connecting, Executing or Broken state counts as
        /// not connected, and a null connection throws NullReferenceException.
        /// </summary>
        public bool Connected
        {
            get { return dbConnection.State == ConnectionState.Open; }
        }

        /// <summary>
        /// The setter replaces the main connection without closing the old one. dbInsertConnection
        /// cannot be set this way.
        /// </summary>
        public IDbConnection BDConnection { get { return dbConnection; } set { dbConnection = value; } }
        #region Кэшируемые справочники
        /// <summary>
        /// Lookup caches filled by the Prepea_ methods. Each rebuild clears its dictionary first,
        /// and when IsCachTable is false the old contents are left as they are.
        /// </summary>
        public Dictionary<int, Assessment.ResourceParameter> CacheResourseParametrAll = new Dictionary<int, Assessment.ResourceParameter>();
        public Dictionary<int, DeviceNode> CacheDeviceAll = new Dictionary<int, DeviceNode>();
        /// <summary>
        /// По id точки опроса идля каждой точки опроса таблица по параметрам ресурсам.
        /// </summary>
        public Dictionary<int, Storgs.DSResPlc.ResPlcDataTable> CacheTabeParamResPlc = new Dictionary<int, Storgs.DSResPlc.ResPlcDataTable>();
        /// <summary>
        /// По id устройства идля каждого устройства таблица по датчикам.
        /// </summary>
        public Dictionary<int, List<DataRow>> CachSensorTab = new Dictionary<int, List<DataRow>>();
        /// <summary>
        /// По id точки опроса и списки заданий на опрос устройств.
        /// </summary>
        public Dictionary<int, List<DataRow>> CachTaskTab = new Dictionary<int, List<DataRow>>();
        /// <summary>
        /// По id точки опроса и списки заданий на опрос архивов УСПД.
        /// </summary>
        public Dictionary<long, List<Storgs.DSTask.TasksRow>> CachTaskUSPDTab = new Dictionary<long, List<Storgs.DSTask.TasksRow>>();

        #endregion


        #region СОЕДИНЕНИЯ ФУНКЦИИ
        /// <summary>
        /// Both fields are public and are not read anywhere in this class.
        /// </summary>
        public string baseToChange = StringDecryptor.GetString(-1711317514);
        public string field_pid_name = string.Empty;
        private static SortInsertCompare sortComparer = new SortInsertCompare();

        /// <summary>
        /// Hook that ReConnect calls after the IP check passes. It does nothing and reports success
        /// here.
        /// </summary>
        public virtual bool set_pid_starter_id(int _starter_id)
        {
            return true;
        }

        /// <summary>
        /// Returns an empty string here. An empty result makes ReConnect skip the address
        /// comparison and go straight to set_pid_starter_id.
        /// </summary>
        public virtual string get_starter_ip(int _starter_id)
        {
            return string.Empty;
        }

        /// <summary>
        /// No-op hook that ReConnect calls before it looks up the starter IP.
        /// </summary>
        public virtual void clear_starter_id()
        {
        }

        /// <summary>
        /// Returns a fixed count of 1 in this class.
        /// </summary>
        public virtual int count_sesion_starter()
        {
            return 1;
        }

        /// <summary>
        /// Any exception from opening either connection or from the probe query is swallowed and
        /// turned into StorageResponce.Error. A wrong command type at the cast lands there too. The
        /// connectionString argument is not used, so both connections must already carry their own
        /// settings.
        /// </summary>
        public virtual StorageResponce Connect(string connectionString)
        {
            try
            {
                deleteList.Clear();
                insertList.Clear();
                updateList.Clear();
                movelist.Clear();

                dbConnection.Open();

                dbInsertConnection.Open();

                // Fills a throwaway DataTable only to prove that the insert connection can run a
                // query. The rows are discarded.
                NpgsqlDataAdapter da = new NpgsqlDataAdapter((NpgsqlCommand)cmGetPropertiesBDforInsertConnect);
                DataTable dt = new DataTable();

                da.Fill(dt);
                return StorageResponce.Ok;
            }
            catch (System.Exception)
            {
                return StorageResponce.Error;
            }
        }

        /// <summary>
        /// Same sequence as the string overload, except it stores the connection info first. If
        /// dbConnection opens and dbInsertConnection then fails, Error is returned while
        /// dbConnection is left open.
        /// </summary>
        public virtual StorageResponce Connect(BDConnectInfo _ConnectInfo)
        {
            this.connectInfo = _ConnectInfo;

            try
            {
                deleteList.Clear();
                insertList.Clear();
                updateList.Clear();
                movelist.Clear();

                dbConnection.Open();

                dbInsertConnection.Open();

                NpgsqlDataAdapter da = new NpgsqlDataAdapter((NpgsqlCommand)cmGetPropertiesBDforInsertConnect);
                DataTable dt = new DataTable();

                da.Fill(dt);
                return StorageResponce.Ok;
            }
            catch (System.Exception)
            {
                return StorageResponce.Error;
            }
        }

        /// <summary>
        /// разрываем соединение
        /// </summary>
        public virtual void Close()
        {
            // Both connections are closed before the lists are cleared. If the first Close throws,
            // the second connection and the lists are left untouched.
            dbConnection.Close();
            dbInsertConnection.Close();
            deleteList.Clear();
            insertList.Clear();
            updateList.Clear();
            movelist.Clear();
        }

        /// <summary>
        /// Runs in fixed stages. It probes both connections, closes everything whatever the probe
        /// result, sleeps five seconds and reopens each connection under its own catch. If the main
        /// connection is open, it then checks that the starter IP is empty, equal to a fixed value
        /// or one of this host's addresses. A non-local IP closes everything again and returns
        /// false. Otherwise the method returns whether the main connection is open, even when the
        /// insert connection failed to reopen.
        /// </summary>
        public bool ReConnect()
        {
            //если ли полная сетевая связь с сервером
            try
            {
                // Reading a single row is enough to show the server answers. The reader is closed
                // at once so the connection can run the next command.
                IDataReader r = cmGetPropertiesBD.ExecuteReader();
                r.Read();
                r.Close();

                IDataReader r2 = cmGetPropertiesBDforInsertConnect.ExecuteReader();
                r2.Read();
                r2.Close();
            }
            catch (Exception e)
            {
                // After logging, the insert-connection probe is tried once more. Its reader is
                // never closed, and any error from this retry is only logged.
                Logger.AddMessage(StringDecryptor.GetString(-1711317530) + e.Message);
                try
                {
                    this.cmGetPropertiesBDforInsertConnect.ExecuteReader();
                }
                catch (Exception ee)
                {
                    Logger.AddMessage(StringDecryptor.GetString(-1711317631) + ee.Message);
                }
            }

            try
            {
                // Close also empties the pending change lists, so every ReConnect drops queued
                // edits even when the probe succeeded.
                Close();
            }
            catch (Exception e)
            {
                Logger.AddMessage(StringDecryptor.GetString(-1711317684) + e.Message);
            }


            // Blocks the calling thread for a fixed five seconds before reopening.
            Thread.Sleep(5000);

            //если ли связь с БД
            try
            {
                // The main connection is opened only if it is not already Open, but
                // dbInsertConnection.Open is called without that check.
                if (dbConnection.State != ConnectionState.Open)
                    dbConnection.Open();
            }
            catch (Exception e)
            {
                Logger.AddMessage(StringDecryptor.GetString(-1711317657) + e.Message);
            }

            try
            {
                dbInsertConnection.Open();
            }
            catch (Exception e)
            {
                Logger.AddMessage(StringDecryptor.GetString(-1711317702) + e);
            }

            // The starter check runs only when the main connection came back. Otherwise the method
            // falls through to the logs and returns false.
            if (dbConnection.State == ConnectionState.Open)
            {
                //если конфигурирование === в текущий ip адрес
                //получить ip адрес местополжения конфигурирования
                this.clear_starter_id();
                string search_ip = get_starter_ip(this.starter_id);
                string host = Dns.GetHostName();
                bool ip_trap = false;

                // Compares the string form of each address the host name resolves to. An IPv6
                // entry matches only if search_ip uses the same text form.
                foreach (IPAddress ip in Dns.GetHostByName(host).AddressList)
                {
                    if (search_ip == ip.ToString())
                    {
                        ip_trap = true;
                        break;
                    }
                }
                if (search_ip != string.Empty && search_ip.Trim() != StringDecryptor.GetString(-1711318313) && !ip_trap)
                {
                    Logger.AddMessage(StringDecryptor.GetString(-1711318323) + this.starter_id.ToString() + StringDecryptor.GetString(-1711318296) + search_ip);

                    Close();
                    return false;

                }
                else
                {
                    set_pid_starter_id(this.starter_id);
                }
            }
            //если связь с БД есть**************************************
            Logger.AddMessage(StringDecryptor.GetString(-1711318399) + dbConnection.State);
            Logger.AddMessage(StringDecryptor.GetString(-1711318353) + dbConnection.State);
            // Both log lines report the same state value. The result ignores dbInsertConnection.
            return dbConnection.State == ConnectionState.Open;
        }


        /// <summary>
        /// These locks are static, so callers on every instance share them. fullStructLock and
        /// contingencyLock serialize the two XML builders below across all connections.
        /// </summary>
        private static object cacheLock = new object();
        private static object fullStructLock = new object();
        private static object contingencyLock = new object();
        


        //кэширование
        #region Кэширование
        private bool isCachTable = true;

        /// <summary>
        /// When set to false, every Prepea_ method returns Ok without touching its cache.
        /// </summary>
        public bool IsCachTable
        {
            get { return isCachTable; }
            set { isCachTable = value; }
        }

        /// <summary>
        /// Groups the parameter rows returned for id -1 into one ResPlcDataTable per plc_id by
        /// watching for the key to change. Rows must therefore come ordered by plc_id: with ids
        /// 3,3,5 the cache gets 3 with two rows and 5 with one. An id that shows up again after
        /// another id reaches Dictionary.Add a second time and throws ArgumentException.
        /// GetAssessmentParameters returns null in this class, so this method returns Error here.
        /// </summary>
        public StorageResponce Prepea_CachParaResPlc()
        {
            if (IsCachTable)
            {
                CacheTabeParamResPlc.Clear();
                Storgs.DSResPlc.ResPlcDataTable tab = GetAssessmentParameters(-1);
                if (tab == null) return StorageResponce.Error; ;
                int temp_plc_id = -1;
                Storgs.DSResPlc.ResPlcDataTable placeRows = null;
                foreach (Storgs.DSResPlc.ResPlcRow r in tab.Rows)
                {
                    // -1 doubles as "no group yet", so a first row with plc_id -1 would leave
                    // placeRows null and fail on AddResPlcRow.
                    if (temp_plc_id != r.plc_id)
                    {
                        temp_plc_id = r.plc_id;
                        placeRows = new Storgs.DSResPlc.ResPlcDataTable();
                        CacheTabeParamResPlc.Add(temp_plc_id, placeRows);

                    }
                    // Copies the row's fields into a new row of the per-place table rather than
                    // moving the row, which would need it detached from tab first.
                    placeRows.AddResPlcRow(r.res_id, r.prp_id, r.NameParametr, r.CommentResParPlc, r.NameResourse, r.NameGroup, r.typ_parm_id, r.plc_id);
                }
                return StorageResponce.Ok;
            }
            else
            {
                return StorageResponce.Ok;
            }
        }
        /// <summary>
        /// Same change-of-key grouping, keyed by the device id column of the sensor table returned
        /// for -1, holding the original DataRows. Rows must be ordered by that id, or a repeated id
        /// throws on Add. temp_plc_id holds a device id here despite its name.
        /// </summary>
        public StorageResponce Prepea_CachSensorTab()
        {
            if (IsCachTable)
            {
                CachSensorTab.Clear();
                DataTable tab = GetSensor(-1);
                if (tab != null)
                {
                    int temp_plc_id = -1;
                    List<System.Data.DataRow> sensorRows = null;
                    foreach (DataRow r in tab.Rows)
                    {
                        int dev_id = (int)r[StringDecryptor.GetString(-1711339287)];
                        if (dev_id != temp_plc_id)
                        {
                            sensorRows = new List<System.Data.DataRow>();
                            CachSensorTab.Add(dev_id, sensorRows);
                            temp_plc_id = dev_id;
                        }
                        sensorRows.Add(r);
                    }
                    return StorageResponce.Ok;
                }
                else
                {
                    return StorageResponce.Error; ;
                }
            }
            else
            {
                return StorageResponce.Ok;
            }
        }

        /// <summary>
        /// Same scheme keyed by place id. Unlike the other caches, a row that arrives while taskRows
        /// is still null, meaning a leading id of -1, is logged and skipped instead of throwing.
        /// </summary>
        public StorageResponce Prepea_CachTaskTab()
        {
            if (IsCachTable)
            {
                CachTaskTab.Clear();
                // The single-element array holding -1 is the request for tasks of every place.
                // Grouping again assumes the rows arrive ordered by the place id column.
                DataTable tab = GetPlaceTasks(new int[] { -1 });
                if (tab != null)
                {
                    int temp_plc_id = -1;
                    List<System.Data.DataRow> taskRows = null;
                    foreach (DataRow r in tab.Rows)
                    {
                        int pid = (int)r[StringDecryptor.GetString(-1711336200)];
                        if (pid != temp_plc_id)
                        {
                            taskRows = new List<System.Data.DataRow>();
                            CachTaskTab.Add(pid, taskRows);
                            temp_plc_id = pid;
                        }
                        if (taskRows == null)
                            Logger.Error(StringDecryptor.GetString(-1711318449));
                        else
                            taskRows.Add(r);
                    }
                    return StorageResponce.Ok;
                }
                else
                {
                    return StorageResponce.Error; ;
                }
            }
            else
            {
                return StorageResponce.Ok;
            }
        }

        /// <summary>
        /// Groups archive task rows by pr_id into a long-keyed dictionary. It uses the same
        /// ordering rule as the other caches, and a leading pr_id of -1 leaves tt null at the first
        /// Add.
        /// </summary>
        public StorageResponce Prepea_CachTaskUSPDTab()
        {
            if (IsCachTable)
            {
                CachTaskUSPDTab.Clear();
                Storgs.DSTask.TasksDataTable tab = GetPlaceArhivUSPDTasks(new int[] { -1 });
                if (tab != null)
                {
                    long temp_plc_id = -1;
                    List<Storgs.DSTask.TasksRow> tt = null;
                    foreach (Storgs.DSTask.TasksRow r in tab.Rows)
                    {
                        long pid = r.pr_id;
                        if (pid != temp_plc_id)
                        {
                            tt = new List<Storgs.DSTask.TasksRow>();
                            CachTaskUSPDTab.Add(pid, tt);
                            temp_plc_id = pid;
                        }
                        tt.Add(r);
                    }
                    return StorageResponce.Ok;
                }
                else
                {
                    return StorageResponce.Error; ;
                }
            }
            else
            {
                return StorageResponce.Ok;
            }
        }
        #endregion Кэширование
        #endregion СОЕДИНЕНИЯ ФУНКЦИИ

        /// <summary>
        /// These query methods return null in this class. Every caller in this class treats null as
        /// an error or as no data.
        /// </summary>
        public virtual Storgs.DSPlacePostGr.PlaceInfoDataTable GetAssessmentChildPlace(int parentId)
        {
            return null;
        }

        public virtual Storgs.DSPlacePostGr.PlaceInfoDataTable GetAssessmentPlace(int Id)
        {
            return null;
        }

        public virtual DataTable GetPlaceUserPatterns(int Id)
        {
            return null;
        }

        public virtual DataTable GetDbPatterns()
        {
            return null;
        }

        public virtual DataSet GetBDPropertiesDataSet()
        {
            return null;
        }

        /// <summary>
        /// Turns the first table of GetBDPropertiesDataSet into name/value pairs taken from columns
        /// 1 and 2. A null dataset or one with no tables gives an empty dictionary.
        /// </summary>
        public System.Collections.Specialized.StringDictionary GetBDProperties()
        {
            DataSet ds;

            System.Collections.Specialized.StringDictionary retProp = new System.Collections.Specialized.StringDictionary();

            ds = GetBDPropertiesDataSet();

            if (ds != null && ds.Tables.Count > 0)
            {
                DataTable dt = ds.Tables[0];

                foreach (DataRow dr in dt.Rows)
                {
                    // StringDictionary stores keys in lower case, so names that differ only in
                    // case collide and Add throws ArgumentException. A DBNull cell becomes an
                    // empty string through ToString.
                    retProp.Add(dr[1].ToString(), dr[2].ToString());
                }

            }

            return retProp;
        }

        /// <summary>
        /// Returns false in this class, which means no property was written.
        /// </summary>
        public virtual bool RefreshBDProperties(string[] names, string[] values)
        {
            return false;
        }
        /// <summary>
        /// Builds the contingency pattern XML from a freshly loaded dictionary tree. It returns
        /// null when the connection is missing or closed, and also when any step throws, without
        /// logging the error.
        /// </summary>
        public static XmlDocument GetPatternsContingency(ConnectBDConfig bdconnect)
        {
            XmlDocument doc;
            // The lock is static, so only one thread in the process builds this document at a
            // time, whichever connection it uses.
            lock (contingencyLock)
            {
                try
                {
                    if (bdconnect != null && bdconnect.Connected)
                    {
                        BDConfigTepl.Dictionary.DictionariesNode dictNode = new BDConfigTepl.Dictionary.DictionariesNode();
                        dictNode.GetNodeBase(bdconnect);
                        BDConfigTepl.Dictionary.PatternsContingency patterns = dictNode.PatternsContingency;
                        doc = patterns.GetXMLDocument();
                    }
                    else doc = null;
                }
                catch { return null; }
            }
            return doc;
        }
        /// <summary>
        /// Merges the XML of every top-level place into the first place's document. That document
        /// is returned directly, not copied. It returns null when bd is null or disconnected, or
        /// when there are no places. An exception during the merge is logged and the partly merged
        /// document is returned.
        /// </summary>
        public static XmlDocument GetFullStructXML(BDNode bd)
        {
            if (bd == null || !bd.Connected)
                return null;
            NodeConfig[] nodes = bd.Places.ChildNod;
            if (nodes.Length == 0)
                return null;
            XmlDocument docProj = null;
            lock (fullStructLock)
            {

                try
                {
                    NodeConfig node = nodes.First();
                    XmlDocument doc = node.GetXMLDocument();
                    docProj = doc;
                    // Each later place's first grandchild is imported and inserted directly after
                    // the root's first child. Later places therefore end up before earlier ones:
                    // for places A, B and C the order becomes A, C, B.
                    for (int i = 1; i < nodes.Length; i++)
                    {
                        node = nodes[i];
                        doc = node.GetXMLDocument();
                        XmlNode root = docProj.DocumentElement;
                        root.InsertAfter(docProj.ImportNode(doc.FirstChild.FirstChild, true), root.FirstChild);
                    }
                }
                catch (System.Exception ex)
                {
                    Logger.Error(ex, StringDecryptor.GetString(-1711318510));
                }

            }
            return docProj;
        }

        /// <summary>
        /// Splits on ';' and then on '=', keeps only pieces with exactly one '=' and a non-empty
        /// key, and lets a later duplicate overwrite an earlier one. For "t=1;x;a=2=3;t=4" the
        /// result is t mapped to "4".
        /// </summary>
        private static Hashtable ParseFilterPairs(string filtr)
        {
            Hashtable res = new Hashtable();
            string[] filtrStr = filtr.Split(new char[] { ';' });
            foreach (string elem in filtrStr)
            {
                string[] concretrStr = elem.Split(new char[] { '=' });
                if (concretrStr.Length == 2 && concretrStr[0] != string.Empty)
                    if (!res.ContainsKey(concretrStr[0]))
                        res.Add(concretrStr[0], concretrStr[1]);
                    else
                        res[concretrStr[0]] = concretrStr[1];
            }
            return res;
        }

        /// <summary>
        /// Works on a deep clone, so the caller's document is left unchanged. A null filter or
        /// document, a missing attribute or a non-numeric value makes FilterNode or
        /// ParseFilterPairs throw, and the method then returns null.
        /// </summary>
        public static XmlDocument FilterFullTree(string filtr, XmlDocument doc)
        {
            try
            {
                XmlDocument newdoc = (XmlDocument)doc.CloneNode(true);
                Hashtable filter_ht = ParseFilterPairs(filtr);
                // Each child of the clone's first node is filtered in turn. FilterNode may detach
                // the node it is given, which shrinks ChildNodes while this index loop runs.
                for (int i = 0; i < newdoc.FirstChild.ChildNodes.Count; i++)
                {
                    FilterNode(newdoc.FirstChild.ChildNodes.Item(i), filter_ht);
                }
                return newdoc;
            }
            catch (System.Exception )
            {
                return null;
            }
        }
        /// <summary>
        /// Unlike FilterFullTree, this changes the given document in place and filters only the
        /// first grandchild of its first node.
        /// </summary>
        private static XmlDocument FilterNodeTreeByPairs(System.Xml.XmlDocument doc, string filtr)
        {

            Hashtable filter_ht = ParseFilterPairs(filtr);
            FilterNode(doc.FirstChild.FirstChild, filter_ht);
            return doc;
        }

        /// <summary>
        /// Reads the node's numeric type attribute and sorts its children into two lists by element
        /// name. It recurses into the second kind first, then decides whether this node stays. The
        /// type attribute must parse as an int, or FormatException is thrown.
        /// </summary>
        private static void FilterNode(System.Xml.XmlNode node, Hashtable filter_ht)
        {
            string name = node.Attributes[StringDecryptor.GetString(-1711318037)].Value;

            XmlNodeList children = node.ChildNodes;
            ArrayList al_children1 = new ArrayList();
            ArrayList al_children2 = new ArrayList();


            int id = int.Parse(node.Attributes[StringDecryptor.GetString(-1711318042)].Value);
            TypeNodeConfig type = (TypeNodeConfig)id;
            int i;
            // The children are copied into ArrayLists because the recursion detaches nodes.
            // Looping over the live XmlNodeList while that happens would skip siblings.
            foreach (XmlNode n in children)
            {
                i = n.Name == StringDecryptor.GetString(-1711336077) ? 1 : -1;
                if (i > 0)
                    al_children1.Add(n);
                i = n.Name == StringDecryptor.GetString(-1711318121) ? 1 : -1;
                if (i > 0)
                    al_children2.Add(n);
            }
            foreach (XmlNode n in al_children2)
            {
                FilterNode(n, filter_ht);
            }
            switch (type)
            {
                // Connect, USPD and Point nodes are always dropped, together with their whole
                // subtree.
                case TypeNodeConfig.Connects:
                    node.RemoveAll();
                    node.ParentNode.RemoveChild(node);
                    break;
                case TypeNodeConfig.USPD:
                    node.RemoveAll();
                    node.ParentNode.RemoveChild(node);
                    break;
                case TypeNodeConfig.Points:
                    node.RemoveAll();
                    node.ParentNode.RemoveChild(node);
                    break;
                case TypeNodeConfig.Resourse:
                    // al_children1 was counted before the recursion, while ChildNodes is counted
                    // after it. The node is removed only when every second-kind child was pruned
                    // away. For example, with 2 first-kind and 3 second-kind children, all 3 must
                    // go so that 2 equals 2.
                    if (al_children1.Count == node.ChildNodes.Count)
                        node.ParentNode.RemoveChild(node);
                    break;
                case TypeNodeConfig.GroupParametrRes:
                    if (al_children1.Count == node.ChildNodes.Count)
                        node.ParentNode.RemoveChild(node);
                    break;
                case TypeNodeConfig.ParametrRes:
                    // Parameter nodes are filtered only when the filter holds this key. Otherwise
                    // they are kept.
                    if (filter_ht.Contains(StringDecryptor.GetString(-1711318143)))
                    {
                        bool isRest = false;
                        // isRest records whether the node's own type attribute is ResourceWithNS.
                        FilterType filtr_type = (FilterType)int.Parse(node.Attributes[StringDecryptor.GetString(-1711336738)].Value);
                        if (filtr_type == FilterType.ResourceWithNS)
                            isRest = true;
                        filtr_type = (FilterType)int.Parse((string)filter_ht[StringDecryptor.GetString(-1711318143)]);
                        // A ResourceAll filter keeps everything. A ResourceWithOutNS filter
                        // removes nodes marked ResourceWithNS. A ResourceWithNS filter removes
                        // every node not marked that way.
                        if ((int)filtr_type != (int)FilterType.ResourceAll)
                        {
                            if ((filtr_type == FilterType.ResourceWithOutNS) && isRest)
                            {
                                node.ParentNode.RemoveChild(node);
                            }
                            if (filtr_type == FilterType.ResourceWithNS && !isRest)
                            {
                                node.ParentNode.RemoveChild(node);
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// IsTableEmpty reads Count directly, so a null table throws. Callers check IsTableNull
        /// first.
        /// </summary>
        private static bool IsTableNull(Storgs.DSPlacePostGr.PlaceInfoDataTable dt)
        {
            return dt == null;
        }

        private static bool IsTableEmpty(Storgs.DSPlacePostGr.PlaceInfoDataTable dt)
        {
            return dt.Count == 0;
        }

        #region объекты опроса

        /// <summary>
        /// The arrays are parallel, one entry per place. This class does no work and reports
        /// success.
        /// </summary>
        public virtual bool UpdateAssessmentPlace(string[] ids, string[] names, string[] comments, string[] types, string[] codes, string[] parents)
        {
            return true;
        }

        public virtual bool UpdatePlaceUserPatterns(int place_id, string pat_ids)
        {
            return true;
        }


        /// <summary>
        /// Returns null in this class, where an override would return the new ids.
        /// </summary>
        public virtual int[] InsertAssessmentPlace(string[] names, string[] comments, string[] types, string[] codes, string[] parents)
        {
            return null;
        }

        /// <summary>
        /// Reports success in this class without deleting anything.
        /// </summary>
        public virtual bool DeleteAssessmentPlace(int[] ids)
        {
            return true;
        }

        #endregion



        /// <summary>
        /// Prepea_CachParaResPlc calls this with -1 and expects every place's parameters ordered by
        /// plc_id. The null returned here makes that cache step report Error.
        /// </summary>
        public virtual Storgs.DSResPlc.ResPlcDataTable GetAssessmentParameters(int assessmentId)
        {
            return null;
        }
    }
}
