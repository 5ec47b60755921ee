/*
 * Reads and writes configuration data in PostgreSQL through Npgsql: user groups and their linked
 * id lists, report patterns, device contingency codes, parameter and analytic ranges, numbers
 * stored per day, import patterns and a message cache. Most methods point the shared command field
 * at a prepared command, set its parameters by name and run it with ExecuteScalar, ExecuteNonQuery
 * or a data adapter Fill. Id and value arrays travel as single strings built by
 * Utils.ArrayToString, and list results come back through Utils.StringToArray. All methods but
 * Insert_Iot_cache share one retry loop: an NpgsqlException that IsLostConnection accepts is
 * logged, ReConnect runs, and the call repeats, for at most three attempts, while BDConnection
 * stays open. Other failures return false, null, 0 or a fallback date.
 * InsertDeviceContingencyCode, InsertOrUpdateNumberForDate80020 and Insert_Iot_cache hold
 * ArhLocker for the whole loop, and Insert_Iot_cache catches any exception, not only database
 * errors.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;

using Logging;
using Npgsql;
using Storgs;

namespace BDConfigTepl
{
	using Utils = Storgs.Utils;
	public partial class BDConnectPostGre1 : ConnectBDConfig
	{
        /// <summary>
        /// Binds the name, comment and group id on the prepared cmUpdateUserGroup and runs it; true
        /// means the command ran without an exception.
        /// </summary>
        public override bool UpdateUserGroup(string pName, string pComment, int grp_id)
        {
            // repeat counts attempts lost to a dropped connection. With the limit of 3 in the loop
            // condition, the command runs at most three times: after fail, fail, fail, repeat is
            // 3, the loop ends and false is returned.
            int repeat = 0;
            // A do-while, so the first attempt runs whatever the connection state is; the state is
            // only tested after a lost connection has been handled.
            do
            {
                try
                {
                    // command is a field shared by every method of the class, so it is pointed at
                    // the right prepared command again on every attempt, before any parameter is
                    // set.
                    command = (NpgsqlCommand)cmUpdateUserGroup;
                    command.Parameters[StringDecryptor.GetString(-1711340484)].Value = pName;
                    // A null comment is sent as DBNull.Value, so the column gets SQL NULL.
                    // Parameter values stay on the prepared command between calls, which is why
                    // every parameter is set again on each call.
                    if (pComment != null) command.Parameters[StringDecryptor.GetString(-1711339202)].Value = pComment;
                    else command.Parameters[StringDecryptor.GetString(-1711339202)].Value = DBNull.Value;
                    command.Parameters[StringDecryptor.GetString(-1711329442)].Value = grp_id;
                    // The scalar result is discarded; success is judged only by the absence of an
                    // exception.
                    command.ExecuteScalar();
                    return true; // если дошло до сюда - то commit уже прошел
                }
                catch (NpgsqlException e)
                {
                    // A lost connection (see IsLostConnection) is logged and retried after
                    // ReConnect. Every other state returns the failure value at once, without
                    // logging. Exceptions of other types are not caught and reach the caller.
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        repeat++;
                        ReConnect();
                    }
                    else return false;
                }
            } while (BDConnection.State == ConnectionState.Open && repeat < 3);
            return false;
        }

        /// <summary>
        /// Binds only the group id on cmDeleteUserGroup, with the same retry rules and the same
        /// true and false results as UpdateUserGroup.
        /// </summary>
        public override bool DeleteUserGroup(int grp_id)
        {
            int repeat = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmDeleteUserGroup;
                    command.Parameters[StringDecryptor.GetString(-1711329442)].Value = grp_id;
                    command.ExecuteScalar();
                    return true; // если дошло до сюда - то commit уже прошел
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        repeat++;
                        ReConnect();
                    }
                    else return false;
                }
            } while (BDConnection.State == ConnectionState.Open && repeat < 3);
            return false;
        }

        /// <summary>
        /// Returns the int array decoded from the single string the query yields for the group;
        /// null means a database failure or exhausted retries.
        /// </summary>
        public override int[] GetParamResForUserGroup(int grp_id)
        {
            int repeat = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmGetParamResForUserGroup;
                    command.Parameters[StringDecryptor.GetString(-1711329442)].Value = grp_id;
                    // The parameter is set through command, but the query runs on
                    // cmGetParamResForUserGroup; command was just cast from that field, so the
                    // bound id applies.
                    object obj = cmGetParamResForUserGroup.ExecuteScalar();
                    // The scalar must be a string or null. Any other type, DBNull included, makes
                    // this cast throw InvalidCastException, which is not an NpgsqlException and so
                    // leaves the method.
                    string buf = (string)obj;
                    // buf goes to Utils.StringToArray unchecked, so a query that yields no row
                    // passes null to that helper.
                    return Utils.StringToArray(buf);
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        repeat++;
                        ReConnect();
                    }
                    else
                        return null;
                }
            } while (BDConnection.State == ConnectionState.Open && repeat < 3);
            return null;
        }

        /// <summary>
        /// Sends the group id and the whole id list as one string argument; the result is true or
        /// false as in UpdateUserGroup.
        /// </summary>
        public override bool UpdateUserGroupParamRes(int grp_id, int[] res_ids)
        {
            // The array is encoded once, before the loop, so a retry reuses the same string
            // instead of converting again.
            string res_buf = Utils.ArrayToString(res_ids);
            int repeat = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmUpdateUserGroupParamRes;
                    command.Parameters[StringDecryptor.GetString(-1711329442)].Value = grp_id;
                    command.Parameters[StringDecryptor.GetString(-1711330088)].Value = res_buf;
                    command.ExecuteScalar();
                    return true; // если дошло до сюда - то commit уже прошел
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        repeat++;
                        ReConnect();
                    }
                    else return false;
                }
            } while (BDConnection.State == ConnectionState.Open && repeat < 3);
            return false;
        }

        /// <summary>
        /// Same steps and cast rules as GetParamResForUserGroup, run on cmGetPlacesForUserGroup.
        /// </summary>
        public override int[] GetPlacesForUserGroup(int grp_id)
        {
            int repeat = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmGetPlacesForUserGroup;
                    command.Parameters[StringDecryptor.GetString(-1711329442)].Value = grp_id;
                    // The query runs on cmGetPlacesForUserGroup, the object command was cast from,
                    // so the id set above is the one used.
                    object obj = cmGetPlacesForUserGroup.ExecuteScalar();
                    string buf = (string)obj;
                    return Utils.StringToArray(buf);
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        repeat++;
                        ReConnect();
                    }
                    else
                        return null;
                }
            } while (BDConnection.State == ConnectionState.Open && repeat < 3);
            return null;
        }

        /// <summary>
        /// Sends the group id and the place id list, encoded once into res_buf, through
        /// cmUpdateUserGroupPlaces.
        /// </summary>
        public override bool UpdateUserGroupPlaces(int grp_id, int[] plc_ids)
        {
            string res_buf = Utils.ArrayToString(plc_ids);
            int repeat = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmUpdateUserGroupPlaces;
                    command.Parameters[StringDecryptor.GetString(-1711329442)].Value = grp_id;
                    command.Parameters[StringDecryptor.GetString(-1711339408)].Value = res_buf;
                    command.ExecuteScalar();
                    return true; // если дошло до сюда - то commit уже прошел
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        repeat++;
                        ReConnect();
                    }
                    else return false;
                }
            } while (BDConnection.State == ConnectionState.Open && repeat < 3);
            return false;
        }

        /// <summary>
        /// Same steps and cast rules as GetParamResForUserGroup, run on cmGetPaternRepForUserGroup.
        /// </summary>
        public override int[] GetPaternRepForUserGroup(int grp_id)
        {
            int repeat = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmGetPaternRepForUserGroup;
                    command.Parameters[StringDecryptor.GetString(-1711329442)].Value = grp_id;
                    object obj = cmGetPaternRepForUserGroup.ExecuteScalar();
                    string buf = (string)obj;
                    return Utils.StringToArray(buf);
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        repeat++;
                        ReConnect();
                    }
                    else
                        return null;
                }
            } while (BDConnection.State == ConnectionState.Open && repeat < 3);
            return null;
        }

        /// <summary>
        /// Sends the group id and the pattern id list, encoded once before the loop, through
        /// cmUpdateUserGroupPaternRep.
        /// </summary>
        public override bool UpdateUserGroupPaternRep(int grp_id, int[] pat_ids)
        {
            string res_buf = Utils.ArrayToString(pat_ids);
            int repeat = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmUpdateUserGroupPaternRep;
                    command.Parameters[StringDecryptor.GetString(-1711329442)].Value = grp_id;
                    command.Parameters[StringDecryptor.GetString(-1711330199)].Value = res_buf;
                    command.ExecuteScalar();
                    return true; // если дошло до сюда - то commit уже прошел
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        repeat++;
                        ReConnect();
                    }
                    else return false;
                }
            } while (BDConnection.State == ConnectionState.Open && repeat < 3);
            return false;
        }

        /// <summary>
        /// Returns a Hashtable of ind to DislayN for the rows cmGetPaterns yields for plc_typ; null
        /// means a database failure or exhausted retries.
        /// </summary>
        public override Hashtable GetPaternRep(int plc_typ)
        {
            int repeat = 0;
            do
            {
                try
                {
                    // A fresh Hashtable on each attempt, so a retry never carries entries from a
                    // failed one.
                    Hashtable res_hash = new Hashtable();
                    command = (NpgsqlCommand)cmGetPaterns;
                    // plc_typ is bound as its decimal text, e.g. 5 goes as "5", not as an integer.
                    command.Parameters[StringDecryptor.GetString(-1711330304)].Value = plc_typ.ToString();
                    // A new adapter is built around cmGetPaterns on each attempt, after the
                    // parameter is set, so Fill runs the query with this filter.
                    NpgsqlDataAdapter ad = new NpgsqlDataAdapter(
                        (NpgsqlCommand)cmGetPaterns);
                    DsTypeArh ds = new DsTypeArh();
                    // Rows are loaded into the typed TypeArhiv table of a new DsTypeArh, whose ind
                    // and DislayN columns are read below.
                    ad.Fill(ds.TypeArhiv);
                    DsTypeArh.TypeArhivDataTable dt = ds.TypeArhiv;
                    if (dt.Rows.Count > 0)
                    {
                        // Hashtable.Add throws ArgumentException on a repeated ind, and this catch
                        // does not handle it. With no rows the method returns an empty Hashtable,
                        // not null.
                        foreach (DsTypeArh.TypeArhivRow row in dt.Rows)
                            res_hash.Add(row.ind, row.DislayN);
                    }
                    return res_hash;
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        repeat++;
                        ReConnect();
                    }
                    else
                        return null;
                }
            } while (BDConnection.State == ConnectionState.Open && repeat < 3);
            return null;
        }

        /// <summary>
        /// Returns the typed table of codes for one device type; null means a database failure or
        /// exhausted retries.
        /// </summary>
        public override DSDeviceContingencyCode.DeviceContingencyCodeDataTable GetDeviceContingencyCodes(int dev_typ_id)
        {
            int repeat = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmGetDeviceContingencyCodes;
                    // The id is bound on cmGetDeviceContingencyCodes, but rows come from
                    // adDeviceContingencyCode, so the filter applies only if that adapter's select
                    // command is this same command.
                    command.Parameters[StringDecryptor.GetString(-1711340068)].Value = dev_typ_id;
                    // A new typed DataSet on each attempt, so the returned table holds only the
                    // rows of the fill that succeeded.
                    DSDeviceContingencyCode ds = new DSDeviceContingencyCode();
                    adDeviceContingencyCode.Fill(ds.DeviceContingencyCode);
                    return ds.DeviceContingencyCode;
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        repeat++;
                        ReConnect();
                    }
                    else
                        return null;
                }
            } while (BDConnection.State == ConnectionState.Open && repeat < 3);
            return null;
        }

        /// <summary>
        /// Inserts one code row from three ints; true means ExecuteNonQuery ran without an
        /// exception.
        /// </summary>
        public override bool InsertDeviceContingencyCode(int dev_typ_id, int dev_event_code, int dev_ev_pat_id)
        {
            int iteration = 0;
            // ArhLocker is held across all attempts, ReConnect included, so other code that locks
            // ArhLocker waits until this insert succeeds or gives up.
            lock (ArhLocker)
            {
                do
                {
                    try
                    {
                        command = (NpgsqlCommand)cmInsertDeviceContingencyCode;
                        command.Parameters[StringDecryptor.GetString(-1711340068)].Value = dev_typ_id;
                        command.Parameters[StringDecryptor.GetString(-1711329817)].Value = dev_event_code;
                        command.Parameters[StringDecryptor.GetString(-1711328655)].Value = dev_ev_pat_id;
                        // The affected-row count is not checked; a statement that changes 0 rows
                        // still returns true.
                        command.ExecuteNonQuery();
                        return true;
                    }
                    catch (NpgsqlException e)
                    {
                        if (IsLostConnection(e))
                        {
                            Logger.AddMessage(e);
                            iteration++;
                            ReConnect();
                        }
                        else return false;
                    }
                } while (BDConnection.State == ConnectionState.Open && iteration < 3);
            }
            return false;
        }

        /// <summary>
        /// Same three parameters as InsertDeviceContingencyCode, but this method runs without
        /// taking ArhLocker.
        /// </summary>
        public override bool UpdateDeviceContingencyCode(int dev_typ_id, int dev_event_code, int dev_ev_pat_id)
        {
            int iteration = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmUpdateDeviceContingencyCode;
                    command.Parameters[StringDecryptor.GetString(-1711340068)].Value = dev_typ_id;
                    command.Parameters[StringDecryptor.GetString(-1711329817)].Value = dev_event_code;
                    command.Parameters[StringDecryptor.GetString(-1711328655)].Value = dev_ev_pat_id;
                    command.ExecuteNonQuery();
                    return true;
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        iteration++;
                        ReConnect();
                    }
                    else return false;
                }
            } while (BDConnection.State == ConnectionState.Open && iteration < 3);
            return false;
        }

        /// <summary>
        /// Identifies the row by device type and event code only; the pattern id is not bound.
        /// </summary>
        public override bool DeleteDeviceContingencyCode(int dev_typ_id, int dev_event_code)
        {
            int iteration = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmDeleteDeviceContingencyCode;
                    command.Parameters[StringDecryptor.GetString(-1711340068)].Value = dev_typ_id;
                    command.Parameters[StringDecryptor.GetString(-1711329817)].Value = dev_event_code;
                    command.ExecuteNonQuery();
                    return true;
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        iteration++;
                        ReConnect();
                    }
                    else return false;
                }
            } while (BDConnection.State == ConnectionState.Open && iteration < 3);
            return false;
        }

        /// <summary>
        /// Returns the ids that cmGetRangesForParam yields for one parameter id, decoded from a
        /// string scalar; the same cast rules apply as in GetParamResForUserGroup.
        /// </summary>
        public override int[] GetRangesForParam(int prp_id)
        {
            int repeat = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmGetRangesForParam;
                    command.Parameters[StringDecryptor.GetString(-1711339794)].Value = prp_id;
                    object obj = cmGetRangesForParam.ExecuteScalar();
                    string buf = (string)obj;
                    return Utils.StringToArray(buf);
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        repeat++;
                        ReConnect();
                    }
                    else
                        return null;
                }
            } while (BDConnection.State == ConnectionState.Open && repeat < 3);
            return null;
        }

        /// <summary>
        /// Sends the whole id array as one string, under the same parameter name that
        /// GetRangesForParam uses for a single id.
        /// </summary>
        public override bool DeleteRangesForParam(int[] prp_ids)
        {
            string buf = Utils.ArrayToString(prp_ids);
            int repeat = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmDeleteRangesForParam;
                    // The value bound here is the encoded string, not an int, so the prepared
                    // command must accept text for this parameter.
                    command.Parameters[StringDecryptor.GetString(-1711339794)].Value = buf;
                    command.ExecuteScalar();
                    return true;
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        repeat++;
                        ReConnect();
                    }
                    else return false;
                }
            } while (BDConnection.State == ConnectionState.Open && repeat < 3);
            return false;
        }

        /// <summary>
        /// Encodes the two arrays separately; their lengths are not compared here, so any pairing
        /// of range ids with parameter ids happens in the database command.
        /// </summary>
        public override bool InsertRangesForParam(int[] range_ids, int[] prp_ids)
        {
            string range_buf = Utils.ArrayToString(range_ids);
            string prp_buf = Utils.ArrayToString(prp_ids);
            int repeat = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmInsertRangesForParam;
                    command.Parameters[StringDecryptor.GetString(-1711330709)].Value = range_buf;
                    command.Parameters[StringDecryptor.GetString(-1711339794)].Value = prp_buf;
                    command.ExecuteScalar();
                    return true;
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        repeat++;
                        ReConnect();
                    }
                    else return false;
                }
            } while (BDConnection.State == ConnectionState.Open && repeat < 3);
            return false;
        }

        /// <summary>
        /// Takes no parameters; each attempt fills a new DSAnalytics through adAnalyticRanges and
        /// returns its AnalyticRanges table.
        /// </summary>
        public override DSAnalytics.AnalyticRangesDataTable GetAnalyticRanges()
        {
            int repeat = 0;
            do
            {   
                try
                {
                    DSAnalytics ds = new DSAnalytics();
                    adAnalyticRanges.Fill(ds.AnalyticRanges);
                    return ds.AnalyticRanges;
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        repeat++;
                        ReConnect();
                    }
                    else
                        return null;
                }
            } while (BDConnection.State == ConnectionState.Open && repeat < 3);
            return null;
        }

        /// <summary>
        /// Encodes five arrays into strings, runs cmInsertAnalyticRanges, and returns the int array
        /// decoded from the string scalar; null means a database failure or exhausted retries.
        /// </summary>
        public override int[] InsertAnalyticRanges(string[] names, int[] types, double[] minValues, double[] maxValues, double[] contractValues)
        {
            string names_buf = Utils.ArrayToString(names);
            string types_buf = Utils.ArrayToString(types);
            string minValues_buf = Utils.ArrayToString(minValues);
            string maxValues_buf = Utils.ArrayToString(maxValues);
            string contractValues_buf = Utils.ArrayToString(contractValues);
            int repeat = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmInsertAnalyticRanges;
                    command.Parameters[StringDecryptor.GetString(-1711330666)].Value = types_buf;
                    command.Parameters[StringDecryptor.GetString(-1711340484)].Value = names_buf;
                    command.Parameters[StringDecryptor.GetString(-1711330683)].Value = minValues_buf;
                    command.Parameters[StringDecryptor.GetString(-1711330634)].Value = maxValues_buf;
                    command.Parameters[StringDecryptor.GetString(-1711330649)].Value = contractValues_buf;
                    // The cast needs a string or null; a DBNull scalar throws
                    // InvalidCastException, which escapes the method.
                    string buf = (string)command.ExecuteScalar();
                    return Utils.StringToArray(buf);
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        repeat++;
                        ReConnect();
                    }
                    else
                        return null;
                }
            } while (BDConnection.State == ConnectionState.Open && repeat < 3);
            return null;
        }

        /// <summary>
        /// Sends the ids as one encoded string; true means the command ran without an exception.
        /// </summary>
        public override bool DeleteAnalyticRanges(int[] ids)
        {
            string ids_buf = Utils.ArrayToString(ids);
            int repeat = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmDeleteAnalyticRanges;
                    command.Parameters[StringDecryptor.GetString(-1711330709)].Value = ids_buf;
                    command.ExecuteScalar();
                    return true;
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        repeat++;
                        ReConnect();
                    }
                    else return false;
                }
            } while (BDConnection.State == ConnectionState.Open && repeat < 3);
            return false;
        }

        /// <summary>
        /// Unlike the other update methods, this one returns the boolean the command yields, so a
        /// database reply of false looks the same as a failure.
        /// </summary>
        public override bool UpdateAnalyticRanges(int[] ids, string[] names, int[] types, double[] minValues, double[] maxValues, double[] contractValues)
        {
            string ids_buf = Utils.ArrayToString(ids);
            string names_buf = Utils.ArrayToString(names);
            string types_buf = Utils.ArrayToString(types);
            string minValues_buf = Utils.ArrayToString(minValues);
            string maxValues_buf = Utils.ArrayToString(maxValues);
            string contractValues_buf = Utils.ArrayToString(contractValues);
            int repeat = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmUpdateAnalyticRanges;
                    command.Parameters[StringDecryptor.GetString(-1711330666)].Value = types_buf;
                    command.Parameters[StringDecryptor.GetString(-1711340484)].Value = names_buf;
                    command.Parameters[StringDecryptor.GetString(-1711330683)].Value = minValues_buf;
                    command.Parameters[StringDecryptor.GetString(-1711330634)].Value = maxValues_buf;
                    command.Parameters[StringDecryptor.GetString(-1711330649)].Value = contractValues_buf;
                    command.Parameters[StringDecryptor.GetString(-1711330709)].Value = ids_buf;
                    object obj = command.ExecuteScalar();
                    // bool.Parse accepts "True" or "False" in any letter case, which is what a
                    // boolean scalar's ToString gives. A null scalar throws NullReferenceException
                    // and other text throws FormatException; neither is caught.
                    return bool.Parse(obj.ToString());
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        repeat++;
                        ReConnect();
                    }
                    else return false;
                }
            } while (BDConnection.State == ConnectionState.Open && repeat < 3);
            return false;
        }

        /// <summary>
        /// Binds the date as a DateTime value, unlike GetNumberForDate80020, which binds the
        /// integer yyyymmdd.
        /// </summary>
        public override bool InsertOrUpdateNumberForDate80020(DateTime date, int number)
        {
            // The lock covers the whole retry loop; returning from inside it releases the lock.
            lock (ArhLocker)
            {
                int repeat = 0;
                do
                {
                    try
                    {
                        command = (NpgsqlCommand)cmInsertOrUpdateNumberForDate80020;
                        command.Parameters[StringDecryptor.GetString(-1711327214)].Value = date;
                        command.Parameters[StringDecryptor.GetString(-1711330438)].Value = number;
                        command.ExecuteScalar();
                        return true;
                    }
                    catch (NpgsqlException e)
                    {
                        if (IsLostConnection(e))
                        {
                            Logger.AddMessage(e);
                            repeat++;
                            ReConnect();
                        }
                        else return false;
                    }
                } while (BDConnection.State == ConnectionState.Open && repeat < 3);
                return false;
            }
        }

        /// <summary>
        /// Returns the date that cmGetLastExportedDate80020 yields, or a local time in the future
        /// when no usable date comes back.
        /// </summary>
        public override DateTime GetLastExportedDate80020()
        {
            int repeat = 0;
            do
            {
                try
                {
                    // The command has no parameters, so the prepared command is run directly,
                    // without going through the command field.
                    object obj = cmGetLastExportedDate80020.ExecuteScalar();
                    // Unboxing needs a boxed DateTime; a DBNull scalar fails with
                    // InvalidCastException and is handled below.
                    DateTime date = (DateTime)obj;
                    return date;
                }
                catch (InvalidCastException)
                {
                    // A non-DateTime scalar gives the local time three days ahead, e.g. a call at
                    // 09:00 on day D returns 09:00 on day D+3. Database errors give one day ahead
                    // instead, so callers get a future time rather than an exception in both
                    // cases.
                    return DateTime.Now.AddDays(3);
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        repeat++;
                        ReConnect();
                    }
                    else return DateTime.Now.AddDays(1);
                }
            } while (BDConnection.State == ConnectionState.Open && repeat < 3);
            // Reached when retries are used up or ReConnect leaves the connection closed; the
            // result is again the local time plus one day.
            return DateTime.Now.AddDays(1);
        }

        /// <summary>
        /// Returns the stored number as an int. The date goes to the command as the integer
        /// yyyymmdd, e.g. 20261213. It returns 0 when no number is stored and after a failure.
        /// </summary>
        public override int GetNumberForDate80020(DateTime date)
        {
            int repeat = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmGetNumberForDate80020;
                    // Only year, month and day are used, so every time of day within the same date
                    // looks up the same number.
                    command.Parameters[StringDecryptor.GetString(-1711330545)].Value = date.Year * 10000 + date.Month * 100 + date.Day;
                    object obj = cmGetNumberForDate80020.ExecuteScalar();
                    // The cast unboxes and needs a boxed Int32; a long or decimal scalar throws
                    // InvalidCastException, which is not caught.
                    if (obj != null && obj != DBNull.Value)
                        return (int)obj;
                    else return 0;
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        repeat++;
                        ReConnect();
                    }
                    else return 0;
                }
            } while (BDConnection.State == ConnectionState.Open && repeat < 3);
            return 0;
        }

        /// <summary>
        /// Fills a DataSet through adGetPaternImport and returns its first table; null means a
        /// database failure or exhausted retries.
        /// </summary>
        public override DataTable GetPaternImport()
        {
            // ds is created once, before the loop, so a retry fills the same DataSet as the failed
            // attempt; Tables[0] is the first table Fill created in it.
            DataSet ds = new DataSet();
            int repeat = 0;
            do
            {
                try
                {
                    adGetPaternImport.Fill(ds);
                    return ds.Tables[0];
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        repeat++;
                        ReConnect();
                    }
                    else
                        return null;
                }
            } while (BDConnection.State == ConnectionState.Open && repeat < 3);
            return null;
        }

        /// <summary>
        /// Returns the first table adGetRealitDataInport fills for one import pattern id; null
        /// means a database failure or exhausted retries.
        /// </summary>
        public override DataTable GetRealitDataInport(int pPat_imp_id)
        {
            int repeat = 0;
            do
            {
                try
                {
                    DataSet ds = new DataSet();
                    command = (NpgsqlCommand)cmGetRealitDataInport;
                    // The id is bound on cmGetRealitDataInport, while rows come from
                    // adGetRealitDataInport, so the filter applies only if that adapter selects
                    // with this same command.
                    command.Parameters[StringDecryptor.GetString(-1711330003)].Value = pPat_imp_id;
                    adGetRealitDataInport.Fill(ds);
                    return ds.Tables[0];
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        repeat++;
                        ReConnect();
                    }
                    else
                        return null;
                }
            } while (BDConnection.State == ConnectionState.Open && repeat < 3);
            return null;
        }

        /// <summary>
        /// Sends each message of mes, with its receive time, as a separate run of
        /// cmInsert_Iot_cache under ArhLocker, and returns the boolean the last run yields.
        /// </summary>
        public override bool Insert_Iot_cache(uint transiv, uint reciv, DateTime[] date_reciv, byte[][] mes)
        {
            // iteration counts failed attempts of any kind; with the checks below, the batch is
            // tried at most three times.
            int iteration = 0;
            lock (ArhLocker)
            {
                do
                {
                    // The buffers are reset on every attempt, so the log written on failure shows
                    // the item being sent, or empty text if the failure came before the first
                    // item.
                    string date_reciv_buf = string.Empty, mes_buf = string.Empty;
                    int i = 0;
                    try
                    {
                        command = (NpgsqlCommand)cmInsert_Iot_cache;
                        // Casting uint to int is unchecked by default, so values above
                        // int.MaxValue wrap, e.g. 4294967295 becomes -1.
                        command.Parameters[StringDecryptor.GetString(-1711331109)].Value = (int)transiv;
                        command.Parameters[StringDecryptor.GetString(-1711331115)].Value = (int)reciv;
                        // Only the last message's reply is kept; with an empty mes the loop never
                        // runs, no command is sent and false is returned.
                        bool result = false;
                        // date_reciv is read with the same index, so it needs at least mes.Length
                        // entries; a shorter array throws IndexOutOfRangeException, which the
                        // catch below handles like any other failure.
                        for (i = 0; i < mes.Length; i++)
                        {
                            // DateTime.ToString() uses the current culture's format, so the text
                            // sent depends on the regional settings of the machine.
                            date_reciv_buf = date_reciv[i].ToString();
                            mes_buf = Utils.ArrayToString(mes[i]);
                            command.Parameters[StringDecryptor.GetString(-1711331135)].Value = date_reciv_buf;
                            command.Parameters[StringDecryptor.GetString(-1711331088)].Value = mes_buf;
                            // The (bool) cast needs a boolean scalar; any other type throws
                            // InvalidCastException inside the try, which starts a retry.
                            result = (bool)command.ExecuteScalar();
                        }
                        return result;
                    }
                    catch (Exception e)
                    {
                        // Every exception lands here, not only NpgsqlException and not only a lost
                        // connection. It is logged with both ids, the buffers of the failing item,
                        // the stack trace and the index i, and ReConnect is always called.
                        Logger.AddMessage(string.Format(StringDecryptor.GetString(-1711333093), transiv, reciv, date_reciv_buf, mes_buf, e.StackTrace, i));
                        // A second log line records both array lengths, which shows when
                        // date_reciv is shorter than mes.
                        Logger.AddMessage(string.Format(StringDecryptor.GetString(-1711317285), date_reciv.Length, mes.Length));
                        iteration++;
                        ReConnect();
                        // continue in a do-while jumps to the loop condition, which is the same
                        // test, so the next attempt starts again at index 0 and re-sends every
                        // message, including those that went through before the failure.
                        if (BDConnection.State == ConnectionState.Open && iteration < 3)
                        {
                            Logger.AddMessage(string.Format(StringDecryptor.GetString(-1711317259)));
                            continue;
                        }
                    }
                    // Reached only after a failure that will not be retried; break leaves the
                    // loop, the lock is released and false is returned.
                    if (BDConnection.State != ConnectionState.Open || iteration >= 3)
                        break;
                } while (BDConnection.State == ConnectionState.Open && iteration < 3);
            }
            // false here always follows a failed attempt, since a successful batch returns from
            // inside the try.
            return false;
        }
    }
}
