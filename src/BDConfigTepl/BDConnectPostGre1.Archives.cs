/*
 * Implements archive, journal, contingency, read-error and USPD storage for BDConnectPostGre1 on
 * PostgreSQL through Npgsql. Most methods either fill a prepared command held in a field
 * (cmInsertArh, cmGetJournal and others) or build SQL text with string.Format, then run it. Each
 * run sits inside a retry loop: an NpgsqlException that IsLostConnection recognises is logged,
 * ReConnect is called, and the call is tried again, up to three attempts in all. Archive,
 * contingency and read-error methods hold ArhLocker, because they share the cmd and command fields
 * and the single dbConnection. The USPD methods use the same command field but do not take
 * ArhLocker. Failures are reported as false, null, -1 or a DateTime with zero ticks rather than as
 * exceptions, though some exceptions still reach the caller.
 */
using System;
using System.Collections;
using System.Data;
using Npgsql;
using Logging;
using Storgs;
using System.Globalization;

namespace BDConfigTepl
{
    using Utils = Storgs.Utils;
    public partial class BDConnectPostGre1 : ConnectBDConfig
    {
        #region Архивы
        /// <summary>
        /// Writes one archive value through the prepared cmInsertArh, assigned to the shared cmd
        /// field, so ArhLocker is held from parameter setup through execution. Any exception,
        /// including a lost connection, returns false at once, with no logging, reconnect or retry.
        /// </summary>
        public override bool InsertArhiv(DateTime pdatevalue, double pdatavalue, int ptyp_arh, int ppr_id)
        {
            lock (ArhLocker)
            {
                try
                {
                    cmd = (NpgsqlCommand)cmInsertArh;
                    // Parameters are looked up by name, so each name here must match a parameter
                    // defined on cmInsertArh; a missing name throws and ends in the catch below,
                    // which returns false.
                    cmd.Parameters[StringDecryptor.GetString(-1711327214)].Value = pdatevalue;
                    cmd.Parameters[StringDecryptor.GetString(-1711327231)].Value = pdatavalue;
                    cmd.Parameters[StringDecryptor.GetString(-1711326193)].Value = ptyp_arh;
                    cmd.Parameters[StringDecryptor.GetString(-1711339730)].Value = ppr_id;
                    cmd.ExecuteNonQuery();
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Overload that also passes tp_dat and builds the statement text itself instead of using a
        /// prepared command. Unlike the four-argument overload, it retries when the connection is
        /// lost.
        /// </summary>
        public override bool InsertArhiv(DateTime pdatevalue, double pdatavalue, int ptyp_arh, int ppr_id, int tp_dat)
        {
            lock (ArhLocker)
            {
                try
                {
                    string s = string.Empty;
                    // Passing double.MinValue selects the format that takes no value argument, so
                    // the row is written without pdatavalue in the text. Any other value is
                    // formatted with InvariantCulture, so 12.5 becomes "12.5" and not "12,5" under
                    // a culture with a comma separator, and the SQL text reads the same on every
                    // machine.
                    if (pdatavalue == double.MinValue)
                    s = string.Format(StringDecryptor.GetString(-1711332230), ptyp_arh, ppr_id, pdatevalue.ToString(StringDecryptor.GetString(-1711331884)), tp_dat);
                    else
                    s = string.Format(StringDecryptor.GetString(-1711331845), pdatavalue.ToString(CultureInfo.InvariantCulture), ptyp_arh, ppr_id, pdatevalue.ToString(StringDecryptor.GetString(-1711331884)), tp_dat);
                    // r counts lost-connection retries. Trace: attempt 1 fails, r=1, ReConnect;
                    // attempt 2 fails, r=2; attempt 3 fails, r=3, the condition is false and the
                    // method returns false. That is at most three executions.
                    int r = 0;
                    // This local cmd hides the shared cmd field, so this overload neither reads
                    // nor overwrites the command other methods keep there.
                    NpgsqlCommand cmd = new NpgsqlCommand(s, (NpgsqlConnection)dbConnection);
                    do
                    {
                        try
                        {
                            cmd.ExecuteNonQuery();
                            return true;
                        }
                        catch (NpgsqlException qq)
                        {
                            // Only errors that IsLostConnection accepts are retried. Any other
                            // NpgsqlException returns false immediately, without logging.
                            if (IsLostConnection(qq))
                            {
                                Logger.AddMessage(qq);
                                r++;
                                ReConnect();
                            }
                            else
                                return false;
                        }
                    } while (BDConnection.State == ConnectionState.Open && r < 3);
                    return false;
                }
                catch
                {
                    // Catches exceptions outside the inner loop, such as a failure in
                    // string.Format or in building the command, and turns them into false.
                    return false;
                }
            }
        }

        /// <summary>
        /// Sends a whole series for one parameter and archive type in a single call: the dates and
        /// values are each flattened into one string and bound to cmInsertArhs.
        /// </summary>
        public override bool InsertArhivs(string[] pdatevalues, string[] pdatavalues, int ptyp_arh, int ppr_id)
        {
            // Entries are compared after trimming and overwritten in place. Because arrays are
            // reference types, the caller sees the replaced elements after the call.
            for (int i = 0; i < pdatavalues.Length; i++)
            {
                if (pdatavalues[i].Trim() == StringDecryptor.GetString(-1711332031))
                    pdatavalues[i] = StringDecryptor.GetString(-1711331970);
            }
            // Passed by ref, so ReplaceBlankEntries may swap in a new array. Since InsertArhivs
            // received its arrays by value, such a swap changes only these local variables, not
            // the caller's.
            ReplaceBlankEntries(ref pdatevalues);
            ReplaceBlankEntries(ref pdatavalues);
            int r;
            // Both strings are built before taking ArhLocker, so the conversion does not hold the
            // lock. The two arrays are not checked for equal length anywhere here.
            string tstr = Utils.ArrayToString(pdatevalues);
            string par = Utils.ArrayToString(pdatavalues);
            lock (ArhLocker)
            {
                r = 0;
                // This loop retries after any exception, not only lost connections. It tests only
                // the counter, not the connection state, so three attempts run even if ReConnect
                // leaves the connection closed.
                do
                {
                    try
                    {
                        cmd = (NpgsqlCommand)cmInsertArhs;
                        cmd.Parameters[StringDecryptor.GetString(-1711326756)].Value = tstr;
                        cmd.Parameters[StringDecryptor.GetString(-1711326769)].Value = par;
                        cmd.Parameters[StringDecryptor.GetString(-1711326193)].Value = ptyp_arh;
                        cmd.Parameters[StringDecryptor.GetString(-1711339730)].Value = ppr_id;
                        cmd.ExecuteNonQuery();
                        return true;
                    }
                    catch (Exception E)
                    {
                        // Only the exception message is logged, not the full exception object as
                        // in the other methods.
                        Logger.AddMessage(StringDecryptor.GetString(-1711331980) + E.Message);
                        r++;
                        ReConnect();
                    }
                } while (r < 3);
                return false;
            }
        }

        /// <summary>
        /// Prepares data the same way as InsertArhivs but runs cmUpdateArchives, whose parameter
        /// names differ from the insert's. Errors are logged through Logger.Error, and the retry
        /// loop also stops once the connection is not open.
        /// </summary>
        public override bool UpdateArhivs(string[] pdatevalues, string[] pdatavalues, int ptyp_arh, int ppr_id)
        {
            for (int i = 0; i < pdatavalues.Length; i++)
            {
                // The same in-place replacement as in InsertArhivs, so the caller's pdatavalues
                // array is modified here too.
                if (pdatavalues[i].Trim() == StringDecryptor.GetString(-1711332031))
                    pdatavalues[i] = StringDecryptor.GetString(-1711331970);
            }
            ReplaceBlankEntries(ref pdatevalues);
            ReplaceBlankEntries(ref pdatavalues);
            int r;
            string tstr = Utils.ArrayToString(pdatevalues);
            string par = Utils.ArrayToString(pdatavalues);
            lock (ArhLocker)
            {
                r = 0;
                do
                {
                    try
                    {
                        cmd = (NpgsqlCommand)cmUpdateArchives;
                        cmd.Parameters[StringDecryptor.GetString(-1711326810)].Value = tstr;
                        cmd.Parameters[StringDecryptor.GetString(-1711326892)].Value = par;
                        cmd.Parameters[StringDecryptor.GetString(-1711326855)].Value = ptyp_arh;
                        cmd.Parameters[StringDecryptor.GetString(-1711326866)].Value = ppr_id;
                        cmd.ExecuteNonQuery();
                        return true;
                    }
                    catch (Exception E)
                    {
                        Logger.Error(StringDecryptor.GetString(-1711332075) + E.Message);
                        r++;
                        ReConnect();
                    }
                } while (BDConnection.State == ConnectionState.Open && r < 3);
                return false;
            }
        }

        /// <summary>
        /// Чтение из Архива
        /// Выборка данных из таблицы Архива по заданными параметрам
        /// </summary>
        /// <param name="prp_ids">Массив с параметрами Фундаментов</param>
        /// <param name="typ_arh">Тип Архива</param>
        /// <param name="dateBegin">Дата и время с</param>
        /// <param name="dateEnd">Дата и время по</param>
        /// <returns>Table</returns>
        public override DSParamValMany GetArhivMany(int[] prp_ids, int typ_arh, DateTime dateBegin, DateTime dateEnd)
        {
            // Reads archive rows for several parameter ids at once into the Tabb table of a new
            // DSParamValMany. It returns the whole dataset, or null on failure.
            lock (ArhLocker)
            {
                // The id array goes to the server as a single string parameter, not as one query
                // per id.
                string tstr = Utils.ArrayToString(prp_ids);
                command = (NpgsqlCommand)cmGetArhivMany;
                command.Parameters[StringDecryptor.GetString(-1711339730)].Value = tstr;
                command.Parameters[StringDecryptor.GetString(-1711336441)].Value = typ_arh;
                command.Parameters[StringDecryptor.GetString(-1711326820)].Value = dateBegin;
                command.Parameters[StringDecryptor.GetString(-1711326840)].Value = dateEnd;
                // The adapter and dataset are created once, before the loop, so every retry fills
                // the same ds.Tabb table through the same shared command.
                NpgsqlDataAdapter da = new NpgsqlDataAdapter(command);
                DSParamValMany ds = new DSParamValMany();
                int i = 0;
                do
                {
                    try
                    {
                        // On success the filled dataset is returned. A non-connection
                        // NpgsqlException returns null without logging, so callers must test for
                        // null.
                        da.Fill(ds.Tabb);
                        return ds;
                    }
                    catch (NpgsqlException e)
                    {
                        if (IsLostConnection(e))
                        {
                            Logger.AddMessage(e);
                            i++;
                            ReConnect();
                        }
                        else
                            return null;
                    }
                } while (BDConnection.State == ConnectionState.Open && i<3);
                return null;
            }
        }

        /// <summary>
        /// Чтение из Архива
        /// Выборка данных из таблицы Архива по заданными параметрам
        /// </summary>
        /// <param name="prp_ids">Массив с параметрами Фундаментов</param>
        /// <param name="dateBegin">Дата и время с</param>
        /// <param name="dateEnd">Дата и время по</param>
        /// <returns>Table</returns>
        public override DataTable GetJournalMany(int[] prp_ids, DateTime dateBegin, DateTime dateEnd)
        {
            // Same pattern as GetArhivMany, but runs cmGetJournal with only the ids and the date
            // range, and fills a plain DataTable.
            lock (ArhLocker)
            {
                string tstr = Utils.ArrayToString(prp_ids);
                command = (NpgsqlCommand)cmGetJournal;
                command.Parameters[StringDecryptor.GetString(-1711339730)].Value = tstr;
                command.Parameters[StringDecryptor.GetString(-1711326152)].Value = dateBegin;
                command.Parameters[StringDecryptor.GetString(-1711326162)].Value = dateEnd;
                NpgsqlDataAdapter da = new NpgsqlDataAdapter(command);
                DataTable ds = new DataTable();
                int i = 0;
                do
                {
                    try
                    {
                        da.Fill(ds);
                        return ds;
                    }
                    catch (NpgsqlException e)
                    {
                        if (IsLostConnection(e))
                        {
                            Logger.AddMessage(e);
                            i++;
                            ReConnect();
                        }
                        else
                            return null;
                    }
                } while (BDConnection.State == ConnectionState.Open && i<3);
                return null;
            }
        }

        /// <summary>
        /// Чтение из Архива
        /// Выборка данных из таблицы Архива по заданными параметрам
        /// </summary>
        /// <param name="prp_id">Параметры фундамента</param>
        /// <param name="typ_arh">Тип Архива</param>
        /// <param name="dateBegin">Дата и время с</param>
        /// <param name="dateEnd">Дата и время по</param>
        /// <returns></returns>
        public override DataTable GetArhiv(int prp_id, int typ_arh, DateTime dateBegin, DateTime dateEnd)
        {
            lock (ArhLocker)
            {
                // Builds the query text with prp_id, typ_arh and both dates written into the
                // string itself. The dates use the same format pattern as the text-built
                // InsertArhiv overload.
                string sql = string.Format(StringDecryptor.GetString(-1711332642), prp_id, typ_arh, dateBegin.ToString(StringDecryptor.GetString(-1711331884)), dateEnd.ToString(StringDecryptor.GetString(-1711331884)));
                // The cmGetArhiv field is replaced with a new command on every call, because the
                // SQL text changes with the arguments.
                cmGetArhiv = new NpgsqlCommand(sql, (NpgsqlConnection)dbConnection);
                NpgsqlDataAdapter da = new NpgsqlDataAdapter((NpgsqlCommand)cmGetArhiv);
                DataTable ds = new DataTable();
                int i = 0;
                do
                {
                    try
                    {
                        da.Fill(ds);
                        return ds;
                    }
                    catch (NpgsqlException e)
                    {
                        if (IsLostConnection(e))
                        {
                            Logger.AddMessage(e);
                            i++;
                            ReConnect();
                        }
                        else
                            return null;
                    }
                } while (BDConnection.State == ConnectionState.Open && i<3);
                return null;
            }
        }

        /// <summary>
        /// Метод удаления данных из таблицы Архива за период.
        /// </summary>
        /// <param name="prp_ids">Свойства массива измеряемых параметров</param>
        /// <param name="typ_arh">Свойства типов архива</param>
        /// <param name="dateBegin">Дата и время С</param>
        /// <param name="dateEnd">Дата и время По</param>
        /// <returns></returns>
        public override bool DeleteArhivs(int[] prp_ids, int[] typ_arh, DateTime dateBegin, DateTime dateEnd)
        {
            // Deletes archive rows for every combination given by the two id arrays within the
            // date range. The outcome comes from a boolean the command returns, not from a row
            // count.
            lock (ArhLocker)
            {
                // Both arrays are flattened to strings for single parameters, as in the other
                // multi-id methods.
                string arr_prp = Utils.ArrayToString(prp_ids);
                string arr_typ = Utils.ArrayToString(typ_arh);
                command = (NpgsqlCommand)cmDeleteArhivs;
                command.Parameters[StringDecryptor.GetString(-1711326915)].Value = arr_prp;
                command.Parameters[StringDecryptor.GetString(-1711326941)].Value = arr_typ;
                command.Parameters[StringDecryptor.GetString(-1711327529)].Value = dateBegin;
                command.Parameters[StringDecryptor.GetString(-1711327546)].Value = dateEnd;
                int i = 0;
                do
                {
                    try
                    {
                        // The scalar result is unboxed to bool. A non-boolean result throws
                        // InvalidCastException, which is not an NpgsqlException, so it escapes
                        // this method instead of becoming false.
                        bool res = (bool)command.ExecuteScalar();
                        return res;
                    }
                    catch (NpgsqlException e)
                    {
                        if (IsLostConnection(e))
                        {
                            Logger.AddMessage(e);
                            i++;
                            ReConnect();
                        }
                        else
                            return false;
                    }
                } while (BDConnection.State == ConnectionState.Open && i<3);
                return false;
            }
        }

        /// <summary>
        /// Runs cmCorrectArhivs once with the id, start time and delta. There is no try, retry or
        /// result, so any exception, including a lost connection, goes straight to the caller.
        /// </summary>
        public override void CorrectArhiv(int prp_id, DateTime dateStart, double delta)
        {
            lock (ArhLocker)
            {
                command = (NpgsqlCommand)cmCorrectArhivs;
                command.Parameters[StringDecryptor.GetString(-1711336200)].Value = prp_id;
                command.Parameters[StringDecryptor.GetString(-1711327598)].Value = dateStart;
                command.Parameters[StringDecryptor.GetString(-1711327614)].Value = delta;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns one of three kinds of result. It is the stored last date when the scalar is a
        /// DateTime, 1 January 2000 when the scalar is anything else, such as DBNull for an empty
        /// result, and a DateTime with zero ticks on failure, which GetLastDates treats as an
        /// error.
        /// </summary>
        private DateTime ReadLastDate(int prp_id, int typ_arh)
        {
            lock (ArhLocker)
            {
                try
                {
                    // Parameters are set only here. The retry loop in the catch block re-executes
                    // cmGetLastDate with the values already stored in it.
                    cmGetLastDate.Parameters[StringDecryptor.GetString(-1711339794)].Value = prp_id;
                    cmGetLastDate.Parameters[StringDecryptor.GetString(-1711326193)].Value = typ_arh;
                    object value1 = cmGetLastDate.ExecuteScalar();
                    // Checking the runtime type rather than casting lets DBNull fall through to
                    // the fixed fallback date instead of throwing.
                    if (value1.GetType() == typeof(DateTime))
                    {
                        Logger.AddMessage(string.Format(StringDecryptor.GetString(-1711332689), prp_id, typ_arh, (DateTime)value1));
                        return (DateTime)value1;
                    }
                    else
                    {
                        Logger.AddMessage(string.Format(StringDecryptor.GetString(-1711332689), prp_id, typ_arh, new DateTime(2000, 1, 1, 0, 0, 0, 0)));
                        return new DateTime(2000, 1, 1, 0, 0, 0, 0);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the first attempt, not only a lost connection, is logged
                    // with the id and archive type and leads into the retry loop.
                    Logger.AddMessage(StringDecryptor.GetString(-1711332748) + prp_id.ToString() + StringDecryptor.GetString(-1711332850) + typ_arh.ToString());
                    Logger.AddMessage(ex);
                    int i = 0;
                    // Inside this loop only NpgsqlException is caught. A lost connection costs one
                    // retry, and any other Npgsql error returns the zero-tick failure value.
                    do
                    {
                        try
                        {
                            object value1 = cmGetLastDate.ExecuteScalar();
                            if (value1.GetType() == typeof(DateTime))
                            {
                                Logger.AddMessage(string.Format(StringDecryptor.GetString(-1711332689), prp_id, typ_arh, (DateTime)value1));
                                return (DateTime)value1;
                            }
                            else
                            {
                                Logger.AddMessage(string.Format(StringDecryptor.GetString(-1711332689), prp_id, typ_arh, new DateTime(2000, 1, 1, 0, 0, 0, 0)));
                                return new DateTime(2000, 1, 1, 0, 0, 0, 0);
                            }
                        }
                        catch (NpgsqlException pe)
                        {
                            Logger.AddMessage(pe);
                            if (IsLostConnection(pe))
                            {
                                i++;
                                ReConnect();
                            }
                            else
                                return new DateTime(0);
                        }
                    } while (BDConnection.State == ConnectionState.Open && i<3);
                    // Reached after three lost connections or when the connection is no longer
                    // open. DateTime(0) has Ticks == 0, which is the failure marker GetLastDates
                    // tests for.
                    return new DateTime(0);
                }
            }
        }

        /// <summary>
        /// Reads the last archive date for each id in turn, keeping the order of pr_ids in the
        /// result. A null array returns null, and an empty array returns an empty array.
        /// </summary>
        public override DateTime[] GetLastDates(int[] pr_ids, int typ_arh)
        {
            if (pr_ids == null)
                return null;
            DateTime[] dates = new DateTime[pr_ids.Length];
            for (int i = 0; i < pr_ids.Length; i++)
            {
                // ReadLastDate takes ArhLocker again while it is held here. C# lock is reentrant
                // for the same thread, so this nesting does not block.
                lock (ArhLocker)
                {
                    DateTime date = ReadLastDate(pr_ids[i], typ_arh);
                    // A single failure discards all results. With ids {5, 7, 9}, a failure on 7
                    // returns null, and 9 is never read.
                    if (date.Ticks == 0)
                        return null;
                    dates[i] = date;
                }
            }
            return dates;
        }
        /// <summary>
        /// Journal counterpart of ReadLastDate, but it uses the shared cmd field. Although the
        /// return type is nullable, every path returns a value; failure is a zero-tick DateTime,
        /// and an empty result gives 1 January 2000.
        /// </summary>
        public override DateTime? GetLastDataJrn(int ppr_id, int ptyp_jrn)
        {
            lock (ArhLocker)
            {
                try
                {
                    cmd = (NpgsqlCommand)cmGetLastDataJrn;
                    // These parameter values stay on cmd, so the retries in the catch block
                    // re-execute it without setting them again. ArhLocker keeps other locked
                    // methods from reassigning cmd in between.
                    cmd.Parameters[StringDecryptor.GetString(-1711325773)].Value = ptyp_jrn;
                    cmd.Parameters[StringDecryptor.GetString(-1711339730)].Value = ppr_id;
                    object value = cmd.ExecuteScalar();
                    if (value.GetType() == typeof(DateTime))
                    {
                        Logger.AddMessage(string.Format(StringDecryptor.GetString(-1711332814), ppr_id, ptyp_jrn, (DateTime)value));
                        return (DateTime)value;
                    }
                    else
                    {
                        Logger.AddMessage(string.Format(StringDecryptor.GetString(-1711332814), ppr_id, ptyp_jrn, new DateTime(2000, 1, 1, 0, 0, 0, 0)));
                        return new DateTime(2000, 1, 1, 0, 0, 0, 0);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception on the first attempt is logged and leads into the retry loop
                    // below, which catches only NpgsqlException.
                    Logger.AddMessage(StringDecryptor.GetString(-1711332748) + ppr_id.ToString() + StringDecryptor.GetString(-1711332356) + ptyp_jrn.ToString());
                    Logger.AddMessage(ex);
                    int i = 0;
                    do
                    {
                        try
                        {
                            object value = cmd.ExecuteScalar();
                            if (value.GetType() == typeof(DateTime))
                            {
                                Logger.AddMessage(string.Format(StringDecryptor.GetString(-1711332384), ppr_id, ptyp_jrn, (DateTime)value));
                                return (DateTime)value;
                            }
                            else
                            {
                                Logger.AddMessage(string.Format(StringDecryptor.GetString(-1711332384), ppr_id, ptyp_jrn, new DateTime(2000, 1, 1, 0, 0, 0, 0)));
                                return new DateTime(2000, 1, 1, 0, 0, 0, 0);
                            }

                        }
                        catch (NpgsqlException pe)
                        {
                            Logger.AddMessage(pe);
                            if (IsLostConnection(pe))
                            {
                                i++;
                                ReConnect();
                            }
                            else
                                return new DateTime(0);
                        }
                    } while (BDConnection.State == ConnectionState.Open && i < 3);
                    return new DateTime(0);
                }
            }
        }

        #endregion



        #region ArhivContingency
        /// <summary>
        /// Writes one contingency record through cmInsertArhContingency, held in a local variable.
        /// Any exception is logged and retried, while the connection stays open, up to three
        /// attempts in all.
        /// </summary>
        public override bool InsertArhivContingency(int pointId, int patternId, DateTime remote_time, DateTime local_time, int qualit, string description, string comment, bool accident)
        {
            lock (ArhLocker)
            {
                NpgsqlCommand cm;
                int i = 0;
                do
                {
                    try
                    {
                        // All eight parameters are set again on each attempt, so a retry runs with
                        // the same values.
                        cm = (NpgsqlCommand)cmInsertArhContingency;
                        cm.Parameters[StringDecryptor.GetString(-1711339794)].Value = pointId;
                        cm.Parameters[StringDecryptor.GetString(-1711327617)].Value = patternId;
                        cm.Parameters[StringDecryptor.GetString(-1711327634)].Value = remote_time;
                        cm.Parameters[StringDecryptor.GetString(-1711327714)].Value = local_time;
                        cm.Parameters[StringDecryptor.GetString(-1711327730)].Value = qualit;
                        cm.Parameters[StringDecryptor.GetString(-1711327688)].Value = description;
                        cm.Parameters[StringDecryptor.GetString(-1711327692)].Value = comment;
                        cm.Parameters[StringDecryptor.GetString(-1711327711)].Value = accident;
                        cm.ExecuteNonQuery();
                        return true;
                    }
                    catch (Exception e)
                    {
                        Logger.AddMessage(e);
                        i++;
                        ReConnect();
                    }
                } while (BDConnection.State == ConnectionState.Open && i < 3);
                return false;
            }
        }

        /// <summary>
        /// Stores an operator comment for a point and its remote_time. It retries only on lost
        /// connections and returns false at once for other Npgsql errors.
        /// </summary>
        public override bool InsertContingencyComment(int pointId, DateTime remote_time, string oper, string comment, string description)
        {
            lock (ArhLocker)
            {
                int i = 0;
                do
                {
                    try
                    {
                        command = (NpgsqlCommand)cmInsertContingencyComment;
                        command.Parameters[StringDecryptor.GetString(-1711339794)].Value = pointId;
                        // DateTime.Now adds this machine's local clock time at the moment of the
                        // call, separate from the remote_time supplied by the caller.
                        command.Parameters[StringDecryptor.GetString(-1711327255)].Value = DateTime.Now;
                        command.Parameters[StringDecryptor.GetString(-1711327634)].Value = remote_time;
                        command.Parameters[StringDecryptor.GetString(-1711327329)].Value = oper;
                        command.Parameters[StringDecryptor.GetString(-1711327692)].Value = comment;
                        command.Parameters[StringDecryptor.GetString(-1711327688)].Value = description;
                        command.ExecuteNonQuery();
                        return true;
                    }
                    catch (NpgsqlException pe)
                    {
                        if (IsLostConnection(pe))
                        {
                            Logger.AddMessage(pe);
                            i++;
                            ReConnect();
                        }
                        else
                            return false;
                    }
                } while (BDConnection.State == ConnectionState.Open && i < 3);
                return false;
            }
        }

        /// <summary>
        /// Получение List-а комментариев для pointIds
        /// </summary>
        /// <param name="pointIds">список pointId влючая  точку ОУ если есть</param>
        /// <returns>таблица с комментариями</returns>
        public override DSContingencyComments.ContingencyCommentsDataTable GetContingencyComments(string[] pointIds)
        {
            // Returns the comment rows for the given point ids, or null on failure.
            lock (ArhLocker)
            {
                //pointIds - выбираем передаваемые точки.
                ReplaceBlankEntries(ref pointIds);

                // The ids are flattened once to one string before the retry loop, and it is
                // assigned to the parameter again on each attempt.
                string pmArr = Utils.ArrayToString(pointIds);
                command = (NpgsqlCommand)cmGetContingencyComments;
                int i = 0;
                do
                {
                    try
                    {
                        command.Parameters[StringDecryptor.GetString(-1711339794)].Value = pmArr;
                        // A new DSContingencyComments is created on each attempt, so rows from a
                        // failed fill never carry over into the result.
                        DSContingencyComments result = new DSContingencyComments();
                        adContingencyComments.Fill(result.ContingencyComments);
                        return result.ContingencyComments;
                    }
                    catch (NpgsqlException e)
                    {
                        if (IsLostConnection(e))
                        {
                            Logger.AddMessage(e);
                            i++;
                            ReConnect();
                        }
                        else
                            return null;
                    }
                } while (BDConnection.State == ConnectionState.Open && i<3);
                return null;
            }
        }
        #endregion

        #region ArhivError
        public override bool InsertArhivError(int taskId, DateTime time, int Qualit)
        {
            // Logged before taking ArhLocker, so the entry is written even while this thread waits
            // for the lock.
            Logger.Debug(string.Format(StringDecryptor.GetString(-1711332435), taskId, time.ToString(), Qualit));
            lock (ArhLocker)
            {
                int i = 0;
                do
                {
                    try
                    {
                        // Any exception here, not only a lost connection, is logged and causes a
                        // ReConnect and a retry, while the connection stays open, up to three
                        // attempts.
                        cmd = (NpgsqlCommand)cmInsertArhivErrorRead;
                        cmd.Parameters[StringDecryptor.GetString(-1711327158)].Value = taskId;
                        cmd.Parameters[StringDecryptor.GetString(-1711327411)].Value = time;
                        cmd.Parameters[StringDecryptor.GetString(-1711327730)].Value = Qualit;
                        cmd.ExecuteNonQuery();
                        return true;
                    }
                    catch (Exception E)
                    {
                        Logger.AddMessage(E);
                        i++;
                        ReConnect();
                    }
                } while (BDConnection.State == ConnectionState.Open && i<3);
                return false;
            }
        }
        /// <summary>
        /// Runs a stored procedure and maps each row's column 1 to its column 3 as ints in a
        /// Hashtable. It returns the table, or null on an Npgsql failure.
        /// </summary>
        public override Hashtable GetArhivErrors()
        {
            int i = 0;
            lock (ArhLocker)
            {
                do
                {
                    try
                    {
                        Hashtable ht = new Hashtable();
                        DataSet ds = new DataSet();
                        // A new stored-procedure command is created on each attempt, so this
                        // method never touches the shared cmd or command fields.
                        NpgsqlCommand cmd = new NpgsqlCommand(StringDecryptor.GetString(-1711332510), (NpgsqlConnection)dbConnection);
                        cmd.CommandType = CommandType.StoredProcedure;
                        NpgsqlDataAdapter da = new NpgsqlDataAdapter(cmd);
                        da.Fill(ds);
                        // When the procedure returns no result set, an empty Hashtable is
                        // returned, not null.
                        if (ds.Tables.Count > 0)
                        {
                            DataTable dt = ds.Tables[0];
                            foreach (DataRow dr in dt.Rows)
                            {
                                // Both columns are unboxed to int, so other column types throw
                                // InvalidCastException. A repeated key makes Hashtable.Add throw
                                // ArgumentException. Neither is an NpgsqlException, so both leave
                                // the method.
                                ht.Add((int)dr[1], (int)dr[3]);
                            }
                        }
                        return ht;
                    }
                    catch (NpgsqlException PE)
                    {
                        if (IsLostConnection(PE))
                        {
                            Logger.AddMessage(PE);
                            i++;
                            ReConnect();
                        }
                        else
                            return null;
                    }
                } while (BDConnection.State == ConnectionState.Open && i<3);
                return null;
            }
        }
        /// <summary>
        /// Passes minDate to cmDeleteOldArhivErrorRead. Which rows are removed depends on that
        /// command. The method returns true once the command runs without error.
        /// </summary>
        public override bool RemoveOldLogsErrorRead(DateTime minDate)
        {
            int i = 0;
            lock (ArhLocker)
            {
                do
                {
                    try
                    {
                        command = (NpgsqlCommand)cmDeleteOldArhivErrorRead;
                        command.Parameters[StringDecryptor.GetString(-1711327458)].Value = minDate;
                        command.ExecuteNonQuery();
                        return true;
                    }
                    catch (NpgsqlException pe)
                    {
                        if (IsLostConnection(pe))
                        {
                            Logger.AddMessage(pe);
                            i++;
                            ReConnect();
                        }
                        else
                            return false;
                    }
                } while (BDConnection.State == ConnectionState.Open && i < 3);
                return false;
            }
        }
        #endregion

        #region USPD
        /// <summary>
        /// Fills the USPD table for pplc_id. Like all the USPD methods below, it runs without
        /// ArhLocker even though it writes the shared command field.
        /// </summary>
        public override DSUSPDcnt.USPDDataTable GetUspd(int pplc_id)
        {
            command = (NpgsqlCommand)cmGetUSPD;
            // The parameter is set once, before the loop, on cmGetUSPD, and the rows are read
            // through uspdAdapter.
            command.Parameters[StringDecryptor.GetString(-1711339191)].Value = pplc_id;
            DSUSPDcnt ds = new DSUSPDcnt();
            int i = 0;
            do
            {
                try
                {
                    uspdAdapter.Fill(ds.USPD);
                    return ds.USPD;
                }
                catch (NpgsqlException pe)
                {
                    if (IsLostConnection(pe))
                    {
                        Logger.AddMessage(pe);
                        i++;
                        ReConnect();
                    }
                    else
                        return null;
                }
            } while (BDConnection.State == ConnectionState.Open && i<3);
            return null;
        }
        /// <summary>
        /// Inserts a USPD record and returns the id produced by the command. A failure returns -1,
        /// which callers can tell apart from a real id.
        /// </summary>
        public override int InsertUspd(int assessmentId, string discription)
        {
            int i = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmInsertUSPD;
                    command.Parameters[StringDecryptor.GetString(-1711328033)].Value = discription;
                    command.Parameters[StringDecryptor.GetString(-1711339191)].Value = assessmentId;
                    // Runs cmInsertUSPD directly. It is the same object just assigned to command,
                    // so the parameters set above apply. The result is unboxed to int, so any
                    // other scalar type throws InvalidCastException, which is not caught here.
                    int peUSPDid = (int)cmInsertUSPD.ExecuteScalar();
                    return peUSPDid;
                }
                catch (NpgsqlException pe)
                {
                    if (IsLostConnection(pe))
                    {
                        Logger.AddMessage(pe);
                        i++;
                        ReConnect();
                    }
                    else
                        return -1;
                }
            } while (BDConnection.State == ConnectionState.Open && i<3);
            return -1;
        }
        /// <summary>
        /// Deletes the USPD with the given id and returns the boolean the command reports. A
        /// non-boolean scalar throws InvalidCastException to the caller.
        /// </summary>
        public override bool DeleteUspd(int id)
        {
            int i = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmDeleteUSPD;
                    command.Parameters[StringDecryptor.GetString(-1711328011)].Value = id;
                    bool res = (bool)command.ExecuteScalar();
                    return res;
                }
                catch (NpgsqlException pe)
                {
                    if (IsLostConnection(pe))
                    {
                        Logger.AddMessage(pe);
                        i++;
                        ReConnect();
                    }
                    else
                        return false;
                }
            } while (BDConnection.State == ConnectionState.Open && i<3);
            return false;
        }
        /// <summary>
        /// Updates a USPD's description and parent id. Unlike DeleteUspd, the result is read by
        /// text rather than by unboxing.
        /// </summary>
        public override bool UpdateUspd(int id, int assessmentId, string discription)
        {
            int i = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmUpdateUSPD;
                    command.Parameters[StringDecryptor.GetString(-1711328115)].Value = id;
                    command.Parameters[StringDecryptor.GetString(-1711328033)].Value = discription;
                    command.Parameters[StringDecryptor.GetString(-1711339191)].Value = assessmentId;
                    // The scalar is converted to text and parsed, so a boolean true gives "True"
                    // and parses to true. Text other than true or false, ignoring case, throws
                    // FormatException, which is not caught here.
                    bool value = bool.Parse(command.ExecuteScalar().ToString());
                    return value;
                }
                catch (NpgsqlException pe)
                {
                    if (IsLostConnection(pe))
                    {
                        Logger.AddMessage(pe);
                        i++;
                        ReConnect();
                    }
                    else
                        return false;
                }
            } while (BDConnection.State == ConnectionState.Open && i<3);
            return false;
        }
        #endregion
    }
}
