/*
 * Reads and writes USPD properties, USPD connections, pattern contingencies, device pattern
 * contingencies, contingencies and the PropertiesBD settings in PostgreSQL, using prepared Npgsql
 * commands and data adapters held by the class. Every method points the shared command field at
 * one prepared command, fills its named parameters, then runs ExecuteScalar or an adapter Fill
 * inside a retry loop; batch methods first pack each input array into one string with
 * Utils.ArrayToString. An NpgsqlException that IsLostConnection accepts is logged and followed by
 * ReConnect, and the attempt repeats while BDConnection is open, up to three attempts in all; any
 * other NpgsqlException ends the call with a failure value of null, false or -1. Insert methods
 * unpack the scalar string into ids with Utils.StringToArray, and update methods parse the scalar
 * as a boolean. Three readers hold ArhLocker across their whole loop, and the readers that fill
 * typed tables rebuild their adapter's table mappings on every call.
 */
namespace BDConfigTepl
{
#pragma warning disable IDE1006
    using Logging;
    using Npgsql;
    using Storgs;
    using System;
    using System.Data;
    using System.Data.Common;

    /// <summary>
    /// BDConnectPostGre1
    /// </summary>
    public partial class BDConnectPostGre1 : ConnectBDConfig
    {
        #region BDConnectPostGre1 Members

        #region USPDProperties

        /// <summary>
        /// Sends all property arrays and a single uspdId in one call to cmInsertUSPDProperty and
        /// returns the ids that come back in the scalar string. Null is returned both for a
        /// non-connection database error and after the retries run out, so callers cannot tell
        /// these two cases apart.
        /// </summary>
        public override int[] InsertUspdProperty(
            string[] names,
            string[] descriptions,
            string[] values,
            int[] valueTypeCodes,
            int uspdId)
        {
            // Runs before packing, so the packed values string carries whatever
            // ReplaceBlankEntries puts in place of blank entries. Because the array is passed by
            // ref, the local values may point to a new array afterwards; names and descriptions
            // are packed as given.
            ReplaceBlankEntries(ref values);

            // Counts reconnects and bounds the loop. Trace: the first attempt fails, so the count
            // becomes 1 and the loop repeats; the second failure makes it 2 and the loop repeats;
            // the third makes it 3, 3 < 3 is false, and the loop ends. That gives at most three
            // attempts, and fewer if the connection is not open after a ReConnect.
            int connectCount = 0;
            do
            {
                {

                    try
                    {
                        // command is an instance field, and every method in the class overwrites
                        // it. The cast only changes the static type, so parameters set through
                        // command land on cmInsertUSPDProperty itself.
                        command = (NpgsqlCommand)cmInsertUSPDProperty;
                        // Each array becomes one string parameter, so the whole batch reaches the
                        // server in a single ExecuteScalar rather than one call per element.
                        string propertiesValueTypeCodes = Utils.ArrayToString(valueTypeCodes);
                        string propertiesNames = Utils.ArrayToString(names);
                        string propertiesDescriptions = Utils.ArrayToString(descriptions);
                        string propertiesValues = Utils.ArrayToString(values);
                        // Each key number yields the parameter name that StringDecryptor.GetString
                        // returns for it. The same five numbers are reused in UpdateUspdProperty,
                        // so both prepared commands must declare parameters under those names.
                        command.Parameters[StringDecryptor.GetString(-1711328164)].Value = propertiesNames;
                        command.Parameters[StringDecryptor.GetString(-1711328192)].Value = propertiesDescriptions;
                        command.Parameters[StringDecryptor.GetString(-1711328152)].Value = propertiesValues;
                        command.Parameters[StringDecryptor.GetString(-1711328237)].Value = propertiesValueTypeCodes;
                        // The single uspdId is passed as an int here, while UpdateUspdProperty
                        // packs an id array into the same parameter name.
                        command.Parameters[StringDecryptor.GetString(-1711328011)].Value = uspdId;
                        // The scalar must be a string or null. Any other type, DBNull included,
                        // throws InvalidCastException, which the catch does not handle, so it
                        // leaves the method.
                        string s = (string)command.ExecuteScalar();
                        int[] ints = Utils.StringToArray(s);
                        return ints;
                    }
                    catch (NpgsqlException e)
                    {
                        // An NpgsqlException that is not a PostgresException, such as a lost
                        // connection, or a PostgresException with an empty SqlState is logged and
                        // retried. Any other PostgresException ends the method at once with the
                        // failure value and is not logged.
                        if (IsLostConnection(e))
                        {
                            // The exception is logged before ReConnect runs, and the count rises
                            // with each reconnect, so no more than three reconnects happen per
                            // call.
                            Logger.AddMessage(e);
                            connectCount++;
                            this.ReConnect();
                        }
                        else
                        {
                            // Any NpgsqlException that IsLostConnection rejects ends the call at
                            // once, with no retry and no log entry.
                            return null;
                        }
                    }
                }

            } while (
            BDConnection.State == ConnectionState.Open
            && connectCount < 3);

            // Reached after the third connection failure, or when BDConnection is not open after a
            // ReConnect.
            return null;
        }

        /// <summary>
        /// Updates existing properties in one batch. Unlike the insert, uspdId is an array here and
        /// is packed like the other arrays. It returns the server's boolean, or false on failure.
        /// </summary>
        public override bool UpdateUspdProperty(
            string[] names,
            string[] descriptions,
            string[] values,
            int[] valueTypeCodes,
            int[] uspdId)
        {
            // Only values is passed through ReplaceBlankEntries; names, descriptions and type
            // codes are sent as given.
            ReplaceBlankEntries(ref values);

            int connectCount = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmUpdateUSPDProperty;
                    string propertiesNames = Utils.ArrayToString(names);
                    string propertiesDescriptions = Utils.ArrayToString(descriptions);
                    string propertiesValues = Utils.ArrayToString(values);
                    string propertiesValueTypeCodes = Utils.ArrayToString(valueTypeCodes);
                    // The id array is packed and later bound to the parameter name that
                    // InsertUspdProperty uses for its single id.
                    string propertiesIDs = Utils.ArrayToString(uspdId);
                    command.Parameters[StringDecryptor.GetString(-1711328164)].Value = propertiesNames;
                    command.Parameters[StringDecryptor.GetString(-1711328192)].Value = propertiesDescriptions;
                    command.Parameters[StringDecryptor.GetString(-1711328152)].Value = propertiesValues;
                    command.Parameters[StringDecryptor.GetString(-1711328237)].Value = propertiesValueTypeCodes;
                    command.Parameters[StringDecryptor.GetString(-1711328011)].Value = propertiesIDs;
                    // The scalar is turned to text and parsed. A boolean yields "True" or "False",
                    // which bool.Parse accepts. A null scalar throws NullReferenceException and
                    // DBNull yields an empty string that throws FormatException; neither is caught
                    // here.
                    var boolString = command.ExecuteScalar();
                    bool isUpdate = bool.Parse(boolString.ToString());
                    return isUpdate;
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        connectCount++;
                        this.ReConnect();
                    }
                    else
                    {
                        // False stands both for a database error and for an update the server
                        // reported as not done.
                        return false;
                    }
                }

            } while (
            BDConnection.State == ConnectionState.Open
            && connectCount < 3);

            // Reached only after the retries run out or the connection has closed.
            return false;
        }

        #endregion

        #region USPDConnect

        /// <summary>
        /// Метод получения данных из таблицы USPDConnect
        /// </summary>
        /// <param name="puspd_id">ID прибора</param>
        /// <param name="pstarter_id">ID ввода</param>
        /// <returns>Таблица USPDconnect</returns>
        public override System.Data.DataTable GetUSPDConnect(int puspd_id, int pstarter_id)
        {
            // The counter is set up outside the lock, but all attempts, reconnects included, run
            // while ArhLocker is held.
            int connectCount = 0;
            // Holding ArhLocker for the whole loop means another call that locks ArhLocker waits
            // until this read and any reconnects have finished. Write methods in this class do not
            // take this lock.
            lock (ArhLocker)
            {
                do
                {
                    try
                    {
                        // The two parameters are set on cmGetUSPDConnect through the command
                        // field, and then adUspdConnect.Fill runs the query.
                        command = (NpgsqlCommand)cmGetUSPDConnect;
                        command.Parameters[StringDecryptor.GetString(-1711328115)].Value = puspd_id;
                        command.Parameters[StringDecryptor.GetString(-1711341191)].Value = pstarter_id;
                        // A new DataTable is made on each attempt, so a retry does not add rows to
                        // a table a failed attempt may have partly filled.
                        DataTable t = new DataTable();
                        adUspdConnect.Fill(t);
                        return t;
                    }
                    catch (NpgsqlException e)
                    {
                        if (IsLostConnection(e))
                        {
                            Logger.AddMessage(e);
                            connectCount++;
                            this.ReConnect();
                        }
                        else
                        {
                            // Null is returned for a non-connection error and also after the
                            // retries run out.
                            return null;
                        }
                    }

                } while (
                BDConnection.State == ConnectionState.Open
                && connectCount < 3);
                return null;
            }
        }

        /// <summary>
        /// Inserts one USPD connection and returns the id the server gives back, or -1 on any
        /// handled failure.
        /// </summary>
        public override int InsertUSPDConnect(
            string name, string comment, int type, int USPD_Id, int assessmentId, int starter_id)
        {
            int connectCount = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmInsertUSPDConnect;
                    // Each name must match the name the parameter was given when the command was
                    // built, or the indexer throws.
                    command.Parameters[StringDecryptor.GetString(-1711340759)].Value = name;
                    // The key numbers for name, comment, type, assessment and USPD id reappear in
                    // UpdateUSPDConnect, so both commands must use the same parameter names.
                    command.Parameters[StringDecryptor.GetString(-1711340763)].Value = comment;
                    command.Parameters[StringDecryptor.GetString(-1711341302)].Value = type;
                    command.Parameters[StringDecryptor.GetString(-1711339191)].Value = assessmentId;
                    // This is the same key number that GetUSPDConnect uses for puspd_id.
                    command.Parameters[StringDecryptor.GetString(-1711328115)].Value = USPD_Id;
                    command.Parameters[StringDecryptor.GetString(-1711327853)].Value = starter_id;
                    // ExecuteScalar is called on cmInsertUSPDConnect directly. This is the same
                    // object the command field points to, so the parameters set above apply.
                    var objRet = cmInsertUSPDConnect.ExecuteScalar();
                    // Unboxing needs the scalar to be a boxed int. A null, DBNull or other numeric
                    // type throws, and since only NpgsqlException is caught, that exception leaves
                    // the method.
                    int returnId = (int)objRet;
                    return returnId;
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        connectCount++;
                        this.ReConnect();
                    }
                    else
                    {
                        // -1 marks failure, since a real id is taken from the server's scalar.
                        return -1;
                    }
                }

            } while (
            BDConnection.State == ConnectionState.Open
            && connectCount < 3);

            return -1;
        }

        /// <summary>
        /// Updates one USPD connection identified by id. It returns the server's boolean, or false
        /// on failure.
        /// </summary>
        public override bool UpdateUSPDConnect(
            int id, string name, string comment, int type, int USPD_Id, int assessmentId, int pstarter_id)
        {
            int connectCount = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmUpdateUSPDConnect;
                    command.Parameters[StringDecryptor.GetString(-1711340759)].Value = name;
                    command.Parameters[StringDecryptor.GetString(-1711340763)].Value = comment;
                    command.Parameters[StringDecryptor.GetString(-1711341302)].Value = type;
                    command.Parameters[StringDecryptor.GetString(-1711339191)].Value = assessmentId;
                    // id uses a parameter name that the insert does not have; all other names
                    // match InsertUSPDConnect.
                    command.Parameters[StringDecryptor.GetString(-1711325491)].Value = id;
                    command.Parameters[StringDecryptor.GetString(-1711328115)].Value = USPD_Id;
                    command.Parameters[StringDecryptor.GetString(-1711327853)].Value = pstarter_id;
                    // The result is read as a boolean, as in the other update methods. A null or
                    // non-boolean scalar throws an exception that is not caught here.
                    var boolString = command.ExecuteScalar();
                    bool isUpdate = bool.Parse(boolString.ToString());
                    return isUpdate;
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        connectCount++;
                        this.ReConnect();
                    }
                    else
                    {
                        // A non-connection database error gives the same false as an update the
                        // server refused.
                        return false;
                    }
                }

            } while (
            BDConnection.State == ConnectionState.Open
            && connectCount < 3);

            return false;
        }

        #endregion

        #region PatternContingencies

        /// <summary>
        /// Reads every pattern contingency into a typed table while holding ArhLocker. It returns
        /// null on failure.
        /// </summary>
        public override Storgs.DSPatternContingencies.PatternContingenciesDataTable GetPatternContingencies()
        {
            int connectCount = 0;
            lock (ArhLocker)
            {
                // command is set once, before the loop, and ReConnect is not shown to change it.
                // Unlike most methods here, it is not set again on each attempt.
                command = (NpgsqlCommand)cmGetPatternContingencies;

                do
                {
                    try
                    {
                        // A new typed DataSet is made on each attempt, so a retry returns a table
                        // without rows left from a failed attempt.
                        Storgs.DSPatternContingencies ds = new Storgs.DSPatternContingencies();

                        // The mappings are cleared before they are added again, so repeated calls
                        // do not try to add a second mapping for the source table "Table".
                        this.adPatternContingencies.TableMappings.Clear();
                        // "Table" is the default name a DbDataAdapter gives to the first result
                        // set, so this maps the query's only result onto PatternContingenciesView.
                        System.Data.Common.DataTableMapping tableMapping = this.adPatternContingencies.TableMappings.Add("Table", "PatternContingenciesView");
                        // Each mapping renames a result column to the typed table's column. For
                        // example, PatternContingencies_Id from the server fills
                        // _Contingencies_Id. A result column that is renamed on the server would
                        // need its mapping changed here.
                        tableMapping.ColumnMappings.Add("PatternContingencies_Id", "_Contingencies_Id");
                        tableMapping.ColumnMappings.Add("Name", "Name");
                        tableMapping.ColumnMappings.Add("Comment", "Comment");
                        tableMapping.ColumnMappings.Add("PatternContingencies_ActionValue", "Action");
                        tableMapping.ColumnMappings.Add("PatternContingencies_IsAccidentComment", "IsAccidentComment");
                        tableMapping.ColumnMappings.Add("PatternContingencies_IsNormComment", "IsNormComment");
                        tableMapping.ColumnMappings.Add("CheckingInterval", "CheckingInterval");
                        // Only ds.PatternContingencies is filled and returned; the DataSet that
                        // holds it is not returned.
                        this.adPatternContingencies.Fill(ds.PatternContingencies);
                        return ds.PatternContingencies;
                    }
                    catch (NpgsqlException e)
                    {
                        if (IsLostConnection(e))
                        {
                            Logger.AddMessage(e);
                            connectCount++;
                            this.ReConnect();
                        }
                        else
                        {
                            // Null means a non-connection error, the same value used after the
                            // retries run out.
                            return null;
                        }
                    }

                } while (
                BDConnection.State == ConnectionState.Open
                && connectCount < 3);
                return null;
            }
        }

        /// <summary>
        /// Inserts a batch of pattern contingencies from six arrays and returns the new ids from
        /// the scalar string, or null.
        /// </summary>
        public override int[] InsertPatternContingencies(
            string[] names,
            string[] comments,
            int[] actionValues,
            string[] accidentComments,
            string[] normComments,
            int[] checkingIntervals)
        {
            // Only the three comment arrays go through ReplaceBlankEntries; names, action values
            // and checking intervals are packed as given.
            ReplaceBlankEntries(ref comments);
            ReplaceBlankEntries(ref accidentComments);
            ReplaceBlankEntries(ref normComments);

            int connectCount = 0;
            do
            {
                try
                {
                    // Inserting and updating use separate prepared commands that share the same
                    // parameter names for the common fields.
                    command = (NpgsqlCommand)cmInsertPatternContingencies;
                    string patternContingenciesNames = Utils.ArrayToString(names);
                    string patternContingenciesComments = Utils.ArrayToString(comments);
                    string patternContingenciesActionValues = Utils.ArrayToString(actionValues);
                    string patternContingenciesAccidentComments = Utils.ArrayToString(accidentComments);
                    string patternContingenciesNormComments = Utils.ArrayToString(normComments);
                    string patternContingenciesCheckingIntervals = Utils.ArrayToString(checkingIntervals);
                    // These six key numbers are reused in UpdatePatternContingencies. The comment
                    // key is also used by the device pattern and contingency commands.
                    command.Parameters[StringDecryptor.GetString(-1711340484)].Value = patternContingenciesNames;
                    command.Parameters[StringDecryptor.GetString(-1711339202)].Value = patternContingenciesComments;
                    command.Parameters[StringDecryptor.GetString(-1711327899)].Value = patternContingenciesActionValues;
                    command.Parameters[StringDecryptor.GetString(-1711327978)].Value = patternContingenciesAccidentComments;
                    command.Parameters[StringDecryptor.GetString(-1711327942)].Value = patternContingenciesNormComments;
                    command.Parameters[StringDecryptor.GetString(-1711326299)].Value = patternContingenciesCheckingIntervals;
                    // As in the other inserts, the scalar must be a string; the ids come from
                    // Utils.StringToArray.
                    string s = (string)command.ExecuteScalar();
                    int[] ints = Utils.StringToArray(s);
                    return ints;
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        connectCount++;
                        this.ReConnect();
                    }
                    else
                    {
                        // The caller gets null for a database error and after the retries run out.
                        return null;
                    }
                }

            } while (
            BDConnection.State == ConnectionState.Open
            && connectCount < 3);

            return null;
        }

        /// <summary>
        /// Deletes pattern contingencies by id in one call. It returns true once the command runs
        /// without throwing.
        /// </summary>
        public override bool DeletePatternContingencies(int[] ids)
        {
            int connectCount = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmDeletePatternContingencies;
                    string assessmenIDs = Utils.ArrayToString(ids);
                    // This key number is also the id parameter of UpdatePatternContingencies and
                    // the pattern-id parameter of the contingency insert and update.
                    command.Parameters[StringDecryptor.GetString(-1711327617)].Value = assessmenIDs;
                    // The scalar result is ignored, so true means only that no exception was
                    // raised, not that any row was removed.
                    command.ExecuteScalar();
                    return true;
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        connectCount++;
                        this.ReConnect();
                    }
                    else
                    {
                        // Non-connection errors give false at once, without retrying.
                        return false;
                    }
                }

            } while (
            BDConnection.State == ConnectionState.Open
            && connectCount < 3);

            // Reached when the retries run out or the connection is closed after a ReConnect.
            return false;
        }

        /// <summary>
        /// Updates pattern contingencies in one batch using the same packing as the insert, plus
        /// the id array.
        /// </summary>
        public override bool UpdatePatternContingencies(
            int[] ids,
            string[] names,
            string[] comments,
            int[] actionValues,
            string[] accidentComments,
            string[] normComments,
            int[] checkingIntervals)
        {
            // These blank replacements match the insert, so inserted and updated rows are treated
            // the same way.
            ReplaceBlankEntries(ref comments);
            ReplaceBlankEntries(ref accidentComments);
            ReplaceBlankEntries(ref normComments);

            int connectCount = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmUpdatePatternContingencies;
                    string patternContingenciesIDs = Utils.ArrayToString(ids);
                    string patternContingenciesNames = Utils.ArrayToString(names);
                    string patternContingenciesComments = Utils.ArrayToString(comments);
                    string patternContingenciesActionValues = Utils.ArrayToString(actionValues);
                    string patternContingenciesAccidentComments = Utils.ArrayToString(accidentComments);
                    string patternContingenciesNormComments = Utils.ArrayToString(normComments);
                    string patternContingenciesCheckingIntervals = Utils.ArrayToString(checkingIntervals);
                    command.Parameters[StringDecryptor.GetString(-1711340484)].Value = patternContingenciesNames;
                    command.Parameters[StringDecryptor.GetString(-1711339202)].Value = patternContingenciesComments;
                    command.Parameters[StringDecryptor.GetString(-1711327899)].Value = patternContingenciesActionValues;
                    command.Parameters[StringDecryptor.GetString(-1711327978)].Value = patternContingenciesAccidentComments;
                    command.Parameters[StringDecryptor.GetString(-1711327942)].Value = patternContingenciesNormComments;
                    command.Parameters[StringDecryptor.GetString(-1711326299)].Value = patternContingenciesCheckingIntervals;
                    // The id array is bound last; order among named parameters has no effect
                    // because each is found by name.
                    command.Parameters[StringDecryptor.GetString(-1711327617)].Value = patternContingenciesIDs;
                    // The scalar is parsed as a boolean; a null or non-boolean result throws an
                    // exception that the catch does not handle.
                    var boolString = command.ExecuteScalar();
                    bool isUpdate = bool.Parse(boolString.ToString());
                    return isUpdate;
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        connectCount++;
                        this.ReConnect();
                    }
                    else
                    {
                        // False here cannot be told apart from an update the server reported as
                        // not done.
                        return false;
                    }
                }

            } while (
            BDConnection.State == ConnectionState.Open
            && connectCount < 3);

            return false;
        }

        #endregion

        #region DevicePatternContingencies

        /// <summary>
        /// Reads device pattern contingencies into a typed table. Unlike the other two mapped
        /// readers, it does not take ArhLocker.
        /// </summary>
        public override Storgs.DSDevicePatternContingencies.DevicePatternContingenciesDataTable GetDevicePatternContingencies()
        {
            command = (NpgsqlCommand)cmGetDevicePatternContingencies;
            int connectCount = 0;
            do
            {
                try
                {
                    // A new DataSet is made on each attempt, so a retry starts with an empty
                    // table.
                    Storgs.DSDevicePatternContingencies ds = new Storgs.DSDevicePatternContingencies();

                    // Clearing first keeps repeated calls from adding a second mapping for
                    // "Table".
                    this.adDevicePatternContingencies.TableMappings.Clear();
                    System.Data.Common.DataTableMapping tableMapping = this.adDevicePatternContingencies.TableMappings.Add("Table", "DevicePatternContingencies");
                    // The server returns the id as x_devicepatterncontingencies_id, and it fills
                    // the typed column _Contingencies_Id. The accident and norm columns keep the
                    // PatternContingencies_ source names.
                    tableMapping.ColumnMappings.Add("x_devicepatterncontingencies_id", "_Contingencies_Id");
                    tableMapping.ColumnMappings.Add("Name", "Name");
                    tableMapping.ColumnMappings.Add("Comment", "Comment");
                    tableMapping.ColumnMappings.Add("PatternContingencies_IsAccidentComment", "IsAccidentComment");
                    tableMapping.ColumnMappings.Add("PatternContingencies_IsNormComment", "IsNormComment");
                    // Only the DevicePatternContingencies table of the DataSet is filled and
                    // returned.
                    this.adDevicePatternContingencies.Fill(ds.DevicePatternContingencies);
                    return ds.DevicePatternContingencies;
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        connectCount++;
                        this.ReConnect();
                    }
                    else
                    {
                        // Null is returned for a non-connection error and again after the retries
                        // run out.
                        return null;
                    }
                }

            } while (
            BDConnection.State == ConnectionState.Open
            && connectCount < 3);

            return null;
        }

        /// <summary>
        /// Inserts device pattern contingencies. It uses the pattern-contingency parameter names
        /// for the four shared fields and has no action or interval parameters.
        /// </summary>
        public override int[] InsertDevicePatternContingencies(
            string[] names,
            string[] comments,
            string[] accidentComments,
            string[] normComments)
        {
            // All three comment arrays are passed through ReplaceBlankEntries; names are not.
            ReplaceBlankEntries(ref comments);
            ReplaceBlankEntries(ref accidentComments);
            ReplaceBlankEntries(ref normComments);

            int connectCount = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmInsertDevicePatternContingencies;
                    string patternContingenciesNames = Utils.ArrayToString(names);
                    string patternContingenciesComments = Utils.ArrayToString(comments);
                    string patternContingenciesAccidentComments = Utils.ArrayToString(accidentComments);
                    string patternContingenciesNormComments = Utils.ArrayToString(normComments);
                    // These key numbers are the same as in InsertPatternContingencies, so
                    // cmInsertDevicePatternContingencies must declare parameters with those names.
                    command.Parameters[StringDecryptor.GetString(-1711340484)].Value = patternContingenciesNames;
                    command.Parameters[StringDecryptor.GetString(-1711339202)].Value = patternContingenciesComments;
                    command.Parameters[StringDecryptor.GetString(-1711327978)].Value = patternContingenciesAccidentComments;
                    command.Parameters[StringDecryptor.GetString(-1711327942)].Value = patternContingenciesNormComments;
                    // The ids come from the scalar string, which must be a string or null.
                    string s = (string)command.ExecuteScalar();
                    int[] ints = Utils.StringToArray(s);
                    return ints;

                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        connectCount++;
                        this.ReConnect();
                    }
                    else
                    {
                        // Null here also stands for a failure after retries.
                        return null;
                    }
                }

            } while (
            BDConnection.State == ConnectionState.Open
            && connectCount < 3);

            return null;
        }

        /// <summary>
        /// Deletes device pattern contingencies by id and returns true once the command runs
        /// without error.
        /// </summary>
        public override bool DeleteDevicePatternContingencies(int[] ids)
        {
            int connectCount = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmDeleteDevicePatternContingencies;
                    string assessmenIDs = Utils.ArrayToString(ids);
                    // This id key differs from the one used by DeletePatternContingencies but
                    // matches UpdateDevicePatternContingencies.
                    command.Parameters[StringDecryptor.GetString(-1711328655)].Value = assessmenIDs;
                    // The scalar is ignored, so true does not mean that any rows matched.
                    command.ExecuteScalar();
                    return true;
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        connectCount++;
                        this.ReConnect();
                    }
                    else
                    {
                        // A non-connection error gives false with no retry and no log entry.
                        return false;
                    }
                }

            } while (
            BDConnection.State == ConnectionState.Open
            && connectCount < 3);

            return false;
        }

        /// <summary>
        /// Updates device pattern contingencies by id, with the same blank handling and parameter
        /// names as the device insert.
        /// </summary>
        public override bool UpdateDevicePatternContingencies(
            int[] ids,
            string[] names,
            string[] comments,
            string[] accidentComments,
            string[] normComments)
        {
            ReplaceBlankEntries(ref comments);
            ReplaceBlankEntries(ref accidentComments);
            ReplaceBlankEntries(ref normComments);

            int connectCount = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmUpdateDevicePatternContingencies;
                    string patternContingenciesIDs = Utils.ArrayToString(ids);
                    string patternContingenciesNames = Utils.ArrayToString(names);
                    string patternContingenciesComments = Utils.ArrayToString(comments);
                    string patternContingenciesAccidentComments = Utils.ArrayToString(accidentComments);
                    string patternContingenciesNormComments = Utils.ArrayToString(normComments);
                    command.Parameters[StringDecryptor.GetString(-1711340484)].Value = patternContingenciesNames;
                    command.Parameters[StringDecryptor.GetString(-1711339202)].Value = patternContingenciesComments;
                    command.Parameters[StringDecryptor.GetString(-1711327978)].Value = patternContingenciesAccidentComments;
                    command.Parameters[StringDecryptor.GetString(-1711327942)].Value = patternContingenciesNormComments;
                    // The id key matches DeleteDevicePatternContingencies.
                    command.Parameters[StringDecryptor.GetString(-1711328655)].Value = patternContingenciesIDs;
                    // The result is read as a boolean; a null or non-boolean scalar throws past
                    // the catch.
                    var boolString = command.ExecuteScalar();
                    bool isUpdate = bool.Parse(boolString.ToString());
                    return isUpdate;
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        connectCount++;
                        this.ReConnect();
                    }
                    else
                    {
                        // False also covers an update the server reported as not done.
                        return false;
                    }
                }

            } while (
            BDConnection.State == ConnectionState.Open
            && connectCount < 3);

            return false;
        }

        #endregion

        #region Contingencies

        /// <summary>
        /// Reads contingencies for a set of assessment ids into a typed table while holding
        /// ArhLocker, and returns null on failure.
        /// </summary>
        public override Storgs.DSContingencies.ContingenciesDataTable GetContingencies(int[] assessmentIds)
        {
            int connectCount = 0;
            // The ids are packed once, before the lock, and the same string is reused on every
            // retry.
            string assessmentIdsToString = Utils.ArrayToString(assessmentIds);

            lock (ArhLocker)
            {
                do
                {
                    try
                    {
                        // command is set again on each attempt, so the parameter value is written
                        // again after a ReConnect.
                        command = (NpgsqlCommand)cmGetContingencies;
                        command.Parameters[StringDecryptor.GetString(-1711339730)].Value = assessmentIdsToString;
                        Storgs.DSContingencies ds = new Storgs.DSContingencies();

                        this.adContingencies.TableMappings.Clear();
                        // The server's single result is mapped onto ContingenciesView; clearing
                        // the mappings first keeps a second mapping for "Table" from being added.
                        System.Data.Common.DataTableMapping tableMapping = this.adContingencies.TableMappings.Add("Table", "ContingenciesView");
                        tableMapping.ColumnMappings.Add("ContingenciesView_Id", "_Contingencies_Id");
                        tableMapping.ColumnMappings.Add("PatternContingencies_Id", "_PatternContingencies_Id");
                        // x_assessmentids from the server fills _Assessment_Id in the typed table.
                        tableMapping.ColumnMappings.Add("x_assessmentids", "_Assessment_Id");
                        tableMapping.ColumnMappings.Add("Comment", "Comment");
                        tableMapping.ColumnMappings.Add("Contingencies_IsAutostart", "IsAutostart");
                        tableMapping.ColumnMappings.Add("Contingencies_IsLogging", "IsLogging");
                        // Only ds.Contingencies is filled and returned.
                        this.adContingencies.Fill(ds.Contingencies);
                        return ds.Contingencies;
                    }
                    catch (NpgsqlException e)
                    {
                        if (IsLostConnection(e))
                        {
                            Logger.AddMessage(e);
                            connectCount++;
                            this.ReConnect();
                        }
                        else
                        {
                            // Null means a non-connection error, the same value used after the
                            // retries run out.
                            return null;
                        }
                    }

                } while (
                BDConnection.State == ConnectionState.Open
                && connectCount < 3);
                return null;
            }
        }

        /// <summary>
        /// Inserts contingencies in one batch and returns the new ids parsed from the scalar
        /// string.
        /// </summary>
        public override int[] InsertContingencies(
            int[] patternIds,
            int[] parameterIds,
            string[] comments,
            int[] isAutoStarts,
            int[] isLoggings)
        {
            // Only comments go through ReplaceBlankEntries; the id and flag arrays are packed as
            // given.
            ReplaceBlankEntries(ref comments);

            int connectCount = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmInsertContingencies;
                    string contingenciesPatternIds = Utils.ArrayToString(patternIds);
                    // parameterIds is packed into a string named for assessments and bound to its
                    // own parameter key.
                    string contingenciesAssessmentIds = Utils.ArrayToString(parameterIds);
                    string contingenciesComments = Utils.ArrayToString(comments);
                    string contingenciesIsAutoStarts = Utils.ArrayToString(isAutoStarts);
                    string contingenciesIsLoggings = Utils.ArrayToString(isLoggings);
                    // The pattern ids use the same key number as the id parameter of the pattern
                    // contingency update and delete.
                    command.Parameters[StringDecryptor.GetString(-1711327617)].Value = contingenciesPatternIds;
                    command.Parameters[StringDecryptor.GetString(-1711339794)].Value = contingenciesAssessmentIds;
                    command.Parameters[StringDecryptor.GetString(-1711339202)].Value = contingenciesComments;
                    // The auto-start and logging flags arrive as int arrays and are packed like
                    // the other arrays; their key numbers are shared with UpdateContingencies.
                    command.Parameters[StringDecryptor.GetString(-1711328318)].Value = contingenciesIsAutoStarts;
                    command.Parameters[StringDecryptor.GetString(-1711328271)].Value = contingenciesIsLoggings;
                    // The scalar must be a string or null for this cast to succeed.
                    string s = (string)command.ExecuteScalar();
                    int[] ints = Utils.StringToArray(s);
                    return ints;
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        connectCount++;
                        this.ReConnect();
                    }
                    else
                    {
                        // Null also stands for a failure after retries.
                        return null;
                    }
                }

            } while (
            BDConnection.State == ConnectionState.Open
            && connectCount < 3);

            return null;
        }

        /// <summary>
        /// Updates contingencies by id. Unlike the insert, it has no parameter for parameterIds.
        /// </summary>
        public override bool UpdateContingencies(
            int[] ids,
            int[] patternIds,
            string[] comments,
            int[] isAutoStarts,
            int[] isLoggings)
        {
            ReplaceBlankEntries(ref comments);

            int connectCount = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmUpdateContingencies;
                    string contingenciesIds = Utils.ArrayToString(ids);
                    string contingenciesPatternIds = Utils.ArrayToString(patternIds);
                    string contingenciesComments = Utils.ArrayToString(comments);
                    string contingenciesIsAutoStarts = Utils.ArrayToString(isAutoStarts);
                    string contingenciesIsLoggings = Utils.ArrayToString(isLoggings);
                    // This id key is shared with DeleteContingencies.
                    command.Parameters[StringDecryptor.GetString(-1711328370)].Value = contingenciesIds;
                    command.Parameters[StringDecryptor.GetString(-1711327617)].Value = contingenciesPatternIds;
                    command.Parameters[StringDecryptor.GetString(-1711339202)].Value = contingenciesComments;
                    command.Parameters[StringDecryptor.GetString(-1711328318)].Value = contingenciesIsAutoStarts;
                    command.Parameters[StringDecryptor.GetString(-1711328271)].Value = contingenciesIsLoggings;
                    // The boolean scalar is parsed from its text; a null or non-boolean result
                    // throws past the catch.
                    var boolString = command.ExecuteScalar();
                    bool isUpdate = bool.Parse(boolString.ToString());
                    return isUpdate;
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        connectCount++;
                        this.ReConnect();
                    }
                    else
                    {
                        // False cannot be told apart from an update the server refused.
                        return false;
                    }
                }

            } while (
            BDConnection.State == ConnectionState.Open
            && connectCount < 3);

            return false;
        }

        /// <summary>
        /// Deletes contingencies by id and returns true once the command runs without throwing.
        /// </summary>
        public override bool DeleteContingencies(int[] ids)
        {
            int connectCount = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmDeleteContingencies;
                    string contingenciesIds = Utils.ArrayToString(ids);
                    // The packed ids use the same parameter name as in UpdateContingencies.
                    command.Parameters[StringDecryptor.GetString(-1711328370)].Value = contingenciesIds;
                    // The scalar is discarded; success here means only that no exception was
                    // raised.
                    command.ExecuteScalar();
                    return true;
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        connectCount++;
                        this.ReConnect();
                    }
                    else
                    {
                        // A non-connection error gives false at once.
                        return false;
                    }
                }

            } while (
            BDConnection.State == ConnectionState.Open
            && connectCount < 3);

            return false;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Получение свойств БД из PropertiesBD
        /// </summary>
        /// <returns>DataSet</returns>
        public override System.Data.DataSet GetBDPropertiesDataSet()
        {
            // The DataSet is created once, before the loop, so every retry fills this same
            // instance.
            System.Data.DataSet ds = new System.Data.DataSet();
            int connectCount = 0;
            do
            {
                try
                {
                    // The command field is pointed at cmGetPropertiesBD, but adPropertiesBD.Fill
                    // is what runs the query; no parameters are set.
                    command = (NpgsqlCommand)cmGetPropertiesBD;
                    // Fill adds a table to the DataSet for the result, and the DataSet is returned
                    // whole.
                    this.adPropertiesBD.Fill(ds);
                    return ds;
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        connectCount++;
                        this.ReConnect();
                    }
                    else
                    {
                        // Null is returned for a non-connection error, the same as when the
                        // retries run out.
                        return null;
                    }
                }

            } while (
            BDConnection.State == ConnectionState.Open
            && connectCount < 3);

            return null;
        }

        /// <summary>
        /// Установка новых значений свойств в PropertiesBD
        /// </summary>
        /// <returns>Успешность</returns>
        public override bool RefreshBDProperties(string[] names, string[] values)
        {
            // Only values goes through ReplaceBlankEntries; names are packed as given.
            ReplaceBlankEntries(ref values);

            int connectCount = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmRefreshPropertyBD;
                    string cmRefreshPropertyBDNames = Utils.ArrayToString(names);
                    string cmRefreshPropertyBDValues = Utils.ArrayToString(values);
                    // These key numbers are the same as the names and values parameters of the
                    // USPD property commands, so cmRefreshPropertyBD must use those parameter
                    // names.
                    command.Parameters[StringDecryptor.GetString(-1711328164)].Value = cmRefreshPropertyBDNames;
                    command.Parameters[StringDecryptor.GetString(-1711328152)].Value = cmRefreshPropertyBDValues;
                    // The boolean scalar is parsed from its text; a null or non-boolean result
                    // throws an exception that is not caught.
                    var boolString = command.ExecuteScalar();
                    bool isUpdate = bool.Parse(boolString.ToString());
                    return isUpdate;
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        connectCount++;
                        this.ReConnect();
                    }
                    else
                    {
                        // False covers both a non-connection database error and a refresh the
                        // server reported as not done.
                        return false;
                    }
                }

            } while (
            BDConnection.State == ConnectionState.Open
            && connectCount < 3);

            // Reached after three failed attempts or once the connection is no longer open.
            return false;
        }

        #endregion

        #endregion
    }
}
