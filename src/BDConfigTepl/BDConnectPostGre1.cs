using System;
using System.Linq;
using Npgsql;
using System.Data;
using NpgsqlTypes;
using Logging;
using System.Threading;
using Storgs;



namespace BDConfigTepl
{
    [Serializable]
    public partial class BDConnectPostGre1 : ConnectBDConfig
    {
        NpgsqlDataAdapter adTypesPlace;

        NpgsqlDataAdapter adTypesDevice;

        NpgsqlDataAdapter adTypesSensor;

        NpgsqlDataAdapter adAssesmentPlaces;

        NpgsqlDataAdapter adAssesmentPlace;

        NpgsqlDataAdapter adPlaceUserPatterns;

        NpgsqlDataAdapter adGetDbPatterns;

        NpgsqlDataAdapter adAssessmentResources;

        NpgsqlDataAdapter adAdditionPlaceProperties;

        NpgsqlDataAdapter adPropertysTypePlc;

        NpgsqlDataAdapter adPropertysTypeDevice;

        NpgsqlDataAdapter adProperTypeConnect;

        NpgsqlDataAdapter adTypeConnect;

        NpgsqlDataAdapter adConnect;

        NpgsqlDataAdapter adConfigConnect;

        NpgsqlDataAdapter adDevice;

        NpgsqlDataAdapter adPointRead;

        NpgsqlDataAdapter adPointRead2;

        NpgsqlDataAdapter adPointReadAll;

        NpgsqlDataAdapter adGetTypesResource;

        NpgsqlDataAdapter adTask;

        NpgsqlDataAdapter adTaskViaPlaceId;

        NpgsqlDataAdapter adAutoReportTaskViaPlaceId;

        NpgsqlDataAdapter adDeviceContingencyCode;

        NpgsqlDataAdapter adTaskArhivUSPDViaPlaceId;

        NpgsqlDataAdapter adDates;

        NpgsqlDataAdapter uspdAdapter;

        NpgsqlDataAdapter adUspdConnect;

        NpgsqlDataAdapter adPatternContingencies;

        NpgsqlDataAdapter adDevicePatternContingencies;

        NpgsqlDataAdapter adContingencies;

        NpgsqlDataAdapter adPropertiesBD;

        NpgsqlDataAdapter adContingencyComments;

        NpgsqlDataAdapter adGetSensorProperty;

        NpgsqlDataAdapter adGetDeviceProperty;

        NpgsqlDataAdapter adGetTaskArhivUSPD;

        NpgsqlDataAdapter adGetUser_cnt;

        NpgsqlDataAdapter adGetUserGroups;

        NpgsqlDataAdapter adGetRealitDataInport;

        NpgsqlDataAdapter adGetPaternImport;

        NpgsqlDataAdapter adGetUserProperties;

        NpgsqlDataAdapter adSensorPlc;

        NpgsqlDataAdapter adAnalyticRanges;

        NpgsqlDataAdapter adGetInfoTypeParametr;

        NpgsqlDataAdapter adGetAdditInfoTypeDev;

        NpgsqlDataAdapter adIoT_reciver_cache;

        NpgsqlCommand command;

        NpgsqlCommand cmd;

        NpgsqlCommand cmGetLastDate;

        /// <summary>
        /// Cсылка на методы базы данных работающие не через переподключении в случае получения исключения. Используется в тех случаях когда 
        /// блокировка возникает из-за обращения к методам, которые вызывают рукурсию
        /// </summary>
        public object ArhLocker = new object();

        /// <summary>
        /// Таблицы и колонки регистрации сервера опроса (pid_unit, pid_table в схеме базы).
        /// </summary>
        private readonly string field_pid_unit = "pid_unit";
        private readonly string field_pid_table = "pid_table";
        private const string set_clear_pid_table = "m_ip";
        private const string set_clear_pid_table_1 = "m_pid_name";
        private const string cntPID = "count";
        private const string dateSyncPID = "max";
        private const string dateNow = "max";

        /// <summary>
        /// Пустое значение в массивах, передаваемых в базу (функции схемы читают его как NULL).
        /// </summary>
        private const string value0 = "NULL";

        /// <summary>
        /// Конструктор класса с установкой значений по умолчанию
        /// Вызывается в случае если в классе определенны поля или свойства 
        /// (так как если их не определенны, то вызывается конструктор по умолчанию предоставляемый языком).
        /// </summary>
        public BDConnectPostGre1()
        {

        }

        #region BDConnectInfoMethods

        private static object sharedLock = new object();

        /// <summary>
        /// Метод отвечающий за запись в таблицу (pid_name) базы данных названия текущего приложения
        /// (в процессе выполнения приложения сверяется наличие в таблице его имени)
        /// Установку именни для текущего приложения возможна только если в таблице доступна для записи как минимум одна строка
        /// </summary>
        /// <param name="_starter_id">Название приложения</param>
        /// <returns></returns>
        public override bool set_pid_starter_id(int _starter_id)
        {
            // Calls on this instance share one connection, so the lock serialises them. Methods
            // that fail reconnect while still holding it.
            lock (ArhLocker)
            {
                try
                {
                    string StringCommand;

                    StringCommand = "insert into " + this.field_pid_unit + "(m_starter_id, m_pid_name)  values (" + ((NpgsqlConnection)this.BDConnection).ProcessID.ToString() + ", " + _starter_id.ToString() + ");";

                    NpgsqlCommand cm1 = new NpgsqlCommand(StringCommand, (NpgsqlConnection)dbConnection);
                    // The timeout is in seconds, so a blocked statement holds the lock for up to
                    // about 17 minutes.
                    cm1.CommandTimeout = 1024;

                    object res = cm1.ExecuteScalar();

                    return true;
                }
                catch
                {
                    // The insert is not retried. The caller only gets false, and the connection is
                    // rebuilt for the next call.
                    ReConnect();
                    return false;
                }
            }
        }

        public override  string get_starter_ip(int _starter_id)
        {
            lock (ArhLocker)
            {


                try
                {
                    string StringCommand;
                    StringCommand = "select " + field_pid_name + " from " + field_pid_unit + " where m_starter_id= " + _starter_id.ToString() + ";";

                    NpgsqlCommand cm1 = new NpgsqlCommand(StringCommand, (NpgsqlConnection)BDConnection);
                    cm1.CommandTimeout = 1024;

                    object res = cm1.ExecuteScalar();

                    // ExecuteScalar returns null when no row matches, and an empty string is
                    // returned then.
                    if (res != null)
                    {
                        return res.ToString();
                    }

                }
                catch
                {
                    ReConnect();
                    // Errors and a missing row give the same empty string.
                    return string.Empty;
                }


                return string.Empty;
            }
        }

        /// <summary>
        /// Метод для очистки колонки "starter_id" в таблице базы данных (таблица содержит имена всех рабочих таблиц)
        /// Из содержимого колонки выбираются пространства, которые подходят для сохранения имен пользовательских таблиц
        /// </summary>
        public override void clear_starter_id()
        {
            lock (ArhLocker)
            {
                // The pause happens inside the lock, so other callers on this instance wait for it
                // too.
                System.Threading.Thread.Sleep(50);

                try
                {
                    string StringCommand;

                    // pg_backend_pid() is the server process of the session running this
                    // statement, so only rows registered under that process are released.
                    StringCommand = "update " + field_pid_table + " set m_starter_id= null where m_starter_id= pg_backend_pid();";

                    NpgsqlCommand cm1 = new NpgsqlCommand(StringCommand, (NpgsqlConnection)BDConnection);
                    cm1.CommandTimeout = 1024;

                    object res = cm1.ExecuteScalar();

                    // On success, later queries use set_clear_pid_table as the name column, and on
                    // failure they use set_clear_pid_table_1. This affects the delete below,
                    // get_starter_ip and count_sesion_starter.
                    field_pid_name = set_clear_pid_table;
                }
                catch
                {
                    field_pid_name = set_clear_pid_table_1;
                }

                try
                {
                    // This deletes every registration in the unit table whose name is not among
                    // the online rows of the pid table. If the subquery returns any NULL name, NOT
                    // IN is never true, so nothing is deleted.
                    string StringCommand = "delete from " + field_pid_unit + " where " + field_pid_name + " not in (select " + field_pid_name + "  from " + field_pid_table + " where stat_online=true ) ;";

                    NpgsqlCommand cm2 = new NpgsqlCommand(StringCommand, (NpgsqlConnection)BDConnection);
                    cm2.CommandTimeout = 1024;
                    cm2.ExecuteNonQuery();
                }
                catch
                {
                    // A failure here is only logged, with no reconnect, so the registration
                    // cleared above stays cleared.
                    Logger.AddMessage("ClearStarterID exception");
                }
            }
        }

        /// <summary>
        /// Получение из базы данных место по заданному свойству и значению
        /// Соответственно в метод передается имя свойства и значения
        /// </summary>
        /// <param name="PropertyName">Имя свойства</param>
        /// <param name="PropertyValue">Значение</param>
        /// <returns></returns>
        public override DataTable SearchPlace(string PropertyName, string PropertyValue)
        {
            lock (ArhLocker)
            {
                string stringSearch;

                // The property name becomes a quoted column identifier with embedded quotes
                // doubled, so my"col becomes "my""col".
                string columnName = "\"" + (PropertyName ?? string.Empty).Replace("\"", "\"\"") + "\"";

                // The column content is the pattern here, so % and _ stored in that column act as
                // wildcards. The match ignores case.
                stringSearch = "select techmlid_place,name_place,address_place,comments_place,dateinstall_place from name_techml where @value ilike " + columnName + ";";

                DataTable dtlog = new DataTable();

                try
                {
                    NpgsqlCommand cmSearch = new NpgsqlCommand(stringSearch, (NpgsqlConnection)BDConnection);
                    cmSearch.Parameters.Add(UntypedParameter("value", PropertyValue));

                    NpgsqlDataAdapter dalog = new NpgsqlDataAdapter(cmSearch);

                    dalog.Fill(dtlog);

                    return dtlog;
                }
                catch
                {
                    // Any error gives null instead of an empty table, so callers have to tell the
                    // two apart. No reconnect is attempted here.
                    return null;
                }
            }
        }

        /// <summary>
        /// Получение из базы данных первого сенсора по заданному индентификатору(УИ номеру)
        /// Соответственно в метод передается имя свойства и значения
        /// </summary>
        /// <param name="PropertyType">Тип свойства (-1 - УИ номер)</param>
        /// <param name="PropertyValue">Значение</param>
        /// <returns></returns>
        public override DataTable SearchForFirstSensor(Int32 PropertyType, string PropertyValue)
        {
            string stringSearch;

            DataTable dtlog = new DataTable();

            stringSearch = string.Empty;

            lock (ArhLocker)
            {
                // With -1 the string is compared with the sensor id. A value the server cannot
                // convert makes the query fail, and the method then returns null.
                if (PropertyType == -1)
                {
                    stringSearch = "SELECT sensorid,typesensor_sensor, numberphysicalsensor FROM Sensor where sensorid=@value;";
                }
                else
                {
                    stringSearch = "select sensor.* from sensor ";
                    if (PropertyValue == value0)
                    {
                        stringSearch += "inner join property_sensor on sensor.sensorid=property_sensor.sensorid where sensor.typesensor_sensor is null and ";
                    }
                    else
                    {
                        // The join yields one row per matching property row, so a sensor with two
                        // equal properties appears twice.
                        stringSearch = stringSearch + "inner join property_sensor on sensor.sensorid=property_sensor.sensorid where property_sensor.value_propertysensor = @value and ";
                    }
                    stringSearch = stringSearch + "property_sensor.id_propertytypesensor=" + PropertyType.ToString();
                }

                try
                {
                    NpgsqlCommand cmSearch = new NpgsqlCommand(stringSearch, (NpgsqlConnection)BDConnection);
                    cmSearch.Parameters.Add(UntypedParameter("value", PropertyValue));

                    NpgsqlDataAdapter dalog = new NpgsqlDataAdapter(cmSearch);

                    dalog.Fill(dtlog);

                    return dtlog;
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Получение из базы данных устройства(сенсора) по заданному индентификатору(УИ номеру) или значению шифра сенсора
        /// Соответственно в метод передается имя свойства и значения
        /// </summary>
        /// <param name="PropertyType">-2-шифр сенсора, в остальных случаях - УИ номер</param>
        /// <param name="PropertyValue">Значение</param>
        /// <returns></returns>
        public override DataTable SearchForDevice(int PropertyType, string PropertyValue)
        {
            string stringSearch;

            DataTable dtlog = new DataTable();

            stringSearch = string.Empty;

            lock (ArhLocker)
            {
                if (PropertyType == -2)
                {
                    stringSearch = "SELECT  fullnumber_device, numberphysicaldevice FROM device where fullnumber_device=@value;";
                }
                else if (PropertyType == -1)
                {
                    stringSearch = "SELECT deviceid, typedevice_device, numberphysicaldevice  FROM device where deviceid=@value;";
                }
                else
                {
                    // PropertyType is an int, so only digits and a minus sign enter the query
                    // text.
                    stringSearch = "select device.* from device inner join property_device on device.deviceid=" + "property_device.deviceid where property_device.value_propertydevice = @value and " + "property_device.id_propertytypedevice=" + PropertyType.ToString();
                }

                try
                {
                    NpgsqlCommand cmSearch = new NpgsqlCommand(stringSearch, (NpgsqlConnection)BDConnection);
                    cmSearch.Parameters.Add(UntypedParameter("value", PropertyValue));

                    NpgsqlDataAdapter dalog = new NpgsqlDataAdapter(cmSearch);

                    dalog.Fill(dtlog);

                    return dtlog;
                }
                catch
                {
                    // Any error gives null instead of an empty table, so callers have to tell the
                    // two apart.
                    return null;
                }

            }
        }

        /// <summary>
        /// Метод подсчета количества запущенных приложений (активных сессий) по таблице процессов.
        /// Если расхождение времени сервера базы данных и времени синхронизации превышает 15 секунд, возвращается 0,
        /// в случае ошибки возвращается 1.
        /// </summary>
        /// <returns></returns>
        public override int count_sesion_starter()
        {
            DataTable table;

            lock (ArhLocker)
            {
                try
                {
                    // The pause happens inside the lock, so other callers on this instance wait
                    // for it too.
                    System.Threading.Thread.Sleep(50);

                    String s;
                    // The aggregate has no GROUP BY, so it returns one row even when nothing
                    // matches; count is then 0 and max is NULL. The 15 second window is measured
                    // on the server clock.
                    s = "select count(" + this.field_pid_name + "), max(datasync_pid_table)  from " + this.field_pid_table + " where stat_online= true and start_contr_pid_table >= now() - interval '15 seconds';";


                    NpgsqlCommand sessionCommand = new NpgsqlCommand(s, (NpgsqlConnection)BDConnection);
                    sessionCommand.CommandTimeout = 1024;

                    NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(sessionCommand);

                    table = new DataTable();

                    adapter.Fill(table);

                    if (table.Rows.Count == 0)
                    { return 0; }
                    else
                    {
                        if (table.Rows[0][dateSyncPID] == DBNull.Value)
                        { return 0; }

                        string dsnow = table.Rows[0][dateNow].ToString();

                        DateTime mm = DateTime.Parse(table.Rows[0][dateSyncPID].ToString());

                        DateTime nn = DateTime.Parse(dsnow);

                        TimeSpan diff = nn - mm;

                        Logger.AddMessage(("Время на сервере БД " + mm.ToString() + " контролло " + nn.ToString() + " разница " + diff.TotalSeconds.ToString()));

                        // The absolute value means drift in either direction counts. For example,
                        // 12:00:00 against 12:00:20 gives 20 seconds, which is over 15, so the
                        // result is 0.
                        if (Math.Abs(diff.TotalSeconds) > 15.0)
                        {
                            return 0;
                        }

                        return Convert.ToInt32(table.Rows[0][cntPID]);
                    }

                }
                catch (Exception ex)
                {
                    Logger.AddMessage("hdmed Exception" + ex.Message);

                    ReConnect();

                    // An error reports 1 rather than 0, so a caller sees at least one running copy
                    // after a failure.
                    return 1;
                }
            }
        }

        /// <summary>
        /// Метод для выполнения подключения к базе данных 
        /// Именно этот метод вызывается первым и обязательным 
        /// для осуществления даальнейшего подключении
        /// </summary>
        /// <param name="_ConnectInfo">Объект с настройками строки подключения к базе данных</param>
        /// <returns></returns>
        public override Storgs.StorageResponce Connect(BDConnectInfo _ConnectInfo)
        {
            StorageResponce res = StorageResponce.ERROR;

            if (_ConnectInfo != null)
            {
                // Pooling is on, and Timeout is the connect timeout in seconds. Both connections
                // get the same string and so draw from the same pool.
                string ConnString = string.Format("User ID={0};Password={1}; Host={2};Port={3};Database={4}; SSL Mode=Disable; Pooling=true; Timeout={5};",
                    _ConnectInfo.LoginAdmin, _ConnectInfo.PasswordAdm, _ConnectInfo.Host,
                    _ConnectInfo.Port, _ConnectInfo.BDName, "360");

                dbConnection.ConnectionString = ConnString;

                dbInsertConnection.ConnectionString = ConnString;

                res = base.Connect(_ConnectInfo);
            }

            return res;
        }


        /// <summary>
        /// Метод для выполнения подключения к базе данных 
        /// Именно этот метод вызывается первым и обязательным 
        /// для осуществления даальнейшего подключении
        /// </summary>
        /// <param name="connectionString">Строка подключения к базе данных</param>
        /// <returns></returns>
        public override Storgs.StorageResponce Connect(string connectionString)
        {
            dbConnection.ConnectionString = connectionString;
            dbInsertConnection.ConnectionString = connectionString;

            StorageResponce res = base.Connect(connectionString);

            return res;
        }

        /// <summary>
        /// Метод осуществляет отключение от hbь данных. Этот метод переопределен таким образом, чтобы очищились все
        /// пулы соединений у основных объектов базы данных. Это нужно для того, чтобы в случаи если пользователь захочет
        /// выполнить принудительное подключении к базе данных например с другим именем пользоватенл, то такое подключение
        /// произошло бы без ошибок. Кроме того очистка пула соединении выполняется при заркытии испытательной системы.
        /// переоткрытии предварительных или испытательных настроек, а также под давлением со стороны информационного окна.
        /// </summary>
        public override void Close()
        {
            base.Close();

            // ClearPool runs after base.Close and drops the idle physical connections for that
            // string. A later Connect with other credentials then opens new sessions.
            NpgsqlConnection.ClearPool((NpgsqlConnection)dbConnection);

            // The insert connection is cleared separately because it has its own connection
            // object.
            NpgsqlConnection.ClearPool((NpgsqlConnection)dbInsertConnection);
        }

        /// <summary>
        /// The retry test of every database call: a lost connection, which Npgsql raises as an
        /// NpgsqlException that is not a PostgresException, or a PostgresException with an empty
        /// SqlState. Any other server error is not retried.
        /// </summary>
        private static bool IsLostConnection(NpgsqlException e)
        {
            PostgresException pe = e as PostgresException;
            return pe == null || pe.SqlState == string.Empty;
        }

        /// <summary>
        /// Метод для устложения проблем инекорректности данных попадающих в строку запроса с помощью функции Format, а именно
        /// значения в классах могут иметь значение null, но данные значения для стлбцов таблиц могут иметь значения по умолчанию. Соответсвенто метод заменяет такие значения
        /// если они должны быть вставленны в базу данных
        /// </summary>
        /// <param name="a">Массив параметров</param>
        private static NpgsqlParameter UntypedParameter(string name, string value)
        {
            // The type is left unknown so the server infers it from the comparison it meets. A
            // null value is sent as an empty string.
            NpgsqlParameter p = new NpgsqlParameter(name, NpgsqlDbType.Unknown);
            p.Value = value ?? string.Empty;
            return p;
        }

        /// <summary>
        /// Entries that are empty or whitespace only are replaced in place with value0. Every entry
        /// must be non-null, because Trim is called on each one.
        /// </summary>
        private void ReplaceBlankEntries(ref string[] a)
        {
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i].Trim() == string.Empty)
                {
                    a[i] = value0;
                }
            }
        }
        #endregion
    }
}
