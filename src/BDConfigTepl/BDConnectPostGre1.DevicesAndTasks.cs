/*
 * Implements the device, journal, point-read and task operations of the PostgreSQL configuration
 * connection. Each method fills the prepared Npgsql commands and adapters held in the class's cm*
 * and ad* fields, then runs them. Array arguments are flattened into one string per column with
 * Utils.ArrayToString, and id lists that come back as text are split with Utils.StringToArray.
 * Every method uses the same retry loop: on a failure it logs, calls ReConnect and tries again
 * while BDConnection is open, for at most three attempts, then returns false or null. The archive
 * and journal inserts treat any exception as a failure, while the other methods retry only on an
 * NpgsqlException that IsLostConnection accepts. Each call reassigns the shared command field, and
 * only the two inserts and the three task reads take ArhLocker.
 */
using System;
using System.Data;
using Npgsql;
using Storgs;
using Logging;

namespace BDConfigTepl
{
    using Utils = Storgs.Utils;

    public partial class BDConnectPostGre1 : ConnectBDConfig
    {
        #region Реализация BDConnectionAbst

        #region Вставка в Arh сообщения об Нештатной ситуации
        /// <summary>
        /// Writes one contingency record through cmInsertDeviceContingencyArhiv. Returns true as
        /// soon as ExecuteNonQuery finishes without throwing, and false when the attempts are used
        /// up. Unlike most methods below, it catches every exception type and retries on it, not
        /// only a lost connection.
        /// </summary>
        public override bool InsertDeviceContingencyArhiv(int typ_arh, int pr_id, DateTime time_start, DateTime time_end,
            int codeNS, string stringNS, double double_param, string string_param)
        {
            // Counts failed attempts. With the loop condition this allows at most three runs:
            // after the third failure the counter is 3 and the loop stops even if the connection
            // is open.
            int sql_err_c = 0;
            // ArhLocker is shared with InsertJournal, GetTask, GetPlaceTasks and
            // GetPlaceAutoReportTasks, so these calls run one at a time against the shared command
            // field.
            lock (ArhLocker)
            {
                do
                {
                    try
                    {
                        // The prepared command is put back into the shared field on every attempt,
                        // including a retry after ReConnect.
                        command = (NpgsqlCommand)cmInsertDeviceContingencyArhiv;
                        command.Parameters[StringDecryptor.GetString(-1711326193)].Value = typ_arh;
                        command.Parameters[StringDecryptor.GetString(-1711339730)].Value = pr_id;
                        command.Parameters[StringDecryptor.GetString(-1711326152)].Value = time_start;
                        command.Parameters[StringDecryptor.GetString(-1711326162)].Value = time_end;
                        command.Parameters[StringDecryptor.GetString(-1711325730)].Value = codeNS;
                        command.Parameters[StringDecryptor.GetString(-1711325752)].Value = stringNS;
                        command.Parameters[StringDecryptor.GetString(-1711325704)].Value = double_param;
                        command.Parameters[StringDecryptor.GetString(-1711325716)].Value = string_param;
                        // A null string_param is sent as an empty string, so the parameter never
                        // carries null.
                        if (string_param != null) command.Parameters[StringDecryptor.GetString(-1711325716)].Value = string_param;
                        else command.Parameters[StringDecryptor.GetString(-1711325716)].Value = string.Empty;

                        // The affected-row count is ignored; getting past this call without an
                        // exception is the only test of success.
                        command.ExecuteNonQuery();


                        return true;
                    }
                    catch (Exception ex)
                    {
                        // Each failed attempt is logged separately, so a run that fails three
                        // times leaves three entries.
                        Logger.AddMessage(ex);
                        sql_err_c++;
                        // After ReConnect the loop continues only if BDConnection reports Open; if
                        // reconnecting left it closed, control falls through to return false.
                        ReConnect();
                    }
                } while (BDConnection.State == ConnectionState.Open && sql_err_c < 3);
            }
            // Reached after three failures, or earlier once the connection is no longer open.
            return false;
        }
        #endregion

        #region Вставка в журнал
        /// <summary>
        /// Adds one journal entry through cmInsertJournal. It uses the same ArhLocker lock and the
        /// same retry-on-any-exception loop as the contingency insert, and returns true when the
        /// command runs.
        /// </summary>
        public override bool InsertJournal(int typ_jrn, string name_jrn, int pr_id,
          DateTime time_start, DateTime time_end, string stringDesc, double? doubledesc)
        {
            // At most three attempts, as in the archive insert.
            int sql_err_c = 0;
            lock (ArhLocker)
            {
                do
                {
                    try
                    {
                        // The journal command goes into the shared command field inside the lock.
                        command = (NpgsqlCommand)cmInsertJournal;
                        command.Parameters[StringDecryptor.GetString(-1711325773)].Value = typ_jrn;
                        command.Parameters[StringDecryptor.GetString(-1711325780)].Value = name_jrn;
                        command.Parameters[StringDecryptor.GetString(-1711339730)].Value = pr_id;
                        command.Parameters[StringDecryptor.GetString(-1711326152)].Value = time_start;
                        command.Parameters[StringDecryptor.GetString(-1711326162)].Value = time_end;
                        command.Parameters[StringDecryptor.GetString(-1711325860)].Value = stringDesc;
                        command.Parameters[StringDecryptor.GetString(-1711325885)].Value = doubledesc;
                        // A null stringDesc becomes an empty string, as string_param does in the
                        // archive insert.
                        if (stringDesc != null) command.Parameters[StringDecryptor.GetString(-1711325860)].Value = stringDesc;
                        else command.Parameters[StringDecryptor.GetString(-1711325860)].Value = string.Empty;
                        // A null doubledesc is sent as DBNull.Value, so the column receives SQL
                        // NULL. Otherwise the nullable is unwrapped to a plain double; for
                        // example, 2.5 is sent as 2.5.
                        if (doubledesc != null) command.Parameters[StringDecryptor.GetString(-1711325885)].Value = (double)doubledesc;
                        else command.Parameters[StringDecryptor.GetString(-1711325885)].Value = DBNull.Value;

                        // As above, the row count is not checked.
                        command.ExecuteNonQuery();


                        return true;
                    }
                    catch (Exception ex)
                    {
                        Logger.AddMessage(ex);
                        sql_err_c++;
                        // Reconnects before the loop condition re-reads BDConnection.State.
                        ReConnect();
                    }
                } while (BDConnection.State == ConnectionState.Open && sql_err_c < 3);
            }
            return false;
        }
        #endregion

        #region Удаление приборов
        /// <summary>
        /// Deletes devices whose ids are joined into one string and passed as a single parameter.
        /// Returns the boolean the command yields. This method does not lock ArhLocker.
        /// </summary>
        public override bool DeleteDevice(int[] ids)
        {
            // The ids are joined once, before the loop, so every retry sends the same string.
            string sIds = Utils.ArrayToString(ids);
            int sql_err_c = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmDeleteDevice;
                    command.Parameters[StringDecryptor.GetString(-1711325389)].Value = sIds;

                    // The scalar is unboxed straight to bool. A result of any other type raises
                    // InvalidCastException, which is not an NpgsqlException and so reaches the
                    // caller.
                    return (bool)command.ExecuteScalar();
                }
                catch (NpgsqlException er)
                {
                    // код состояния ошибки в рамках SQL:
                    if (IsLostConnection(er))
                    {
                        // Reached only when IsLostConnection judges the error to be a dropped
                        // connection. Any other NpgsqlException returns false at once, with no log
                        // entry.
                        Logger.AddMessage(er);
                        sql_err_c++;
                        ReConnect();
                    }
                    else return false;
                }
            } while (BDConnection.State == ConnectionState.Open && sql_err_c < 3);
            // Three lost connections in a row, or a closed connection after ReConnect, end here.
            return false;
        }
        #endregion

        #region Удаление приборов с максимальной временной диффф записи
        /// <summary>
        /// Runs cmDeleteDeviceTimeDiff with max_time as its only parameter and reports success as
        /// true.
        /// </summary>
        public override bool DeleteDeviceTimeDiff(DateTime max_time)
        {
            // The command is kept in a local, and its parameter is set once before the loop, so
            // retries reuse that value and the shared command field is left unchanged.
            NpgsqlCommand deleteCommand = (NpgsqlCommand)cmDeleteDeviceTimeDiff;
            deleteCommand.Parameters[StringDecryptor.GetString(-1711326142)].Value = max_time;
            int sql_err_c = 0;
            do
            {
                try
                {
                    // The scalar result is discarded, so true means only that no exception
                    // occurred, not that any row was removed.
                    deleteCommand.ExecuteScalar();

                    return true;
                }
                catch (NpgsqlException er)
                {
                    // код состояния ошибки в рамках SQL:
                    if (IsLostConnection(er))
                    {
                        // The retry path is the same as in DeleteDevice: log, count, reconnect.
                        Logger.AddMessage(er);
                        sql_err_c++;
                        ReConnect();
                    }
                    else return false;
                }
            } while (BDConnection.State == ConnectionState.Open && sql_err_c < 3);
            return false;
        }
        #endregion

        #region Обновление приборов
        /// <summary>
        /// Updates devices column by column. Each of the six arrays is joined into one string, and
        /// the command receives six strings. Returns the command's result read as a boolean, or
        /// false on a non-connection database error or after three failures.
        /// </summary>
        public override bool UpdateDevice(int[] ids, string[] types, string[] configurations,
            string[] netAddresses, string[] commnets, string[] assessments)
        {
            // ReplaceBlankEntries is applied to the net address and comment arrays before they are joined, so the
            // joined strings hold its output and not the raw input.
            ReplaceBlankEntries(ref netAddresses);
            ReplaceBlankEntries(ref commnets);
            // All joined strings are built once, before the loop, so retries send identical text.
            string sIds = Utils.ArrayToString(ids);
            string sTypes = Utils.ArrayToString(types);
            string sConfigs = Utils.ArrayToString(configurations);
            string sNetAddresses = Utils.ArrayToString(netAddresses);
            string sComments = Utils.ArrayToString(commnets);
            string sAssessments= Utils.ArrayToString(assessments);
            int sql_err_c = 0;
            do
            {
                try
                {
                    // The prepared update command replaces whatever the shared command field held.
                    command = (NpgsqlCommand)cmUpdateDevice;
                    command.Parameters[StringDecryptor.GetString(-1711325389)].Value = sIds;
                    command.Parameters[StringDecryptor.GetString(-1711340068)].Value = sTypes;
                    command.Parameters[StringDecryptor.GetString(-1711325584)].Value = sConfigs;
                    command.Parameters[StringDecryptor.GetString(-1711325340)].Value = sNetAddresses;
                    command.Parameters[StringDecryptor.GetString(-1711340763)].Value = sComments;
                     command.Parameters[StringDecryptor.GetString(-1711339191)].Value = sAssessments;

                    // The scalar goes through ToString and bool.Parse, so either a boolean or the
                    // text True/False (any case) is accepted. A null scalar throws
                    // NullReferenceException and other text throws FormatException; neither is
                    // caught here.
                    return bool.Parse((command.ExecuteScalar()).ToString());
                }
                catch (NpgsqlException er)
                {
                    // код состояния ошибки в рамках SQL:
                    if (IsLostConnection(er))
                    {
                        // Only lost-connection errors reach this retry branch.
                        Logger.AddMessage(er);
                        sql_err_c++;
                        ReConnect();
                    }
                    else return false;
                }
            } while (BDConnection.State == ConnectionState.Open && sql_err_c < 3);
            return false;
        }
        #endregion

        #region Чтение  из таблички двоичного вида значений, которые читаются из прибора
        /// <summary>
        /// Reads the point-read rows for one configuration id into a typed DSPointRead table.
        /// Returns null on a non-connection database error or after three failures.
        /// </summary>
        public override DSPointRead.PoitReadDataTable GetPointRead(int pConf_id)
        {
            // The command is taken once, before the loop. The id is written into cmGetPointRead,
            // while the rows are loaded by adPointRead.Fill.
            command = (NpgsqlCommand)cmGetPointRead;
            int sql_err_c = 0;
            do
            {
                try
                {
                    // The parameter is rewritten on every attempt with the same pConf_id.
                    command.Parameters[StringDecryptor.GetString(-1711325584)].Value = pConf_id;

                    // A new DSPointRead is made for each attempt, so a retry does not add rows to
                    // a table left from a failed attempt.
                    DSPointRead dsPointRead = new DSPointRead();
                    adPointRead.Fill(dsPointRead.PoitRead);
                    // Only the PoitRead table of the data set is returned.
                    return dsPointRead.PoitRead;
                }
                catch (NpgsqlException er)
                {
                    // код состояния ошибки в рамках SQL:
                    if (IsLostConnection(er))
                    {
                        Logger.AddMessage(er);
                        sql_err_c++;
                        ReConnect();
                    }
                    else return null;
                }
            } while (BDConnection.State == ConnectionState.Open && sql_err_c < 3);
            return null;
        }
        #endregion

        #region Чтение  из таблички двоичного вида значений, которые читаются из прибора2
        /// <summary>
        /// Works like GetPointRead, but uses cmGetPointRead2, adPointRead2 and the DSPointRead2
        /// typed set.
        /// </summary>
        public override DSPointRead2.PoitReadDataTable GetPointRead2(int pConf_id)
        {
            command = (NpgsqlCommand)cmGetPointRead2;
            int sql_err_c = 0;
            do
            {
                try
                {
                    command.Parameters[StringDecryptor.GetString(-1711325584)].Value = pConf_id;

                    // A fresh typed data set is created for each attempt, as in GetPointRead.
                    DSPointRead2 dsPointRead = new DSPointRead2();
                    adPointRead2.Fill(dsPointRead.PoitRead);
                    return dsPointRead.PoitRead;
                }
                catch (NpgsqlException er)
                {
                    // код состояния ошибки в рамках SQL:
                    if (IsLostConnection(er))
                    {
                        Logger.AddMessage(er);
                        sql_err_c++;
                        ReConnect();
                    }
                    else return null;

                }
            } while (BDConnection.State == ConnectionState.Open && sql_err_c < 3);
            return null;
        }
        #endregion

        #region Чтение  из таблички двоичного вида значений, которые читаются из прибора2 - ВСЕ!
        /// <summary>
        /// Loads every row adPointReadAll returns into an untyped DataTable. No parameter is set,
        /// and a new table is created for each attempt.
        /// </summary>
        public override DataTable GetPointReadAll()
        {
            int sql_err_c = 0;
            do
            {
                try
                {
                    DataTable st = new DataTable();
                    // The column layout comes from the adapter's result set, because the table
                    // starts empty.
                    adPointReadAll.Fill(st);
                    return st;
                }
                catch (NpgsqlException er)
                {
                    // код состояния ошибки в рамках SQL:
                    if (IsLostConnection(er))
                    {
                        Logger.AddMessage(er);
                        sql_err_c++;
                        ReConnect();
                    }
                    else return null;
                }
            } while (BDConnection.State == ConnectionState.Open && sql_err_c < 3);
            return null;
        }
        #endregion

        #region Удаление  из таблички двоичного вида значений, которые читаются из прибора
        /// <summary>
        /// Deletes point-read rows by a joined id list and returns the command's boolean scalar.
        /// Returns false on a non-connection database error or after three lost connections.
        /// </summary>
        public override bool DeletePointRead(int[] ids)
        {
            string sIds = Utils.ArrayToString(ids);
            int sql_err_c = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmDeletePointRead;
                    command.Parameters[StringDecryptor.GetString(-1711339730)].Value = sIds;

                    // The scalar is unboxed directly to bool, as in DeleteDevice.
                    return (bool)command.ExecuteScalar();
                }
                catch (NpgsqlException er)
                {
                    // код состояния ошибки в рамках SQL:
                    if (IsLostConnection(er))
                    {
                        Logger.AddMessage(er);
                        sql_err_c++;
                        ReConnect();
                    }
                    else return false;
                }
            } while (BDConnection.State == ConnectionState.Open && sql_err_c < 3);
            return false;
        }
        #endregion

        #region Удаление  из таблички двоичного вида значений по ресурсам и коду параметра
        /// <summary>
        /// Deletes point-read rows through cmDeletePointReadByParamRes, using the joined ids as its
        /// one parameter. Returns the boolean scalar, or false on failure.
        /// </summary>
        public override bool DeletePointReadByParamRes(int[] ids)
        {
            string sIds = Utils.ArrayToString(ids);
            int sql_err_c = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmDeletePointReadByParamRes;
                    command.Parameters[StringDecryptor.GetString(-1711339794)].Value = sIds;

                    // A non-bool scalar throws InvalidCastException, which is not caught here.
                    return (bool)command.ExecuteScalar();
                }
                catch (NpgsqlException er)
                {
                    // код состояния ошибки в рамках SQL:
                    if (IsLostConnection(er))
                    {
                        Logger.AddMessage(er);
                        sql_err_c++;
                        ReConnect();
                    }
                    else return false;
                }
            } while (BDConnection.State == ConnectionState.Open && sql_err_c < 3);
            return false;
        }
        #endregion

        #region Вставка  из таблички двоичного вида значений, которые читаются из прибора
        /// <summary>
        /// Inserts point-read rows from three column arrays, each joined into one string. Returns
        /// the new ids: the command yields them as one text value, and Utils.StringToArray turns
        /// that into an int array.
        /// </summary>
        public override int[] InsertPointRead(int[] devices, int[] parameterTypes, int[] resourceParameters)
        {
            string sDevices = Utils.ArrayToString(devices);
            string sParameterTypes = Utils.ArrayToString(parameterTypes);
            string sResourceParameters = Utils.ArrayToString(resourceParameters);
            int sql_err_c = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmInsertPointRead;
                    command.Parameters[StringDecryptor.GetString(-1711325389)].Value = sDevices;
                    command.Parameters[StringDecryptor.GetString(-1711340223)].Value = sParameterTypes;
                    command.Parameters[StringDecryptor.GetString(-1711339794)].Value = sResourceParameters;

                    // The ids come back as a single text scalar, cast to string before parsing.
                    string idsText = (string)command.ExecuteScalar();
                    int[] ids = Utils.StringToArray(idsText);
                    return ids;
                }
                catch (NpgsqlException er)
                {
                    // код состояния ошибки в рамках SQL:
                    if (IsLostConnection(er))
                    {
                        // A retry re-runs the whole insert with the same joined strings.
                        Logger.AddMessage(er);
                        sql_err_c++;
                        ReConnect();
                    }
                    else return null;
                }
            } while (BDConnection.State == ConnectionState.Open && sql_err_c < 3);
            return null;
        }
        #endregion

        #region Обновление  из таблички двоичного вида значений, которые читаются из прибора
        /// <summary>
        /// Updates point-read rows from four column arrays: ids, devices, parameter types and
        /// resource parameters. Returns the command's result parsed as a boolean.
        /// </summary>
        public override bool UpdatePointRead(int[] ids, int[] devices, int[] parameterTypes, int[] resourceParameters)
        {
            string sIds = Utils.ArrayToString(ids);
            string sDevices = Utils.ArrayToString(devices);
            string sParameterTypes = Utils.ArrayToString(parameterTypes);
            string sResourceParameters = Utils.ArrayToString(resourceParameters);
            int sql_err_c = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmUpdatePointRead;
                    command.Parameters[StringDecryptor.GetString(-1711339730)].Value = sIds;
                    command.Parameters[StringDecryptor.GetString(-1711325389)].Value = sDevices;
                    command.Parameters[StringDecryptor.GetString(-1711340223)].Value = sParameterTypes;
                    command.Parameters[StringDecryptor.GetString(-1711339794)].Value = sResourceParameters;

                    // The result is converted through ToString and bool.Parse, as in UpdateDevice.
                    return bool.Parse((command.ExecuteScalar()).ToString());
                }
                catch (NpgsqlException er)
                {
                    // код состояния ошибки в рамках SQL:
                    if (IsLostConnection(er))
                    {
                        Logger.AddMessage(er);
                        sql_err_c++;
                        ReConnect();
                    }
                    else return false;
                }
            } while (BDConnection.State == ConnectionState.Open && sql_err_c < 3);
            return false;
        }
        #endregion

        #region Чтение  из таблички заданий запроса данных
        /// <summary>
        /// Reads tasks into a DataTable, with the task type and the active flag as the two command
        /// parameters. The whole read, retries included, runs under ArhLocker.
        /// </summary>
        public override System.Data.DataTable GetTask(string ptsk_typ, bool pAktiv_tsk)
        {
            // The command is chosen and its parameters are set inside the lock
            // before adTask.Fill uses them.

            int sql_err_c = 0;
            lock (ArhLocker)
            {
                // The command is picked once, outside the retry loop; each attempt only rewrites
                // its two parameters.
                command = (NpgsqlCommand)cmGetTask;
                do
                {
                    try
                    {
                        command.Parameters[StringDecryptor.GetString(-1711326662)].Value = ptsk_typ;
                        command.Parameters[StringDecryptor.GetString(-1711326677)].Value = pAktiv_tsk;

                        // A new table is created for each attempt, so a failed partial fill is not
                        // returned.
                        System.Data.DataTable dt = new System.Data.DataTable();

                        adTask.Fill(dt);
                        return dt;
                    }
                    catch (NpgsqlException er)
                    {
                        // код состояния ошибки в рамках SQL:
                        if (IsLostConnection(er))
                        {
                            Logger.AddMessage(er);
                            sql_err_c++;
                            ReConnect();
                        }
                        else return null;
                    }
                } while (BDConnection.State == ConnectionState.Open && sql_err_c < 3);
                // Reached after three lost connections, or once BDConnection stops reporting Open.
                return null;
            }
        }
        #endregion

        #region Чтение заданий, которые надо выполнить в  данном контроллере
        /// <summary>
        /// Returns place tasks, either for every place or for the listed place ids. An id array
        /// whose first element is -1 selects the unfiltered query.
        /// </summary>
        public override DataTable GetPlaceTasks(int[] ids)
        {
            string placeIds = Utils.ArrayToString(ids);
            int sql_err_c = 0;
            lock (ArhLocker)
            {
                do
                {
                    try
                    {
                        DataTable dt = new DataTable();
                        // Only the first element is tested, so {-1, 5} still returns every row. An
                        // empty array makes ids[0] throw IndexOutOfRangeException, which the
                        // general catch below turns into a null result.
                        if (ids[0] == -1)
                        {
                            // An ad hoc command joins placetask with places to get the place name,
                            // and with arhtask to get the archive type and directory. The left
                            // joins keep tasks that have no matching place or archive row, with
                            // nulls in those columns.
                            command = new NpgsqlCommand(@"select ts.*,ps.name as name, ar.type as rarh_typ, ar.dir as rdir 
                            from placetask ts 
                            left join places ps on ts.placeid=ps.id 
                            left join arhtask ar on ts.arh_typ=ar.id; ",
                                (NpgsqlConnection)dbConnection);
                            // CommandTimeout is counted in seconds, so this unfiltered read may
                            // run up to 1024 seconds before timing out.
                            command.CommandTimeout = 1024;
                            // A local adapter wraps the new command, so this branch does not use
                            // adTaskViaPlaceId.
                            NpgsqlDataAdapter ad = new NpgsqlDataAdapter(command);
                            ad.Fill(dt);
                            return dt;
                        }
                        else
                        {
                            // The filtered branch sends the whole id list as one joined string
                            // through cmGetTaskViaPlaceId and reads with adTaskViaPlaceId.
                            command = (NpgsqlCommand)cmGetTaskViaPlaceId;
                            command.Parameters[StringDecryptor.GetString(-1711339191)].Value = placeIds;
                            adTaskViaPlaceId.Fill(dt);
                            return dt;
                        }
                    }
                    catch (NpgsqlException er)
                    {
                        // код состояния ошибки в рамках SQL:
                        if (IsLostConnection(er))
                        {
                            // Lost connections are retried up to three times in either branch.
                            Logger.AddMessage(er);
                            sql_err_c++;
                            ReConnect();
                        }
                        else return null;
                    }
                    catch (Exception)
                    {
                        // Any non-database exception, including the index error from an empty ids
                        // array, returns null with no retry and no log entry.
                        return null;
                    }
                } while (BDConnection.State == ConnectionState.Open && sql_err_c < 3);
                return null;
            }
        }
        #endregion

        #region Чтение автоотправки заданий, которые нужно отправить в SCADA став
        /// <summary>
        /// Mirrors GetPlaceTasks for auto-report tasks: a first id of -1 reads all rows, otherwise
        /// it filters by the joined place ids. Here ArhLocker is taken before the ids are joined.
        /// </summary>
        public override DataTable GetPlaceAutoReportTasks(int[] ids)
        {
            lock (ArhLocker)
            {
                string placeIds = Utils.ArrayToString(ids);
                int sql_err_c = 0;
                do
                {
                    try
                    {
                        DataTable dt = new DataTable();

                        // The same first-element test as GetPlaceTasks; an empty array ends in the
                        // general catch with null.
                        if (ids[0] == -1)
                        {
                            // Joins arhautoreport with places to get the name, and with arhtask to
                            // get its directory and name under the aliases deriddir and arhidname.
                            // The left joins keep reports that have no matching place or archive
                            // row.
                            command = new NpgsqlCommand(@"select ats.*,ps.name as name, ar.dir as deriddir,ar.name as arhidname 
                    from arhautoreport ats 
                    left join places ps on ats.placeid=ps.id 
                    left join arhtask ar on ats.arhid=ar.id;",
                        (NpgsqlConnection)dbConnection);
                            // Allows up to 1024 seconds for the unfiltered read.
                            command.CommandTimeout = 1024;
                            NpgsqlDataAdapter adAllPlaceReport = new NpgsqlDataAdapter(command);
                            adAllPlaceReport.Fill(dt);
                            return dt;
                        }
                        else
                        {
                            // The filtered branch uses cmGetAutoReportTaskViaPlaceId with the
                            // joined place ids and fills through adAutoReportTaskViaPlaceId.
                            command = (NpgsqlCommand)cmGetAutoReportTaskViaPlaceId;
                            command.Parameters[StringDecryptor.GetString(-1711339191)].Value = placeIds;
                            adAutoReportTaskViaPlaceId.Fill(dt);
                            return dt;
                        }
                    }
                    catch (NpgsqlException er)
                    {
                        // код состояния ошибки в рамках SQL:
                        if (IsLostConnection(er))
                        {
                            Logger.AddMessage(er);
                            sql_err_c++;
                            ReConnect();
                        }
                        else
                        {
                            return null;
                        }
                    }
                    catch (Exception)
                    {
                        // Non-database exceptions return null at once.
                        return null;
                    }
                } while (BDConnection.State == ConnectionState.Open && sql_err_c < 3);
                return null;
            }
        }
        #endregion

        #region Вставка в таблички заданий запроса данных
        /// <summary>
        /// Inserts task rows from eight column arrays and returns the new ids parsed from the
        /// command's text scalar. Returns null on a non-connection database error or after three
        /// failures.
        /// </summary>
        public override int[] InsertTasks(int[] parameterIds, int[] taskTypes, string[] taskParameters, string[] taskActiveStates,
            DateTime[] DateStarts, int[] Periods, int[] MagnetTests, int[] OneDays)
        {
            // Any start date before the year 2000 is replaced in place by the current local time,
            // so the caller's array changes too. For example, an unset DateTime, whose year is 1,
            // becomes DateTime.Now, while a year-2001 date is kept.
            for (int i = 0; i < DateStarts.Length; i++)
            {
                if (DateStarts[i].Year < 2000)
                    DateStarts[i] = DateTime.Now;
            }
            string sParameterIds = Utils.ArrayToString(parameterIds);
            string sTaskTypes = Utils.ArrayToString(taskTypes);
            string sTaskParameters = Utils.ArrayToString(taskParameters);
            string sTaskActiveStates = Utils.ArrayToString(taskActiveStates);
            // Dates are joined with Utils.ArrayToStringSQLDate; the other columns use
            // ArrayToString.
            string sDateStarts = Utils.ArrayToStringSQLDate(DateStarts);
            string sPeriods = Utils.ArrayToString(Periods);
            string sMagnetTests = Utils.ArrayToString(MagnetTests);
            string sOneDays = Utils.ArrayToString(OneDays);

            int sql_err_c = 0;
            do
            {
                try
                {
                    // The eight joined strings are written into the prepared insert command, one
                    // parameter per column.
                    command = (NpgsqlCommand)cmInsertTasks;
                    command.Parameters[StringDecryptor.GetString(-1711339794)].Value = sParameterIds;
                    command.Parameters[StringDecryptor.GetString(-1711326662)].Value = sTaskTypes;
                    command.Parameters[StringDecryptor.GetString(-1711326334)].Value = sTaskParameters;
                    command.Parameters[StringDecryptor.GetString(-1711326677)].Value = sTaskActiveStates;
                    command.Parameters[StringDecryptor.GetString(-1711326282)].Value = sDateStarts;
                    command.Parameters[StringDecryptor.GetString(-1711326299)].Value = sPeriods;
                    command.Parameters[StringDecryptor.GetString(-1711326377)].Value = sMagnetTests;
                    command.Parameters[StringDecryptor.GetString(-1711326395)].Value = sOneDays;

                    // The new ids come back as one text scalar that Utils.StringToArray splits
                    // into int[].
                    string idsText = (string)command.ExecuteScalar();
                    int[] ids = Utils.StringToArray(idsText);
                    return ids;
                }
                catch (NpgsqlException er)
                {
                    // код состояния ошибки в рамках SQL:
                    if (IsLostConnection(er))
                    {
                        Logger.AddMessage(er);
                        sql_err_c++;
                        ReConnect();
                    }
                    else return null;
                }
            } while (BDConnection.State == ConnectionState.Open && sql_err_c < 3);
            return null;
        }
        #endregion

        #region Вставка  в таблички заданий автоотправки запроса данных
        /// <summary>
        /// Inserts auto-report tasks from ten column arrays and returns the ids the command reports
        /// as text, parsed into int[]. Returns null on a non-connection database error or after
        /// three failures.
        /// </summary>
        public override int[] InsertAutoReportTasks(int[] plcIds, int[] repIds, int[] typeArhs, string[] directories, string[] emails,
            DateTime[] DateStarts, DateTime[] FirstDates, DateTime[] LastDates, DateTime[] DoDates, string[] period)
        {
            // Each of the four date arrays gets the same year-2000 check as InsertTasks, and
            // DateTime.Now is written into the caller's arrays in place.
            for (int i = 0; i < DateStarts.Length; i++)
            {
                if (DateStarts[i].Year < 2000)
                    DateStarts[i] = DateTime.Now;
            }

            for (int i = 0; i < FirstDates.Length; i++)
            {
                if (FirstDates[i].Year < 2000)
                    FirstDates[i] = DateTime.Now;
            }

            for (int i = 0; i < LastDates.Length; i++)
            {
                if (LastDates[i].Year < 2000)
                    LastDates[i] = DateTime.Now;
            }
            for (int i = 0; i < DoDates.Length; i++)
            {
                if (DoDates[i].Year < 2000)
                    DoDates[i] = DateTime.Now;
            }

            // ReplaceBlankEntries is applied to the three text arrays before they are joined.
            ReplaceBlankEntries(ref directories);
            ReplaceBlankEntries(ref emails);
            ReplaceBlankEntries(ref period);

            // Text columns are joined after ReplaceBlankEntries has run, and the four date columns
            // go through ArrayToStringSQLDate.
            string sPlcIds = Utils.ArrayToString(plcIds);
            string sRepIds = Utils.ArrayToString(repIds);
            string sTypeArhs = Utils.ArrayToString(typeArhs);
            string sDirectories = Utils.ArrayToString(directories);
            string sEmails = Utils.ArrayToString(emails);
            string sDateStarts = Utils.ArrayToStringSQLDate(DateStarts);
            string sFirstDates = Utils.ArrayToStringSQLDate(FirstDates);
            string sLastDates = Utils.ArrayToStringSQLDate(LastDates);
            string sDoDates = Utils.ArrayToStringSQLDate(DoDates);
            string sPeriod = Utils.ArrayToString(period);

            int sql_err_c = 0;
            do
            {
                try
                {
                    // Ten parameters are filled, one per joined column string.
                    command = (NpgsqlCommand)cmInsertAutoReportTasks;
                    command.Parameters[StringDecryptor.GetString(-1711339191)].Value = sPlcIds;
                    command.Parameters[StringDecryptor.GetString(-1711326453)].Value = sRepIds;
                    command.Parameters[StringDecryptor.GetString(-1711326193)].Value = sTypeArhs;
                    command.Parameters[StringDecryptor.GetString(-1711326459)].Value = sDirectories;
                    command.Parameters[StringDecryptor.GetString(-1711326422)].Value = sEmails;
                    command.Parameters[StringDecryptor.GetString(-1711326428)].Value = sDateStarts;
                    command.Parameters[StringDecryptor.GetString(-1711327030)].Value = sFirstDates;
                    command.Parameters[StringDecryptor.GetString(-1711326984)].Value = sLastDates;
                    command.Parameters[StringDecryptor.GetString(-1711326993)].Value = sDoDates;
                    command.Parameters[StringDecryptor.GetString(-1711326299)].Value = sPeriod;

                    // The returned text is parsed into ids the same way as in InsertTasks.
                    string idsText = (string)command.ExecuteScalar();
                    int[] ids = Utils.StringToArray(idsText);
                    return ids;
                }
                catch (NpgsqlException er)
                {
                    // код состояния ошибки в рамках SQL:
                    if (IsLostConnection(er))
                    {
                        Logger.AddMessage(er);
                        sql_err_c++;
                        ReConnect();
                    }
                    else return null;
                }
            } while (BDConnection.State == ConnectionState.Open && sql_err_c < 3);
            return null;
        }
        #endregion

        #region Обновление в таблички заданий запроса данных
        /// <summary>
        /// Updates existing tasks by id from seven column arrays and returns the command's result
        /// parsed as a boolean. Unlike InsertTasks, the dates go to ArrayToStringSQLDate as given,
        /// with no year-2000 replacement.
        /// </summary>
        public override bool UpdateTasks(int[] ids, string[] taskParameters, string[] taskActiveStates,
            DateTime[] DateStarts, int[] Periods, int[] MagnetTests, int[] OneDays)
        {
            string sIds = Utils.ArrayToString(ids);
            string sTaskParameters = Utils.ArrayToString(taskParameters);
            string sTaskActiveStates = Utils.ArrayToString(taskActiveStates);
            string sDateStarts = Utils.ArrayToStringSQLDate(DateStarts);
            string sPeriods = Utils.ArrayToString(Periods);
            string sMagnetTests = Utils.ArrayToString(MagnetTests);
            string sOneDays = Utils.ArrayToString(OneDays);

            int sql_err_c = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmUpdateTasks;
                    command.Parameters[StringDecryptor.GetString(-1711327158)].Value = sIds;
                    command.Parameters[StringDecryptor.GetString(-1711326334)].Value = sTaskParameters;
                    command.Parameters[StringDecryptor.GetString(-1711327164)].Value = sTaskActiveStates;
                    command.Parameters[StringDecryptor.GetString(-1711326282)].Value = sDateStarts;
                    command.Parameters[StringDecryptor.GetString(-1711326299)].Value = sPeriods;
                    command.Parameters[StringDecryptor.GetString(-1711326377)].Value = sMagnetTests;
                    command.Parameters[StringDecryptor.GetString(-1711326395)].Value = sOneDays;

                    // The result is parsed through ToString and bool.Parse, as in UpdateDevice.
                    return bool.Parse((command.ExecuteScalar()).ToString());
                }
                catch (NpgsqlException er)
                {
                    // код состояния ошибки в рамках SQL:
                    if (IsLostConnection(er))
                    {
                        Logger.AddMessage(er);
                        sql_err_c++;
                        ReConnect();
                    }
                    else return false;
                }
            } while (BDConnection.State == ConnectionState.Open && sql_err_c < 3);
            return false;
        }
        #endregion

        #region Удаление  в таблички заданий запроса данных
        /// <summary>
        /// Deletes auto-report tasks by a joined id list. Returns the boolean scalar, or false on a
        /// non-connection database error or after three lost connections.
        /// </summary>
        public override bool DeleteAutoReportTask(int[] ids)
        {
            string sIds = Utils.ArrayToString(ids);
            int sql_err_c = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmDeleteAutoReportTask;
                    command.Parameters[StringDecryptor.GetString(-1711327053)].Value = sIds;

                    // The scalar is unboxed directly to bool, as in the other deletes.
                    return (bool)command.ExecuteScalar();
                }
                catch (NpgsqlException er)
                {
                    // код состояния ошибки в рамках SQL:
                    if (IsLostConnection(er))
                    {
                        Logger.AddMessage(er);
                        sql_err_c++;
                        ReConnect();
                    }
                    else return false;
                }
            } while (BDConnection.State == ConnectionState.Open && sql_err_c < 3);
            return false;
        }
        #endregion
        #endregion
    }
}
