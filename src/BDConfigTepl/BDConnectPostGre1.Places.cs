/*
 * Reads and writes PostgreSQL data for places, PLC property types, archive types, assessment
 * parameters and the master/dependent links between those parameters. Write methods run arrays
 * through ReplaceBlankEntries and join them with Storgs.Utils.ArrayToString, so each column
 * reaches the database as one string. They then put these on prepared commands that the class
 * keeps in fields, and run them with ExecuteScalar or a data adapter. Methods that send a command
 * first point the shared command field at it, and their parameter keys often repeat, so one key
 * can be used by several commands. Most methods share one retry loop: a lost connection is logged,
 * followed by ReConnect, and at most three attempts in all. Any other database error ends the call
 * with false or null.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Npgsql;
using System.Windows.Forms;
using Logging;
using Storgs;

namespace BDConfigTepl
{
    /// <summary>
    /// —писание структуры, описывающей подключение в базе.
    /// </summary>
    public partial class BDConnectPostGre1 : ConnectBDConfig
    {
        /// <summary>
        /// —охранить свойство типа ѕЋ ” в базе
        /// </summary>
        /// <param name="pprop_ids">id свойства</param>
        /// <param name="pNames">»мена свойств</param>
        /// <param name="pComments">ќписани€ свойств</param>
        /// <param name="pTypeValues">“ипы свойств</param>
        /// <param name="pdefaultVals">«начени€ по умолчанию</param>
        /// <param name="canwrites">ѕризнаки типов для записи</param>
        /// <returns></returns>
        public override bool UpdatePropertyTypePlc(int[] pprop_ids,
            string[] pNames, string[] pComments, string[] pTypeValues, string[] pdefaultVals,
            bool[] canwrites)
        {

            // Passed by reference, so after these calls the variables may point at other arrays
            // than the caller's. pprop_ids and canwrites are not int or string arrays of this kind
            // and are not passed through.
            ReplaceBlankEntries(ref pNames);
            ReplaceBlankEntries(ref pComments);
            ReplaceBlankEntries(ref pTypeValues);
            ReplaceBlankEntries(ref pdefaultVals);

            // The flags become 1 and 0 so that ArrayToString can join them like the other arrays.
            // For example, {true, false, true} becomes the list 1, 0, 1.
            var cws = new List<int>();
            foreach (var cw in canwrites)
                cws.Add(cw ? 1 : 0);

            {
                // All six strings are built once, before the loop, so every retry sends exactly
                // the same text.
                string Ids = Storgs.Utils.ArrayToString(pprop_ids);
                var rNames = Storgs.Utils.ArrayToString(pNames);
                var rTypeValues = Storgs.Utils.ArrayToString(pTypeValues);
                var rdefaultVals = Storgs.Utils.ArrayToString(pdefaultVals);
                var rComments = Storgs.Utils.ArrayToString(pComments);
                var rcws = Storgs.Utils.ArrayToString(cws.ToArray());
                // i counts lost-connection failures. It is checked in the loop condition together
                // with the connection state.
                int i = 0;
                do
                {
                    try
                    {
                        // The parameters are set inside the try, so each retry writes them onto
                        // the command again, even after ReConnect.
                        command = (NpgsqlCommand)cmUpdatePropertyTypePlace;
                        command.Parameters[StringDecryptor.GetString(-1711340399)].Value = Ids;
                        command.Parameters[StringDecryptor.GetString(-1711339423)].Value = rNames;
                        command.Parameters[StringDecryptor.GetString(-1711339492)].Value = rComments;
                        command.Parameters[StringDecryptor.GetString(-1711341492)].Value = rTypeValues;
                        command.Parameters[StringDecryptor.GetString(-1711341454)].Value = rdefaultVals;
                        command.Parameters[StringDecryptor.GetString(-1711341465)].Value = rcws;

                        // The scalar is cast straight to bool. A result of another type throws
                        // InvalidCastException, which this catch does not take, so it reaches the
                        // caller. UpdateAssessmentPlace parses the text with bool.Parse instead.
                        return (bool)command.ExecuteScalar();
                    }
                    catch (NpgsqlException e)
                    {
                        // An NpgsqlException that is not a PostgresException, such as a connection
                        // failure, or a PostgresException with an empty SqlState, is logged and
                        // retried. A PostgresException with any other SqlState goes to the else
                        // branch and ends the call at once.
                        if (IsLostConnection(e))
                        {
                            // The failure is logged before i grows and ReConnect runs, so every
                            // lost-connection attempt leaves one log entry.
                            Logger.AddMessage(e);
                            i++;
                            // ReConnect runs before the loop condition reads BDConnection.State.
                            // If the connection is not Open after it, the loop stops with no
                            // further attempt.
                            ReConnect();
                        }
                        else
                        {
                            // The caller gets the same false here as when the retries run out, so
                            // the two cases look the same from outside.
                            return false;
                        }
                    }
                } while (this.BDConnection.State == ConnectionState.Open && i < 3);
                // Reached only after three lost connections, or when the connection is not Open
                // after ReConnect.
                return false;
            }
        }


        /// <summary>
        /// ¬ернуть список свойств тип ¬–
        /// </summary>
        /// <returns></returns>
        public override DSPropPlc.PropPlcDataTable GetProperTypeConnect()
        {
            // The command field is assigned once, before the loop. The rows themselves come
            // through adProperTypeConnect.Fill.
            command = (NpgsqlCommand)cmGetProperTypeConnect;
            int i = 0;
            do
            {
                try
                {
                    // A new DSPropPlc is made on every attempt, so a retry never returns rows left
                    // over from a failed fill.
                    var ds = new DSPropPlc();
                    adProperTypeConnect.Fill(ds.PropPlc);
                    return ds.PropPlc;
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
                    {
                        // A database error other than a lost connection gives null, so callers
                        // must check for null before use.
                        return null;
                    }
                }
            } while (this.BDConnection.State == ConnectionState.Open && i < 3);
            // Null also when the retries run out or the connection is no longer Open.
            return null;
        }

        /// <summary>
        /// ¬ернуть список свойств ѕЋ ” по id 
        /// </summary>
        /// <param name="id">id</param>
        /// <returns></returns>
        /// <remarks>
        /// ќсторожно вызов инициирует вызов - "список GetProperTypeConnect"
        /// </remarks>
        public override DSPropPlc.PropPlcDataTable GetProperTypeConnect(int id)
        {
            // This overload never returns null. When the full list fails to load or no row
            // matches, the table it returns is empty.
            DSPropPlc.PropPlcDataTable Tb = new DSPropPlc.PropPlcDataTable();
            // Loads the complete list through the parameterless overload, with that method's retry
            // loop, and filters it in memory. The cost therefore follows the size of the full
            // list, not the number of matches.
            var list_prop = GetProperTypeConnect();
            if (list_prop != null)
                foreach (DSPropPlc.PropPlcRow Row in list_prop)
                {
                    // For example, with id = 5 and rows with ids 5, 7 and 5, two rows are copied.
                    // Duplicate ids are kept.
                    if (Row.id == id)
                    {
                        // A new row is built and its fields copied because a DataRow belongs to
                        // one table and can't be added to another. Only id, ValueProp, TypeProp
                        // and id_owner are copied.
                        var r = Tb.NewPropPlcRow();
                        r.id = Row.id;
                        r.ValueProp = Row.ValueProp;
                        r.TypeProp = Row.TypeProp;
                        r.id_owner = Row.id_owner;
                        Tb.AddPropPlcRow(r);
                    }
                }
            return Tb;
        }

        /// <summary>
        /// ¬ернуть список типов архивов
        /// </summary>
        /// <returns></returns>
        public override DsTypeArh.TypeArhivDataTable GetTypeConnect()
        {
            // Same pattern as GetProperTypeConnect: the command field is set once and the adapter
            // does the reading.
            command = (NpgsqlCommand)cmGetTypeConnect;
            int i = 0;
            do
            {
                try
                {
                    // A new DsTypeArh on every attempt, so each retry starts from an empty
                    // TypeArhiv table.
                    var ds = new DsTypeArh();
                    adTypeConnect.Fill(ds.TypeArhiv);
                    return ds.TypeArhiv;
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
                    {
                        return null;
                    }
                }
            } while (this.BDConnection.State == ConnectionState.Open && i < 3);
            return null;
        }

        /// <summary>
        /// ¬ернуть список контроллеров
        /// </summary>
        /// <returns></returns>
        public override DSPlacePostGr.PlaceInfoDataTable GetAssessmentChildPlace(int parentId)
        {
            // Unlike GetProperTypeConnect, the dataset is created once before the loop, so every
            // attempt fills the same PlaceInfo table.
            var ds = new DSPlacePostGr();
            ((NpgsqlCommand)cmGetAssesmentPlaces).Parameters[StringDecryptor.GetString(-1711339303)].Value = parentId;
            int i = 0;
            do
            {
                try
                {
                    adAssesmentPlaces.Fill(ds.PlaceInfo);
                    return ds.PlaceInfo;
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
                    {
                        return null;
                    }
                }
            } while (this.BDConnection.State == ConnectionState.Open && i < 3);
            return null;
        }

        /// <summary>
        /// ѕолучить техноологию по id
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public override DSPlacePostGr.PlaceInfoDataTable GetAssessmentPlace(int Id)
        {
            // Same shape as GetAssessmentChildPlace, but it takes a single Id and uses
            // adAssesmentPlace and cmGetAssesmentPlace.
            var ds = new DSPlacePostGr();
            ((NpgsqlCommand)cmGetAssesmentPlace).Parameters[StringDecryptor.GetString(-1711339287)].Value = Id;
            int i = 0;
            do
            {
                try
                {
                    adAssesmentPlace.Fill(ds.PlaceInfo);
                    return ds.PlaceInfo;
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
                    {
                        return null;
                    }
                }
            } while (this.BDConnection.State == ConnectionState.Open && i < 3);
            return null;
        }

        /// <summary>
        /// ѕолучить техноологию использует таблица связей
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public override System.Data.DataTable GetPlaceUserPatterns(int Id)
        {
            // An untyped DataTable. Fill adds columns from the result set, since the table starts
            // with none.
            var ds = new System.Data.DataTable();
            ((NpgsqlCommand)cmGetPlaceUserPatterns).Parameters[StringDecryptor.GetString(-1711339336)].Value = Id;
            int i = 0;
            do
            {
                try
                {
                    adPlaceUserPatterns.Fill(ds);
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
                    {
                        return null;
                    }
                }
            } while (this.BDConnection.State == ConnectionState.Open && i < 3);
            return null;
        }

        /// <summary>
        /// ѕолучить техноологию использует таблица связей
        /// </summary>
        /// <returns></returns>
        public override System.Data.DataTable GetDbPatterns()
        {
            // No parameters are set. The result is whatever adGetDbPatterns returns, in an untyped
            // table.
            var ds = new System.Data.DataTable();
            int i = 0;
            do
            {
                try
                {
                    adGetDbPatterns.Fill(ds);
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
                    {
                        return null;
                    }
                }
            } while (this.BDConnection.State == ConnectionState.Open && i < 3);
            return null;
        }

        /// <summary>
        /// ќбновить данные контроллера в базе
        /// </summary>
        /// <param name="ids">id контроллеров</param>
        /// <param name="names">»мена</param>
        /// <param name="comments">Ёкоментари</param>
        /// <param name="types">“ипы контроллеров</param>
        /// <returns></returns>
        public override bool UpdateAssessmentPlace(string[] ids, string[] names, string[] comments, string[] types, string[] codes,
            string[] parents)
        {
            // The ids arrive as strings here and go through ReplaceBlankEntries with the other
            // columns. DeleteAssessmentPlace takes int ids instead.
            ReplaceBlankEntries(ref ids);
            ReplaceBlankEntries(ref names);
            ReplaceBlankEntries(ref comments);
            ReplaceBlankEntries(ref types);
            ReplaceBlankEntries(ref codes);
            ReplaceBlankEntries(ref parents);
            string Ids = Storgs.Utils.ArrayToString(ids);
            var rNames = Storgs.Utils.ArrayToString(names);
            var rComments = Storgs.Utils.ArrayToString(comments);
            var rTypes = Storgs.Utils.ArrayToString(types);
            var rCodes = Storgs.Utils.ArrayToString(codes);
            var rParents = Storgs.Utils.ArrayToString(parents);
            // Unlike UpdatePropertyTypePlc, the parameters are assigned once, before the loop, so
            // a retry after ReConnect runs with the values already on the command.
            command = (NpgsqlCommand)cmUpdateAssesmentPlaces;
            // This id key is the same one DeleteAssessmentPlace uses. The names and comments keys
            // are shared with UpdatePropertyTypePlc and InsertAssessmentPlace.
            command.Parameters[StringDecryptor.GetString(-1711339408)].Value = Ids;
            command.Parameters[StringDecryptor.GetString(-1711339423)].Value = rNames;
            command.Parameters[StringDecryptor.GetString(-1711339492)].Value = rComments;
            command.Parameters[StringDecryptor.GetString(-1711339508)].Value = rTypes;
            command.Parameters[StringDecryptor.GetString(-1711339459)].Value = rCodes;
            command.Parameters[StringDecryptor.GetString(-1711339475)].Value = rParents;
            int i = 0;
            do
            {
                try
                {
                    // The scalar is turned into text and parsed, so "True" or "false" in any case
                    // is accepted. A null result or text that isn't a boolean throws outside
                    // NpgsqlException, and that exception is not caught here.
                    return bool.Parse(command.ExecuteScalar().ToString());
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
                    {
                        return false;
                    }
                }
            } while (this.BDConnection.State == ConnectionState.Open && i < 3);
            return false;
        }

        /// <summary>
        /// ’ранения использ€уемых технологий
        /// </summary>
        /// <returns></returns>
        public override bool UpdatePlaceUserPatterns(int place_id, string pat_ids)
        {
            // pat_ids is sent exactly as given. It is already one string, so it skips
            // ReplaceBlankEntries and ArrayToString.
            command = (NpgsqlCommand)cmUpdatePlaceUserPatterns;
            command.Parameters[StringDecryptor.GetString(-1711339336)].Value = place_id;
            command.Parameters[StringDecryptor.GetString(-1711339019)].Value = pat_ids;
            int i = 0;
            do
            {
                try
                {
                    // Parsed the same way as in UpdateAssessmentPlace, so the scalar must read as
                    // a boolean.
                    return bool.Parse(command.ExecuteScalar().ToString());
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
                    {
                        return false;
                    }
                }
            } while (this.BDConnection.State == ConnectionState.Open && i < 3);
            return false;
        }

        /// <summary>
        /// ƒобавление технологии
        /// </summary>
        /// <returns></returns>
        public override int[] InsertAssessmentPlace(string[] names, string[] comments, string[] types, string[] codes,
            string[] parents)
        {
            // There is no ids array here. Compared with UpdateAssessmentPlace, this call takes the
            // same five columns and returns an int array instead of a flag.
            ReplaceBlankEntries(ref names);
            ReplaceBlankEntries(ref comments);
            ReplaceBlankEntries(ref types);
            ReplaceBlankEntries(ref codes);
            ReplaceBlankEntries(ref parents);
            var rNames = Storgs.Utils.ArrayToString(names);
            var rComments = Storgs.Utils.ArrayToString(comments);
            var rTypes = Storgs.Utils.ArrayToString(types);
            var rCodes = Storgs.Utils.ArrayToString(codes);
            var rParents = Storgs.Utils.ArrayToString(parents);
            int i = 0;
            do
            {
                try
                {
                    // The parameters are reassigned inside the try, so each retry sets them again
                    // on cmInsertPlace.
                    command = (NpgsqlCommand)cmInsertPlace;
                    command.Parameters[StringDecryptor.GetString(-1711339423)].Value = rNames;
                    command.Parameters[StringDecryptor.GetString(-1711339492)].Value = rComments;
                    command.Parameters[StringDecryptor.GetString(-1711339508)].Value = rTypes;
                    command.Parameters[StringDecryptor.GetString(-1711339459)].Value = rCodes;
                    command.Parameters[StringDecryptor.GetString(-1711339475)].Value = rParents;
                    // Runs cmInsertPlace directly, the same object just stored in command. The
                    // scalar is cast to string and split into an int array by StringToArray.
                    string s = (string)cmInsertPlace.ExecuteScalar();
                    return Storgs.Utils.StringToArray(s);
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
                    {
                        return null;
                    }
                }
            } while (this.BDConnection.State == ConnectionState.Open && i < 3);
            return null;
        }

        /// <summary>
        /// —нос технологии
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public override bool DeleteAssessmentPlace(int[] ids)
        {
            // Ids are joined once, before the loop. The key matches the ids parameter of
            // UpdateAssessmentPlace.
            string rIds = Storgs.Utils.ArrayToString(ids);
            int i = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmDeleteAssessmentPlace;
                    this.command.Parameters[StringDecryptor.GetString(-1711339408)].Value = rIds;
                    // As in UpdatePropertyTypePlc, the scalar is cast straight to bool rather than
                    // parsed.
                    return (bool)command.ExecuteScalar();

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
                    {
                        return false;
                    }
                }
            } while (this.BDConnection.State == ConnectionState.Open && i < 3);
            return false;
        }



        /// <summary>
        /// ¬ернуть список записей в ресурсах по типу ѕЋ ” в базе
        /// </summary>
        /// <param name="assessmentId">id типа</param>
        /// <returns></returns>
        public override DSResPlc.ResPlcDataTable GetAssessmentParameters(int assessmentId)
        {
            // The cache is used only when IsCachTable is set and assessmentId is zero or more. A
            // negative id always goes to the database.
            if (IsCachTable && assessmentId >= 0)
            {
                DSResPlc.ResPlcDataTable return_Garacteristica = null;
                // A missing key gives a new empty table, which is returned but not stored in
                // CacheTabeParamResPlc. So a cache miss never returns null and never hits the
                // database.
                if (CacheTabeParamResPlc.ContainsKey(assessmentId))
                { return_Garacteristica = CacheTabeParamResPlc[assessmentId]; }
                else
                { return_Garacteristica = new DSResPlc.ResPlcDataTable(); }
                // The cached table object itself is returned, so changes the caller makes to it
                // are seen by later calls for the same id.
                return return_Garacteristica;
            }
            else
            {
                DSResPlc ds = new DSResPlc();
                ((NpgsqlCommand)this.cmGetAssessmentParameters).Parameters[StringDecryptor.GetString(-1711339191)].Value = assessmentId;
                // radd plays the same role as i in the other methods: at most three
                // lost-connection attempts.
                int radd = 0;
                do
                {
                    try
                    {
                        adAssessmentResources.Fill(ds.ResPlc);
                        return ds.ResPlc;
                    }
                    catch (NpgsqlException e)
                    {
                        if (IsLostConnection(e))
                        {
                            Logger.AddMessage(e);
                            radd++;
                            ReConnect();
                        }
                        else
                        {
                            return null;
                        }
                    }
                } while (this.BDConnection.State == ConnectionState.Open && radd < 3);
                return null;
            }
        }

        /// <summary>
        /// ƒобавление ресурсов
        /// </summary>
        /// <returns></returns>
        public override int[] InsertAssessmentParameters(string[] assessmentsIds, string[] groupsNames, string[] typesIds, 
            string[] comments, string[] measures, string[] ranges)
        {
            // The six columns are cleaned and joined in the same way as in
            // UpdateAssessmentParameters, which adds only the ids column.
            ReplaceBlankEntries(ref assessmentsIds);
            ReplaceBlankEntries(ref groupsNames);
            ReplaceBlankEntries(ref typesIds);
            ReplaceBlankEntries(ref comments);
            ReplaceBlankEntries(ref measures);
            ReplaceBlankEntries(ref ranges);
            string rassessmentsIds = Storgs.Utils.ArrayToString(assessmentsIds);
            string rgroupsNames = Storgs.Utils.ArrayToString(groupsNames);
            string rtypesIds = Storgs.Utils.ArrayToString(typesIds);
            string rcomments = Storgs.Utils.ArrayToString(comments);
            string rmeasures = Storgs.Utils.ArrayToString(measures);
            string rranges = Storgs.Utils.ArrayToString(ranges);
            int i = 0;
            do
            {
                try
                {
                    // Parameters are set inside the try, so each retry writes them again before
                    // running the command.
                    this.command = (NpgsqlCommand)this.cmInsertAssessmentParameters;
                    this.command.Parameters[StringDecryptor.GetString(-1711339191)].Value = rassessmentsIds;
                    this.command.Parameters[StringDecryptor.GetString(-1711339238)].Value = rtypesIds;
                    this.command.Parameters[StringDecryptor.GetString(-1711339249)].Value = rgroupsNames;
                    this.command.Parameters[StringDecryptor.GetString(-1711339202)].Value = rcomments;
                    this.command.Parameters[StringDecryptor.GetString(-1711339217)].Value = rmeasures;
                    this.command.Parameters[StringDecryptor.GetString(-1711339811)].Value = rranges;
                    // The scalar string is turned into an int array with StringToArray, as in
                    // InsertAssessmentPlace.
                    string s = (string)cmInsertAssessmentParameters.ExecuteScalar();
                    return Storgs.Utils.StringToArray(s);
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
                    {
                        return null;
                    }
                }
            } while (this.BDConnection.State == ConnectionState.Open && i < 3);
            return null;
        }

        /// <summary>
        ///  удаление групп технологии
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public override bool DeleteAssessmentParameters(int[] ids)
        {
            // The ids key here is the same one UpdateAssessmentParameters uses for its ids column.
            string rIds = Storgs.Utils.ArrayToString(ids);
            int i = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmDeleteAssessmentParameters;
                    this.command.Parameters[StringDecryptor.GetString(-1711339794)].Value = rIds;
                    // The scalar is cast straight to bool, so the database result must be a
                    // boolean value.
                    return (bool)command.ExecuteScalar();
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
                    {
                        return false;
                    }
                }
            } while (this.BDConnection.State == ConnectionState.Open && i < 3);
            return false;
        }

        /// <summary>
        /// «¬нутреннее обновление ресурсов
        /// </summary>
        /// <returns></returns>
        public override bool UpdateAssessmentParameters(string[] ids, string[] assessmentsIds, string[] groupsNames, string[] typesIds, 
            string[] comments, string[] measures, string[] ranges)
        {
            // All seven arrays go through ReplaceBlankEntries before joining, including ids.
            ReplaceBlankEntries(ref ids);
            ReplaceBlankEntries(ref assessmentsIds);
            ReplaceBlankEntries(ref groupsNames);
            ReplaceBlankEntries(ref typesIds);
            ReplaceBlankEntries(ref comments);
            ReplaceBlankEntries(ref measures);
            ReplaceBlankEntries(ref ranges);
            string rids = Storgs.Utils.ArrayToString(ids);
            string rassessmentsIds = Storgs.Utils.ArrayToString(assessmentsIds);
            string rgroupsNames = Storgs.Utils.ArrayToString(groupsNames);
            string rtypesIds = Storgs.Utils.ArrayToString(typesIds);
            string rcomments = Storgs.Utils.ArrayToString(comments);
            string rmeasures = Storgs.Utils.ArrayToString(measures);
            string rranges = Storgs.Utils.ArrayToString(ranges);
            // Parameters are set once, before the loop, as in UpdateAssessmentPlace. Each one is
            // looked up by name, so the order of assignment doesn't matter.
            this.command = (NpgsqlCommand)this.cmUpdateAssessmentParameters;
            this.command.Parameters[StringDecryptor.GetString(-1711339191)].Value = rassessmentsIds;
            this.command.Parameters[StringDecryptor.GetString(-1711339238)].Value = rtypesIds;
            this.command.Parameters[StringDecryptor.GetString(-1711339249)].Value = rgroupsNames;
            this.command.Parameters[StringDecryptor.GetString(-1711339202)].Value = rcomments;
            this.command.Parameters[StringDecryptor.GetString(-1711339217)].Value = rmeasures;
            this.command.Parameters[StringDecryptor.GetString(-1711339811)].Value = rranges;
            this.command.Parameters[StringDecryptor.GetString(-1711339794)].Value = rids;
            int i = 0;
            do
            {
                try
                {
                    // Parsed from text like UpdateAssessmentPlace, so "True" and "true" are both
                    // accepted.
                    return bool.Parse(command.ExecuteScalar().ToString());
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
                    {
                        return false;
                    }
                }
            } while (this.BDConnection.State == ConnectionState.Open && i < 3);
            return false;
        }



        /// <summary>
        /// запрос на получение базовых ресурсов 
        /// </summary>
        /// <returns></returns>
        public override int[] GetMasterRelationAssessmentParameters()
        {
            // No parameters: the command returns one string, which StringToArray splits into ids.
            int radd = 0;
            do
            {
                try
                {
                    command = (NpgsqlCommand)cmGetMasterRelationAssessmentParameters;
                    // The scalar is kept as object and then cast to string. A result that isn't a
                    // string throws InvalidCastException, which this catch does not take.
                    object oo = cmGetMasterRelationAssessmentParameters.ExecuteScalar();
                    string s = (string)oo;
                    return Storgs.Utils.StringToArray(s);
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        radd++;
                        ReConnect();
                    }
                    else
                    {
                        return null;
                    }
                }
            } while (this.BDConnection.State == ConnectionState.Open && radd < 3);
            return null;
        }


        /// <summary>
        /// «апрос на выборку св€зей базовых и зависимых ресурсов
        /// </summary>
        /// <returns></returns>
        public override Hashtable GetRelationsAssessmentParameters()
        {
            int radd = 0;
            do
            {
                try
                {
                    // A new Hashtable, DataSet, command and adapter are built on every attempt, so
                    // a retry never sees partial results.
                    var hashT = new Hashtable();
                    DataSet r = new DataSet();
                    // Unlike the other methods, this builds its own stored-procedure command on
                    // dbConnection instead of using a prepared command field.
                    NpgsqlCommand com = new NpgsqlCommand(StringDecryptor.GetString(-1711331288), (NpgsqlConnection)this.dbConnection);
                    com.CommandType = CommandType.StoredProcedure;
                    NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(com);
                    adapter.Fill(r);
                    // When the procedure returns no table, the Hashtable comes back empty rather
                    // than null.
                    if (r.Tables.Count > 0)
                    {
                        DataTable d = r.Tables[0];
                        foreach (DataRow Row in d.Rows)
                        {
                            // Column 1 is the key and column 0 the value. For example, a row (10,
                            // 3) gives the entry 3 → 10. Hashtable.Add throws ArgumentException on
                            // a repeated key, and that exception is not caught here. The casts
                            // also need Int32 columns.
                            hashT.Add((int)Row[1], (int)Row[0]);//такой пор€док мастер, подчиненный
                        }
                    }

                    return hashT;
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        radd++;
                        ReConnect();
                    }
                    else
                    {
                        return null;
                    }
                }
            } while (this.BDConnection.State == ConnectionState.Open && radd < 3);
            return null;
        }


        /// <summary>
        /// вставка св€зи базового ресурса
        /// </summary>
        /// <param name="master_id"></param>
        /// <param name="depend_id"></param>
        /// <returns></returns>
        public override bool InsertRelationAssessmentParameters(int master_id, int depend_id)
        {
            int radd = 0;
            do
            {
                try
                {
                    // master_id and depend_id use the same keys as in
                    // UpdateRelationAssessmentParameters.
                    this.command = (NpgsqlCommand)this.cmInsertRelationAssessmentParameters;
                    this.command.Parameters[StringDecryptor.GetString(-1711339963)].Value = master_id;
                    this.command.Parameters[StringDecryptor.GetString(-1711339927)].Value = depend_id;                    
                    // The scalar is ignored. true only means that the command ran without an
                    // exception.
                    command.ExecuteScalar();
                    return true;
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        radd++;
                        ReConnect();
                    }
                    else
                    {
                        return false;
                    }
                }
            } while (this.BDConnection.State == ConnectionState.Open && radd < 3);
            return false;
        }


        /// <summary>
        /// удаление базовых св€зей ресурса
        /// </summary>
        /// <returns></returns>
        public override bool DeleteMasterRelationsAssessmentParameters(int[] ids)
        {
            // The ids are joined into one string, so several master relations go in one call.
            // DeleteMasterRelationAssessmentParameters handles a single id.
            string rIds = Storgs.Utils.ArrayToString(ids);
            int i = 0;
            do
            {
                try
                {
                    this.command = (NpgsqlCommand)this.cmDeleteMasterRelationsAssessmentParameters;
                    this.command.Parameters[StringDecryptor.GetString(-1711339622)].Value = rIds;
                    // As in the insert, the result is discarded and success means only that no
                    // exception was thrown.
                    command.ExecuteScalar();
                    return true;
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
                    {
                        return false;
                    }
                }
            } while (this.BDConnection.State == ConnectionState.Open && i < 3);
            return false;
        }

        /// <summary>
        /// удаление базовой св€зи ресурса
        /// </summary>
        /// <returns></returns>
        public override bool DeleteMasterRelationAssessmentParameters(int id)
        {
            int radd = 0;
            do
            {
                try
                {
                    this.command = (NpgsqlCommand)this.cmDeleteMasterRelationAssessmentParameters;
                    // This parameter key differs from the list key used by
                    // DeleteMasterRelationsAssessmentParameters.
                    this.command.Parameters[StringDecryptor.GetString(-1711339565)].Value = id;
                    command.ExecuteScalar();
                    return true;
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        radd++;
                        ReConnect();
                    }
                    else
                    {
                        return false;
                    }
                }
            } while (this.BDConnection.State == ConnectionState.Open && radd < 3);
            return false;
        }

        /// <summary>
        /// удаление зависимых св€зей ресурса
        /// </summary>
        /// <returns></returns>
        public override bool DeleteDependRelationAssessmentParameters(int id)
        {
            int radd = 0;
            do
            {
                try
                {
                    this.command = (NpgsqlCommand)this.cmDeleteDependRelationAssessmentParameters;
                    // The key is the same one used for depend_id in the insert and update of
                    // relations.
                    this.command.Parameters[StringDecryptor.GetString(-1711339927)].Value = id;
                    command.ExecuteScalar();
                    return true;
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        radd++;
                        ReConnect();
                    }
                    else
                    {
                        return false;
                    }
                }
            } while (this.BDConnection.State == ConnectionState.Open && radd < 3);
            return false;
        }

        /// <summary>
        /// обновить св€зь ресурса
        /// </summary>
        /// <returns></returns>
        public override bool UpdateRelationAssessmentParameters(int master_id, int depend_id)
        {
            int radd = 0;
            do
            {
                try
                {
                    // Same two keys as InsertRelationAssessmentParameters. Only the prepared
                    // command differs.
                    this.command = (NpgsqlCommand)this.cmUpdateRelationAssessmentParameters;
                    this.command.Parameters[StringDecryptor.GetString(-1711339963)].Value = master_id;
                    this.command.Parameters[StringDecryptor.GetString(-1711339927)].Value = depend_id;                    
                    // The scalar is ignored here too, so true means the call ran, not that any row
                    // changed.
                    command.ExecuteScalar();
                    return true;
                }
                catch (NpgsqlException e)
                {
                    if (IsLostConnection(e))
                    {
                        Logger.AddMessage(e);
                        radd++;
                        ReConnect();
                    }
                    else
                    {
                        return false;
                    }
                }
            } while (this.BDConnection.State == ConnectionState.Open && radd < 3);
            return false;
        }

    }
}
