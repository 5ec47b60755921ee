/*
 * Implements the connection, configuration, device, sensor and extra-property operations of a
 * PostgreSQL-backed configuration store as overrides of ConnectBDConfig. Most methods follow one
 * pattern. They point the shared command field at a command held in a cm... field and set its
 * parameters by names obtained from StringDecryptor.GetString. Then they either fill a table
 * through an ad... adapter field or read a single scalar. Array arguments are packed into single
 * strings with Utils.ArrayToString, and new ids come back as one string decoded by
 * Utils.StringToArray. In the retry loops, failures that IsLostConnection accepts are logged,
 * followed by ReConnect and retried, for at most three attempts; other database errors make the
 * method return null, false or -1.
 */
using System;
using System.Text;
using System.Data;
using Storgs;

using Npgsql;
using Logging;

namespace BDConfigTepl
{
    using Utils = Storgs.Utils;
    public partial class BDConnectPostGre1 : ConnectBDConfig
    {
        #region doptreb

        /// <summary>
        /// Reads the extra-property rows under parentId into a new DSResPlc.ResPlc table. It
        /// returns null on a non-connection server error or after three lost-connection attempts,
        /// so callers must tell null apart from an empty table.
        /// </summary>
        public override DSResPlc.ResPlcDataTable GetAdditionPlaceProperties(int parentId)
        {

            // A fresh typed dataset per call keeps rows from earlier calls out of the result; only
            // its ResPlc table is handed back.
            DSResPlc dsResPlc = new DSResPlc();
            ((NpgsqlParameter)((NpgsqlCommand)cmGetAdditionPlaceProperties).Parameters[StringDecryptor.GetString(-1711339191)]).Value = parentId;

            //заполняем датасет запроса
            {
                // The counter grows only on a lost connection. Trace: attempt fails, i=1,
                // reconnect; fails, i=2, reconnect; fails, i=3, and the check after the catch
                // stops the loop, so Fill runs at most three times.
                for (int i = 0; ; )
                {
                    try
                    {
                        // The parentId parameter is set once, before the loop, so each retry fills
                        // with the same value without setting it again.
                        adAdditionPlaceProperties.Fill(dsResPlc.ResPlc);

                        // Returning from inside try means the break check below runs only after a
                        // caught retryable failure.
                        return dsResPlc.ResPlc;

                    }
                    catch (NpgsqlException ex)
                    {
                        // An NpgsqlException that is not a PostgresException, or a PostgresException
                        // whose SqlState is empty, counts as a retryable connection failure. Any
                        // other server error ends the call with null and is neither logged nor
                        // retried.
                        if (IsLostConnection(ex))
                        {
                            // Logging comes before ReConnect so the failure is recorded whatever
                            // ReConnect then does.
                            Logger.AddMessage(ex);
                            // i counts failed attempts, not passes through the loop.
                            i++;
                            ReConnect();
                        }
                        else
                        {
                            return null;
                        }

                    }
                    // Also ends retries early when the connection is in any state other than Open
                    // after ReConnect. For example, if the first reconnect leaves it closed, the
                    // loop stops with i=1 after a single attempt.
                    if (BDConnection.State != ConnectionState.Open || i >= 3) break;
                }
            }

            // Reached only after the loop breaks, that is, after every permitted attempt lost the
            // connection.
            return null;
        }
        /// <summary>
        /// Reads one row's base64 data column from tab_device_tab and decodes it to bytes. It runs
        /// a command built on the spot with no retry loop, so any database, cast or decode error
        /// propagates to the caller.
        /// </summary>
        public override byte[] GetAdditionPlaceProperties_data(int pr_id)
        {
            // pr_id is an int, so the formatted SQL holds only its decimal digits. limit 1 keeps
            // at most one row even if dt_id repeats.
            string upd_q = String.Format(@"select data from tab_device_tab where dt_id = {0} limit 1", pr_id);
            NpgsqlCommand cm = new NpgsqlCommand(upd_q, (NpgsqlConnection)BDConnection);
            // CommandTimeout is in seconds, so the query may run for just over 17 minutes (1024 s)
            // before timing out.
            cm.CommandTimeout = 1024;
            //заполняем датасет запроса
            {
                NpgsqlDataAdapter da = new NpgsqlDataAdapter(cm);
                DataTable dst = new DataTable();
                da.Fill(dst);
                // No row for pr_id: defer to the base class implementation instead of returning an
                // empty array.
                if (dst.Rows.Count == 0)
                    return base.GetAdditionPlaceProperties_data(pr_id);
                // A SQL NULL in data arrives as DBNull, and this cast then throws
                // InvalidCastException.
                string data = (string)dst.Rows[0]["data"];
                // Data is kept as base64 text; for example "AQID" decodes to the bytes {1, 2, 3}.
                // Text that is not valid base64 throws FormatException.
                byte[] b = Convert.FromBase64String(data);
                return b;
            }
        }
        /// <summary>
        /// Updates extra properties in one round trip. Both arrays are converted by ReplaceBlankEntries
        /// and then packed into single strings, so ids[k] pairs with values[k] only if the two
        /// arrays have equal length and order.
        /// </summary>
        public override bool UpdateAdditionPlaceProperties(string[] ids, string[] values)
        {
            ReplaceBlankEntries(ref ids);
            ReplaceBlankEntries(ref values);
            string _ids = Utils.ArrayToString(ids);
            string _values = Utils.ArrayToString(values);


            {
                // Same three-attempt loop as GetAdditionPlaceProperties, but here the parameters
                // are set inside try, so every attempt, including the one after ReConnect, sets
                // them afresh.
                for (int i = 0; ; )
                {
                    try
                    {

                        // command is a field shared by the methods of this class. Each method
                        // reassigns it before use, so after a call it refers to whichever command
                        // ran last.
                        command = (NpgsqlCommand)cmUpdateAdditionPlaceProperties;

                        ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711339677)]).Value = _ids;
                        ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711339747)]).Value = _values;

                        //обновляем датасет
                        {
                            // ExecuteScalar yields the first column of the first row, or null when
                            // no row comes back.
                            object value = command.ExecuteScalar();
                            // Boolean.Parse accepts only "True" or "False" in any letter case,
                            // with surrounding white space. A null scalar throws
                            // NullReferenceException and other text throws FormatException;
                            // neither is caught by the NpgsqlException handler.
                            bool upd = Boolean.Parse(value.ToString());
                            return upd;
                        }
                    }
                    catch (NpgsqlException ex)
                    {
                        if (IsLostConnection(ex))
                        {
                            Logger.AddMessage(ex);
                            i++;
                            ReConnect();
                        }
                        else
                        {
                            // False here covers both a server-side false result and a
                            // non-connection server error.
                            return false;
                        }
                    }

                    if (BDConnection.State != ConnectionState.Open || i >= 3) break;
                }
            }

            return false;
        }
        /// <summary>
        /// Stores the bytes as base64 text through cmUpdate_data_tab, the form
        /// GetAdditionPlaceProperties_data decodes. A null array makes Convert.ToBase64String throw
        /// before any database work, and that exception reaches the caller.
        /// </summary>
        public override bool UpdateAdditionPlaceProperties_data(int pr_id, byte[] data)
        {
            string data_base64 = Convert.ToBase64String(data);
            {
                for (int i = 0; ; )
                {
                    try
                    {

                        command = (NpgsqlCommand)cmUpdate_data_tab;

                        ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711340294)]).Value = pr_id;
                        ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711340382)]).Value = data_base64;

                        //обновляем датасет
                        {
                            object value = command.ExecuteScalar();
                            // Parsed as in UpdateAdditionPlaceProperties: the scalar's text must
                            // read "True" or "False".
                            bool upd = Boolean.Parse(value.ToString());
                            return upd;
                        }
                    }
                    catch (NpgsqlException ex)
                    {
                        if (IsLostConnection(ex))
                        {
                            Logger.AddMessage(ex);
                            i++;
                            ReConnect();
                        }
                        else
                        {
                            return false;
                        }
                    }

                    // For example, if ReConnect after the first failure leaves the connection not
                    // Open, the loop stops with i=1 and false is returned.
                    if (BDConnection.State != ConnectionState.Open || i >= 3) break;
                }
            }

            return false;
        }
        /// <summary>
        /// Inserts extra properties under parentId and returns the new ids decoded from the scalar
        /// string. The outer catch turns any exception, from ReplaceBlankEntries, packing, the cast
        /// or StringToArray alike, into null.
        /// </summary>
        public override int[] InsertAdditionPlaceProperties(int parentId, string[] propertyIds, string[] propertyValues)
        {
            try
            {
                ReplaceBlankEntries(ref propertyIds);
                ReplaceBlankEntries(ref propertyValues);

                string _ids = Utils.ArrayToString(propertyIds);
                string _values = Utils.ArrayToString(propertyValues);

                // Parameters are bound once, outside the retry loop, so every retry re-executes
                // command with these same values.
                command = (NpgsqlCommand)cmInsertAdditionPlaceProperties;

                ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711339191)]).Value = parentId;
                ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711339747)]).Value = _values;
                ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711340399)]).Value = _ids;

                //обновляем датасет
                for (int i = 0; ; )
                {
                    try
                    {
                        // If the scalar is not a string, the cast below throws
                        // InvalidCastException; the outer handler catches it and the method
                        // returns null.
                        object value = command.ExecuteScalar();
                        string res = (string)value;
                        int[] ret = Utils.StringToArray(res);

                        return ret;
                    }
                    catch (NpgsqlException ex)
                    {
                        if (IsLostConnection(ex))
                        {
                            Logger.AddMessage(ex);
                            i++;
                            ReConnect();
                        }
                        else
                        {
                            // Non-connection server errors return null at once, without logging.
                            return null;
                        }
                    }

                    if (BDConnection.State != ConnectionState.Open || i >= 3) break;
                }
            }
            catch
            {
                return null;
            }

            // Reached when three attempts lost the connection or the connection did not reopen.
            return null;
        }
        /// <summary>
        /// Unlike the update methods, the ids are packed without ReplaceBlankEntries, so they go to the
        /// database unconverted.
        /// </summary>
        public override bool DelelteAdditionPlaceProperties(string[] ids)
        {
            string _ids = Utils.ArrayToString(ids);

            {
                for (int i = 0; ; )
                {
                    try
                    {

                        command = (NpgsqlCommand)cmDeleteAdditionPlaceProperties;

                        ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711339730)]).Value = _ids;


                        //обновляем датасет
                        {
                            object value = command.ExecuteScalar();
                            // Direct unboxing: the scalar must be a boxed bool. DBNull or any
                            // other type throws InvalidCastException, which the NpgsqlException
                            // handler does not catch.
                            bool upd = (bool)value;
                            return upd;
                        }
                    }
                    catch (NpgsqlException ex)
                    {
                        if (IsLostConnection(ex))
                        {
                            Logger.AddMessage(ex);
                            i++;
                            ReConnect();
                        }
                        else
                        {
                            return false;
                        }
                    }

                    if (BDConnection.State != ConnectionState.Open || i >= 3) break;
                }
            }

            return false;
        }
        /// <summary>
        /// Deletes the stored data for pr_id through cmDelete_data_tab and reports the command's
        /// boolean result. The id uses the same parameter lookup key as in
        /// UpdateAdditionPlaceProperties_data.
        /// </summary>
        public override bool DelelteAdditionPlaceProperties_data(int pr_id)
        {

            for (int i = 0; ; )
            {
                try
                {

                    command = (NpgsqlCommand)cmDelete_data_tab;

                    ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711340294)]).Value = pr_id;


                    //обновляем датасет
                    {
                        // The scalar must unbox as bool, as in DelelteAdditionPlaceProperties.
                        object value = command.ExecuteScalar();
                        bool upd = (bool)value;
                        return upd;
                    }
                }
                catch (NpgsqlException ex)
                {
                    if (IsLostConnection(ex))
                    {
                        Logger.AddMessage(ex);
                        i++;
                        ReConnect();
                    }
                    else
                    {
                        return false;
                    }
                }

                if (BDConnection.State != ConnectionState.Open || i >= 3) break;
            }

            return false;
        }
        //доп требования

        #endregion

        /// <summary>
        /// Запрос связи ПР
        /// </summary>
        /// <param name="pplc_id">Программируемый код ПР</param>
        public override DataTable GetConnect(int pplc_id)
        {
            // command is assigned once before the loop, while the two parameters are set again on
            // every attempt. starter_id here is a member of the class, since the method takes no
            // such argument.
            command = (NpgsqlCommand)cmGetConnect;


            {
                for (int i = 0; ; )
                {
                    try
                    {
                        ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711339191)]).Value = pplc_id;
                        ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711341191)]).Value = starter_id;

                        DataTable ret = new DataTable();
                        // Fill on an untyped DataTable builds its columns from the result set, so
                        // the column layout follows whatever the query returns.
                        adConnect.Fill(ret);
                        return ret;
                    }
                    catch (NpgsqlException ex)
                    {
                        if (IsLostConnection(ex))
                        {
                            Logger.AddMessage(ex);
                            i++;
                            ReConnect();
                        }
                        else
                        {
                            return null;
                        }

                    }
                    if (BDConnection.State != ConnectionState.Open || i >= 3) break;
                }
            }

            return null;
        }

        /// <summary>
        /// Вставка новой связи вместе с новой конфигурацией
        /// </summary>
        /// <param name="name"> Название связи</param>
        /// <param name="comment">Комментарий</param>
        /// <param name="type">Тип(Прямое, прмое упрощенное, удаленное)</param>
        /// <param name="assessmentId">ид ПР</param>
        /// <returns>pcon_id</returns>
        public override int InsertConnect(string name, string comment, int type, int assessmentId, bool mobile, int starter_id)
        {

            // Returns the new id from the scalar, or -1 from every failure path.
            for (int i = 0; ; )
            {
                try
                {

                    command = (NpgsqlCommand)cmInsertConnect;
                    ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711340759)]).Value = name;
                    ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711340763)]).Value = comment;
                    ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711341302)]).Value = type;
                    ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711339191)]).Value = assessmentId;
                    ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711341305)]).Value = mobile;
                    ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711341262)]).Value = starter_id;

                    // Parameters were set through command but execution goes through
                    // cmInsertConnect. Both name the same object after the reference cast above,
                    // so the values apply.
                    Object oj = cmInsertConnect.ExecuteScalar();
                    // Unboxing to int needs a 32-bit integer scalar. A bigint or null result
                    // throws, and that exception is not caught here.
                    return (int)oj;
                }
                catch (NpgsqlException ex)
                {
                    if (IsLostConnection(ex))
                    {
                        Logger.AddMessage(ex);
                        i++;
                        ReConnect();
                    }
                    else
                    {
                        return -1;
                    }
                }

                if (BDConnection.State != ConnectionState.Open || i >= 3) break;
            }

            return -1;
        }


        /// <summary>
        /// Deletes a connection by id and uses the same parameter lookup key that GetConfigConnect
        /// uses for pcon_id.
        /// </summary>
        public override bool DeleteConnect(int id)
        {
            for (int i = 0; ; )
            {
                try
                {
                    command = (NpgsqlCommand)cmDeleteConnect;
                    ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711325491)]).Value = id;

                    // The scalar must unbox as bool; any other type throws InvalidCastException to
                    // the caller.
                    return (bool)command.ExecuteScalar();
                }
                catch (NpgsqlException ex)
                {
                    if (IsLostConnection(ex))
                    {
                        Logger.AddMessage(ex);
                        i++;
                        ReConnect();
                    }
                    else
                    {
                        return false;
                    }
                }

                if (BDConnection.State != ConnectionState.Open || i >= 3) break;
            }

            return false;
        }

        /// <summary>
        /// Updates a connection with the same six values InsertConnect takes, plus its id.
        /// Parameters are set in a different order from InsertConnect, which does not matter
        /// because the indexer finds each one by name.
        /// </summary>
        public override bool UpdateConnect(int id, string name, string comment, int type, int assessmentId, bool mobile, int starter_id)
        {
            for (int i = 0; ; )
            {
                try
                {
                    command = (NpgsqlCommand)cmUpdateConnect;

                    ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711325491)]).Value = id;
                    ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711339191)]).Value = assessmentId;
                    ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711341302)]).Value = type;
                    ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711340763)]).Value = comment;
                    ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711340759)]).Value = name;
                    ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711341305)]).Value = mobile;
                    ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711341262)]).Value = starter_id;
                    Object oj = cmUpdateConnect.ExecuteScalar();
                    // Unlike the direct cast in InsertConnect, this goes through ToString and
                    // Boolean.Parse, so both a boolean scalar and the text "true" or "false" are
                    // accepted.
                    bool done = Boolean.Parse(oj.ToString());
                    return done;
                }
                catch (NpgsqlException ex)
                {
                    if (IsLostConnection(ex))
                    {
                        Logger.AddMessage(ex);
                        i++;
                        ReConnect();
                    }
                    else
                    {
                        return false;
                    }
                }

                if (BDConnection.State != ConnectionState.Open || i >= 3) break;
            }

            return false;
        }

        /// <summary>
        /// Запрос таблицы, хранящей конфигурацию устройств пр
        /// </summary>
        /// <param name="pcon_id">Код связи</param>
        public override DSResPlc.ResPlcDataTable GetConfigConnect(int pcon_id)
        {
            // As in GetConnect, command is set once and the parameter is reassigned on each
            // attempt.
            command = (NpgsqlCommand)cmGetConfigConnect;

            {
                for (int i = 0; ; )
                {
                    try
                    {

                        ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711325491)]).Value = pcon_id;

                        //заполняем датасет
                        {
                            DSResPlc ds = new DSResPlc();
                            // Filling the typed ResPlc table keeps the DSResPlc schema, so the
                            // result has the same type as GetAdditionPlaceProperties returns.
                            adConfigConnect.Fill(ds.ResPlc);
                            return ds.ResPlc;
                        }
                    }
                    catch (NpgsqlException ex)
                    {
                        if (IsLostConnection(ex))
                        {
                            Logger.AddMessage(ex);
                            i++;
                            ReConnect();
                        }
                        else
                        {
                            return null;
                        }
                    }

                    if (BDConnection.State != ConnectionState.Open || i >= 3) break;
                }
            }

            return null;
        }

        /// <summary>
        /// Inserts configuration rows from three parallel arrays, each packed separately. The k-th
        /// entries of parentIds, names and comments describe one row only if the arrays line up.
        /// Returns the new ids, or null.
        /// </summary>
        public override int[] InsertConfigConnect(int[] parentIds, string[] names, string[] comments)
        {
            // Only the string arrays go through ReplaceBlankEntries; parentIds is an int array and
            // is packed as is.
            ReplaceBlankEntries(ref names);
            ReplaceBlankEntries(ref comments);

            string _parentIds = Utils.ArrayToString(parentIds);
            string _names = Utils.ArrayToString(names);
            string _comments = Utils.ArrayToString(comments);

            {
                for (int i = 0; ; )
                {
                    try
                    {
                        command = (NpgsqlCommand)cmInsertConfigConnect;

                        ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711325491)]).Value = _parentIds;
                        ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711340759)]).Value = _names;
                        ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711340763)]).Value = _comments;
                        object value = command.ExecuteScalar();
                        // A DBNull scalar makes this cast throw InvalidCastException, which
                        // propagates. InsertAdditionPlaceProperties instead has an outer catch
                        // that returns null.
                        string res = (string)value;
                        int[] ret = Utils.StringToArray(res);
                        return ret;
                    }
                    catch (NpgsqlException ex)
                    {
                        if (IsLostConnection(ex))
                        {
                            Logger.AddMessage(ex);
                            i++;
                            ReConnect();
                        }
                        else
                        {
                            return null;
                        }
                    }

                    if (BDConnection.State != ConnectionState.Open || i >= 3) break;
                }
            }

            return null;
        }

        /// <summary>
        /// Deletes one configuration row by id and reports the boolean result of
        /// cmDeleteConfigConnect.
        /// </summary>
        public override bool DeleteConfigConnect(int id)
        {
            for (int i = 0; ; )
            {
                try
                {
                    command = (NpgsqlCommand)cmDeleteConfigConnect;

                    ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711325584)]).Value = id;

                    return (bool)command.ExecuteScalar();
                }
                catch (NpgsqlException ex)
                {
                    if (IsLostConnection(ex))
                    {
                        Logger.AddMessage(ex);
                        i++;
                        ReConnect();
                    }
                    else
                    {
                        return false;
                    }
                }

                if (BDConnection.State != ConnectionState.Open || i >= 3) break;
            }

            return false;
        }

        /// <summary>
        /// Deletes configuration properties through cmDeletePropConfConnect. The id uses the same
        /// lookup key that MoveConfigConnect uses for pConf_id.
        /// </summary>
        public override bool DeleteConfigConnectProperties(int id)
        {
            for (int i = 0; ; )
            {
                try
                {
                    command = (NpgsqlCommand)cmDeletePropConfConnect;

                    ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711325692)]).Value = id;

                    return (bool)command.ExecuteScalar();
                }
                catch (NpgsqlException ex)
                {
                    if (IsLostConnection(ex))
                    {
                        Logger.AddMessage(ex);
                        i++;
                        ReConnect();
                    }
                    else
                    {
                        return false;
                    }
                }

                if (BDConnection.State != ConnectionState.Open || i >= 3) break;
            }

            return false;
        }

        /// <summary>
        /// Updates the names and comments of configuration rows identified by packed ids. The three
        /// arrays must line up entry by entry, and only names and comments pass through
        /// ReplaceBlankEntries.
        /// </summary>
        public override bool UpdateConfigConnect(int[] ids, string[] names, string[] comments)
        {
            ReplaceBlankEntries(ref names);
            ReplaceBlankEntries(ref comments);

            string _ids = Utils.ArrayToString(ids);
            string _names = Utils.ArrayToString(names);
            string _comments = Utils.ArrayToString(comments);

            {
                for (int i = 0; ; )
                {
                    try
                    {

                        command = (NpgsqlCommand)cmUpdateConfigConnect;

                        ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711325584)]).Value = _ids;
                        ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711340759)]).Value = _names;
                        ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711340763)]).Value = _comments;


                        //обновляем датасет
                        {
                            object value = command.ExecuteScalar();
                            // Parsed from text as in the other update methods, so a scalar reading
                            // "false" returns false without any exception.
                            bool upd = Boolean.Parse(value.ToString());
                            return upd;
                        }
                    }
                    catch (NpgsqlException ex)
                    {
                        if (IsLostConnection(ex))
                        {
                            Logger.AddMessage(ex);
                            i++;
                            ReConnect();
                        }
                        else
                        {
                            return false;
                        }
                    }

                    if (BDConnection.State != ConnectionState.Open || i >= 3) break;
                }
            }

            return false;
        }
        /// <summary>
        /// Переместить устройство к другой связи
        /// </summary>
        public override bool MoveConfigConnect(int pConf_id, int pcon_id)
        {
            // Sets both ids on every attempt and returns the unboxed bool from
            // cmMoveConfigConnect. Lost connections get up to three attempts.
            for (int i = 0; ; )
            {
                try
                {
                    command = (NpgsqlCommand)cmMoveConfigConnect;

                    ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711325692)]).Value = pConf_id;
                    ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711325491)]).Value = pcon_id;

                    return (bool)command.ExecuteScalar();
                }
                catch (NpgsqlException ex)
                {
                    if (IsLostConnection(ex))
                    {
                        Logger.AddMessage(ex);
                        i++;
                        ReConnect();
                    }
                    else
                    {
                        return false;
                    }
                }

                if (BDConnection.State != ConnectionState.Open || i >= 3) break;
            }

            return false;
        }

        /// <summary>
        /// Only values go through ReplaceBlankEntries. Parents and types are int arrays and are packed
        /// straight away.
        /// </summary>
        public override int[] InsertConfigConnectProperties(int[] parents, string[] values, int[] types)
        {
            ReplaceBlankEntries(ref values);

            // Three packed strings whose k-th entries make one property: parent, value and type.
            string _parents = Utils.ArrayToString(parents);
            string _values = Utils.ArrayToString(values);
            string _types = Utils.ArrayToString(types);

            {
                for (int i = 0; ; )
                {
                    try
                    {

                        command = (NpgsqlCommand)cmInsertProperConnect;

                        ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711325584)]).Value = _parents;
                        ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711325202)]).Value = _values;
                        ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711340737)]).Value = _types;


                        //обновляем датасет
                        {
                            object value = command.ExecuteScalar();
                            // As in InsertConfigConnect, this cast of a DBNull scalar throws and
                            // is not turned into null.
                            string res = (string)value;
                            int[] ret = Utils.StringToArray(res);

                            return ret;
                        }
                    }
                    catch (NpgsqlException ex)
                    {
                        if (IsLostConnection(ex))
                        {
                            Logger.AddMessage(ex);
                            i++;
                            ReConnect();
                        }
                        else
                        {
                            return null;
                        }
                    }

                    if (BDConnection.State != ConnectionState.Open || i >= 3) break;
                }
            }

            return null;
        }

        /// <summary>
        /// Updates property values by id; the two arrays pair up by position, and values alone pass
        /// through ReplaceBlankEntries.
        /// </summary>
        public override bool UpdateConfigConnectProperties(int[] ids, string[] values)
        {
            ReplaceBlankEntries(ref values);

            string _ids = Utils.ArrayToString(ids);
            string _values = Utils.ArrayToString(values);

            {
                for (int i = 0; ; )
                {
                    try
                    {

                        command = (NpgsqlCommand)cmUpdateProperConnect;

                        ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711339730)]).Value = _ids;
                        ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711325202)]).Value = _values;

                        //обновляем датасет
                        {
                            object value = command.ExecuteScalar();
                            // Accepts any scalar whose text is "True" or "False"; anything else
                            // throws FormatException to the caller.
                            bool upd = Boolean.Parse(value.ToString());
                            return upd;
                        }
                    }
                    catch (NpgsqlException ex)
                    {
                        if (IsLostConnection(ex))
                        {
                            Logger.AddMessage(ex);
                            i++;
                            ReConnect();
                        }
                        else
                        {
                            return false;
                        }
                    }

                    if (BDConnection.State != ConnectionState.Open || i >= 3) break;
                }
            }

            return false;
        }

        /// <summary>
        /// Fills a typed DSDevice.Device table for one assessment and configuration pair. Returns
        /// null on a server error or after three lost-connection attempts.
        /// </summary>
        public override DSDevice.DeviceDataTable GetDevice(int pplc_id, int pConf_id)
        {
            command = (NpgsqlCommand)cmGetDevice;

            {
                for (int i = 0; ; )
                {
                    try
                    {

                        ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711339191)]).Value = pplc_id;
                        ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711325584)]).Value = pConf_id;

                        //заполняем датасет
                        {
                            DSDevice ds = new DSDevice();
                            adDevice.Fill(ds.Device);
                            return ds.Device;
                        }
                    }
                    catch (NpgsqlException ex)
                    {
                        if (IsLostConnection(ex))
                        {
                            Logger.AddMessage(ex);
                            i++;
                            ReConnect();
                        }
                        else
                        {
                            return null;
                        }
                    }

                    if (BDConnection.State != ConnectionState.Open || i >= 3) break;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns sensor-like rows as an untyped DataTable. A negative plc_id runs a query built
        /// on the spot over three sources; a non-negative one goes through cmGetSensorPlc and
        /// adSensorPlc.
        /// </summary>
        public override DataTable GetSensor(int plc_id)
        {
            for (int i = 0; ; )
            {
                try
                {
                    DataTable dt = new DataTable();
                    // Any negative value takes this branch, not just -1. The value itself is not
                    // used: the query has no WHERE clause and returns rows for every plc.
                    if (plc_id < 0)
                    {
                        // Each branch of the union all yields the same 21 columns and pads the
                        // ones it lacks with typed NULLs. PostgreSQL takes column names from this
                        // first branch, so sensor and TR rows appear under names such as
                        // parameter_name and tr_code, with parameter_type tagging the row kind.
                        System.Text.StringBuilder sb = new System.Text.StringBuilder(@"select   tab_device.td_id,    tab_device.dev_code,    tab_device.td_plc_plc_id,    tab_device.td_type,    tab_device_type.td_name,    tab_device.td_configuration,    tab_device.td_net_address,    tab_device.td_comment,    tab_device.td_link_device_id,    'Link_device'::text AS parameter_type,    NULL::text AS plc_code,    NULL::text AS parameter_name,    NULL::integer AS parameter_number,    NULL::integer AS parameter_precision,    NULL::integer AS parameter_size_byte,    NULL::integer AS base_type,    NULL::character varying(20) AS base_type_name,    NULL::boolean AS usable_for_arh,    NULL::boolean AS usable_for_archives,    NULL::text AS tr_code,    NULL::integer AS tr_addres");
                        sb.AppendLine();
                        sb.AppendLine(@"from tab_device");
                        // These left joins add no selected columns but can repeat rows. For
                        // example, a device that matches two rows of tab_oivk_systems_link_pa, by
                        // plc or by link device, appears twice.
                        sb.AppendLine(@"left join tab_device_link on tab_device.td_link_device_id=tab_device_link.id_device");
                        sb.AppendLine(@"left join tab_device_type on tab_device_type.td_code=tab_device.td_type");
                        sb.AppendLine(@"left join tab_assessments on tab_device.td_plc_plc_id= tab_assessments.plc_id");
                        sb.AppendLine(@"left join tab_oivk_systems_link_pa on (tab_device.td_plc_plc_id= tab_oivk_systems_link_pa.plc_id) or (tab_device.td_link_device_id=tab_oivk_systems_link_pa.link_device_id)");
                        // union all keeps duplicate rows both within and across branches.
                        sb.AppendLine(@"union all");
                        // arhive fills both usable_for_arh and usable_for_archives for PLC
                        // variables; the TR branch below does the same.
                        sb.AppendLine(@"select  null::integer,    NULL::character varying(12),    NULL::integer,    NULL::integer,    NULL::text,    NULL::integer,    NULL::character varying(50),    sp_comment,      NULL::integer,    'PLC Var'::text,    plc_code,        sp_name,       sp_address,       sp_precision,     sp_data_size,    param_type,          NULL::character varying(20) AS base_type_name,    arhive,      arhive,      NULL::text,    NULL::integer");
                        sb.AppendLine(@"from tab_sensorplc");
                        sb.AppendLine(@"left join tab_assessments on tab_sensorplc.plc_id= tab_assessments.plc_id");
                        sb.AppendLine(@"left join tab_oivk_systems_link_pa on tab_sensorplc.plc_id= tab_oivk_systems_link_pa.plc_id");
                        sb.AppendLine(@"union all");
                        sb.AppendLine(@"select NULL::integer, NULL::character varying(12), NULL::integer, NULL::integer, NULL::text, NULL::integer,     NULL::character varying(50), tr_comment,NULL::integer,'TR'::text,NULL::text, tr_name,tr_address,tr_precision,tr_data_size,param_type,    NULL::character varying(20) AS base_type_name,arhive,arhive,tr_code,NULL::integer");
                        sb.AppendLine(@"from tab_trcode tre");
                        sb.AppendLine(@"left join tab_assessments on tre.plc_id= tab_assessments.plc_id");
                        sb.AppendLine(@"left join tab_oivk_systems_link_pa on tre.plc_id= tab_oivk_systems_link_pa.plc_id");
                        // The shared command field now holds this command built on the spot; a new
                        // one is created on every attempt, including retries.
                        command = new NpgsqlCommand(sb.ToString(), (NpgsqlConnection)BDConnection);
                        // Timeout in seconds, the same value as in
                        // GetAdditionPlaceProperties_data.
                        command.CommandTimeout = 1024;
                        //заполняем датасет
                        NpgsqlDataAdapter str = new NpgsqlDataAdapter(command);
                        str.Fill(dt);
                        return dt;
                    }
                    else
                    {
                        // Parameterized path: only this branch depends on the value of plc_id.
                        command = (NpgsqlCommand)cmGetSensorPlc;

                        ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711339191)]).Value = plc_id;

                        //заполняем датасет
                        adSensorPlc.Fill(dt);
                        return dt;
                    }
                }
                catch (NpgsqlException ex)
                {
                    if (IsLostConnection(ex))
                    {
                        Logger.AddMessage(ex);
                        i++;
                        ReConnect();
                    }
                    else
                    {
                        return null;
                    }
                }

                if (BDConnection.State != ConnectionState.Open || i >= 3) break;
            }

            return null;
        }

        /// <summary>
        /// Inserts devices from five parallel arrays whose k-th entries describe one device, and
        /// returns the new ids decoded from the scalar string, or null.
        /// </summary>
        public override int[] InsertDevice(int[] types, int[] configurations, string[] netAddresses, string[] commnets, int[] assessments)
        {
            // Only the two string arrays pass through ReplaceBlankEntries; the int arrays are
            // packed directly.
            ReplaceBlankEntries(ref netAddresses);
            ReplaceBlankEntries(ref commnets);

            string _types = Utils.ArrayToString(types);
            string _configurations = Utils.ArrayToString(configurations);
            string _netAddresses = Utils.ArrayToString(netAddresses);
            string _commnets = Utils.ArrayToString(commnets);
            string _assessments = Utils.ArrayToString(assessments);
            {
                for (int i = 0; ; )
                {
                    try
                    {

                        command = (NpgsqlCommand)cmInsertDevice;

                        ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711340068)]).Value = _types;
                        ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711325584)]).Value = _configurations;
                        ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711325340)]).Value = _netAddresses;
                        ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711340763)]).Value = _commnets;
                        ((NpgsqlParameter)command.Parameters[StringDecryptor.GetString(-1711339191)]).Value = _assessments;

                        //обновляем датасет
                        {
                            object value = command.ExecuteScalar();
                            // A DBNull scalar makes this cast throw; that exception is not caught
                            // by the NpgsqlException handler.
                            string res = (string)value;
                            int[] ret = Utils.StringToArray(res);
                            return ret;
                        }
                    }
                    catch (NpgsqlException ex)
                    {
                        if (IsLostConnection(ex))
                        {
                            Logger.AddMessage(ex);
                            i++;
                            ReConnect();
                        }
                        else
                        {
                            return null;
                        }
                    }

                    if (BDConnection.State != ConnectionState.Open || i >= 3) break;
                }
            }

            return null;
        }

        /// <summary>
        /// Records a device clock reading next to the server time for dev_id. It returns nothing,
        /// so a failed insert is visible only in the log; after three failed attempts, or an
        /// earlier break, it simply returns.
        /// </summary>
        public override void InsertDeviceTimeDiff(int dev_id, DateTime dev_time, DateTime server_time)
        {
            // ArhLocker is held for the whole retry sequence, ReConnect included, so any other
            // code that locks ArhLocker waits until this insert finishes or gives up.
            lock (ArhLocker)
            {
                for (int i = 0; ; )
                {
                    try
                    {
                        command = (NpgsqlCommand)cmInsertDeviceTimeDiff;
                        // The parameters are reached through the plain collection indexer without
                        // the NpgsqlParameter cast used elsewhere; the lookup is still by name.
                        command.Parameters[StringDecryptor.GetString(-1711325389)].Value = dev_id;
                        command.Parameters[StringDecryptor.GetString(-1711326071)].Value = dev_time;
                        command.Parameters[StringDecryptor.GetString(-1711326023)].Value = server_time;
                        // ExecuteNonQuery discards the row count, so an insert that affects no row
                        // still counts as success.
                        command.ExecuteNonQuery();
                        return;
                    }
                    catch (Exception ex)
                    {
                        // Every exception, not only a lost connection, is logged, counted and
                        // followed by ReConnect. A constraint violation, for example, is retried
                        // until i reaches 3.
                        Logger.AddMessage(ex);
                        i++;
                        ReConnect();
                    }

                    // Same exit rule as the other loops: stop after three failures or as soon as
                    // the connection is not Open.
                    if (BDConnection.State != ConnectionState.Open || i >= 3) break;
                }
            }
        }
    }
}
