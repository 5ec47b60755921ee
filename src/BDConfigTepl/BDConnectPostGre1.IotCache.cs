/*
 * Stores, clears and reads IoT message cache entries in PostgreSQL through prepared Npgsql
 * commands held by the connection class. Each method sets its command's parameters and runs it
 * under the ArhLocker lock. On any exception it logs the error, calls ReConnect and retries while
 * the connection is open, for at most three attempts in total. The shared command field is
 * reassigned inside the lock, so concurrent callers cannot change its parameters during a call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Npgsql;
using Storgs;
using Logging;

namespace BDConfigTepl
{
    using Utils = Storgs.Utils;
    public partial class BDConnectPostGre1 : ConnectBDConfig
    {
        public override bool Insert_Iot_cache_message(uint transiv,
              uint reciv,
        DateTime[] date_reciv,
        byte[][] mes)
        {
            // Each message is appended after Constants.cSPLitTegCache. For messages A and B and a
            // one-character separator S, the loop builds SA and then SASB, and the Remove below
            // turns that into ASB.
            string mes_str = string.Empty;
            // сначала склеим байтовые массивы сообщений в строку
            for (int i = 0; i < mes.Length; i++)
            {
                string pkt_str = Utils.ArrayToString(mes[i]);
                mes_str = mes_str + Constants.cSPLitTegCache + pkt_str;
            }

            // удалем разделитель первого сообщения
            mes_str = mes_str.Remove(0, 1);

            // сформируем строку дата и время
            string dt_str = Utils.ArrayToStringSQLDate(date_reciv);

            // counter counts failed attempts. After the first and second failures the loop retries
            // only if ReConnect left the connection open. The third failure breaks out, and the
            // method returns false.
            int counter = 0;
            lock (ArhLocker)
            {
                while (true)
                {
                    try
                    {
                        command = (NpgsqlCommand)cmInsert_Iot_cache_message;
                        command.Parameters[StringDecryptor.GetString(-1711331109)].Value = transiv;
                        command.Parameters[StringDecryptor.GetString(-1711331115)].Value = reciv;
                        command.Parameters[StringDecryptor.GetString(-1711331135)].Value = dt_str;
                        command.Parameters[StringDecryptor.GetString(-1711331088)].Value = mes_str;
                        // The scalar is cast straight to bool, so the statement must return one
                        // boolean. A null or any other type throws and goes through the retry
                        // path.
                        bool res = (bool)command.ExecuteScalar();
                        return res;
                    }
                    catch (Exception ex)
                    {
                        Logger.AddMessage(GlobalTegBD.cCONNECT + " Ошибка добавления в кеш: " + ex.Message);
                        counter++;
                        ReConnect();
                        if ((BDConnection.State == ConnectionState.Open) && (counter < 3))
                            continue;
                        break;
                    }
                }
            }
            return false;
        }

        public override bool Clear_Iot_cache(uint[] transiv,
                                     uint[] reciv,
                                   DateTime[] date_reciv)
        {

            int counter = 0;
            // All three arrays are flattened to strings and passed in the same parameter slots
            // that the insert uses for single values.
            string transiv_Str = Utils.ArrayToString(transiv);
            string reciv_Str = Utils.ArrayToString(reciv);
            string dt_Str = Utils.ArrayToStringSQLDate(date_reciv);

            lock (ArhLocker)
            {
                while (true)
                {
                    try
                    {
                        command = (NpgsqlCommand)cmClear_Iot_cache;
                        command.Parameters[StringDecryptor.GetString(-1711331109)].Value = transiv_Str;
                        command.Parameters[StringDecryptor.GetString(-1711331115)].Value = reciv_Str;
                        command.Parameters[StringDecryptor.GetString(-1711331135)].Value = dt_Str;
                        bool res = (bool)command.ExecuteScalar();
                        return res;
                    }
                    catch (Exception ex)
                    {
                        Logger.AddMessage(GlobalTegBD.cCONNECT + " Ошибка очистки кеша: " + ex.Message);
                        counter++;
                        ReConnect();
                        if ((BDConnection.State == ConnectionState.Open) && (counter < 3))
                            continue;
                        break;
                    }
                }
            }
            return false;
        }

        public override DataTable Get_IoT_reciver_cache(uint transiv)
        {
            int counter = 0;

            lock (ArhLocker)
            {
                while (true)
                {
                    try
                    {
                        command = (NpgsqlCommand)cmGet_IoT_reciver_cache;
                        // The unsigned gateway id is cast to int. In an unchecked context, values
                        // above int.MaxValue become negative.
                        command.Parameters[StringDecryptor.GetString(-1711331109)].Value = (int)transiv; // IoT шлюз
                        DataTable res = new DataTable();
                        // A new DataTable is created on each attempt, so rows from a failed Fill
                        // are not carried into the retry.
                        adIoT_reciver_cache.Fill(res);
                        return res;
                    }
                    catch (Exception ex)
                    {
                        Logger.AddMessage(GlobalTegBD.cCONNECT + " Ошибка получения данных о сообщениях в кеше " + ex.Message);
                        counter++;
                        ReConnect();
                        if ((BDConnection.State == ConnectionState.Open) && (counter < 3))
                            continue;
                        break;
                    }
                }
                // A null result, not an empty table, means all three attempts failed. Callers must
                // tell it apart from a table with no rows.
                return null;
            }
        }
    }
}
