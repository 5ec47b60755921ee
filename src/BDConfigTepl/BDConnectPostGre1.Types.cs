/*
 * Reads and updates reference data through prepared Npgsql adapters and commands that are fields
 * of this partial class: device types, parameter info, sensor types, sensors, resource types,
 * place types and place-type properties. Readers fill a typed or plain DataTable. Writers bind
 * values into one of the prepared commands through the shared command field and run it. Array
 * arguments are turned into single strings with Utils.ArrayToString, and some results are turned
 * back into int arrays with Utils.StringToArray. A failed call returns null, false or -1,
 * depending on the return type.
 */
using Npgsql;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Storgs;
using Logging;

namespace BDConfigTepl
{
	using Utils = Storgs.Utils;
	public partial class BDConnectPostGre1 : ConnectBDConfig
	{
		/// <summary>
		/// Every method here uses the same retry loop. It runs a prepared adapter or command. On an
		/// NpgsqlException that is not a PostgresException, such as a lost connection, or on a
		/// PostgresException whose SqlState is empty, it logs the error, calls ReConnect and tries
		/// again, as long as the connection is Open and fewer than three failures have been
		/// counted. Any other PostgresException returns the failure value at once without logging.
		/// Exceptions of other types are not caught.
		/// </summary>
		public override DsTypeArh.TypeArhivDataTable GetTypesDevice()
		{
			// The dataset is created once, before the loop, so a retry fills the same TypeArhiv
			// table object that the failed attempt used.
			DsTypeArh dsTypeArh = new DsTypeArh();
			// num counts failed attempts for this call only. First failure: num=1, so it retries.
			// Second: num=2, so it retries. Third: num=3 fails num<3, so it returns null. At most
			// three Fill attempts are made.
			int num = 0;
			DsTypeArh.TypeArhivDataTable result;
			// The loop is left in one of three ways: the break inside try after a successful Fill,
			// the break after the catch for errors that are not retried, or the early return in
			// the catch.
			while (true)
			{
				try
				{
					adTypesDevice.Fill((DataTable)dsTypeArh.TypeArhiv);
					result = dsTypeArh.TypeArhiv;
					break;
				}
				catch (NpgsqlException ex)
				{
					// Only exceptions accepted by IsLostConnection are logged and retried. Any
					// other NpgsqlException falls through with a null result.
					if (IsLostConnection(ex))
					{
						Logger.AddMessage(ex);
						num++;
						// ReConnect must run before the state check, because the check reads the
						// connection that ReConnect leaves behind. If that connection is not Open,
						// the call ends here even when attempts remain.
						ReConnect();
						if (BDConnection.State == ConnectionState.Open && num < 3)
						{
							continue;
						}
						return null;
					}
					result = null;
				}
				// This line is reached only from the catch block. A successful attempt has already
				// broken out of the loop.
				break;
			}
			return result;
		}

		public override DSToTo.ToToInfoDataTable GetAdditInfoTypeDev()
		{
			int num = 0;
			DSToTo dSToTo;
			DSToTo.ToToInfoDataTable result;
			while (true)
			{
				try
				{
					// A new DSToTo is made on each attempt, so a retry starts from an empty
					// ToToInfo table.
					dSToTo = new DSToTo();
					adGetAdditInfoTypeDev.Fill((DataTable)dSToTo.ToToInfo);
					result = dSToTo.ToToInfo;
					break;
				}
				catch (NpgsqlException ex)
				{
					if (IsLostConnection(ex))
					{
						Logger.AddMessage(ex);
						num++;
						ReConnect();
						if (BDConnection.State == ConnectionState.Open && num < 3)
						{
							continue;
						}
						return null;
					}
					result = null;
				}
				break;
			}
			return result;
		}

		public override DSToTo.ToToInfoDataTable GetInfoTypeParametr()
		{
			// Unlike GetAdditInfoTypeDev, the dataset is created once before the loop, so retries
			// fill the same table object.
			DSToTo dSToTo = new DSToTo();
			int num = 0;
			DSToTo.ToToInfoDataTable result;
			while (true)
			{
				try
				{
					adGetInfoTypeParametr.Fill((DataTable)dSToTo.ToToInfo);
					result = dSToTo.ToToInfo;
					break;
				}
				catch (NpgsqlException ex)
				{
					if (IsLostConnection(ex))
					{
						Logger.AddMessage(ex);
						num++;
						ReConnect();
						if (BDConnection.State == ConnectionState.Open && num < 3)
						{
							continue;
						}
						return null;
					}
					result = null;
				}
				break;
			}
			return result;
		}

		public override bool UpdateTypeDevice(string pName, string pComment, int pAdditionInfo, int pdev_typ_id)
		{
			int num = 0;
			bool result;
			while (true)
			{
				try
				{
					// command is a field shared by all the methods here. Each writer points it at
					// its own prepared command before binding, so after a call it holds the last
					// command used.
					command = (NpgsqlCommand)cmUpdateTypeDevice;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340484)]).Value = pName;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711339202)]).Value = pComment;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340504)]).Value = pAdditionInfo;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340068)]).Value = pdev_typ_id;
					// The affected-row count is ignored. true only means the statement ran without
					// throwing, even if no row matched.
					command.ExecuteNonQuery();
					result = true;
					break;
				}
				catch (NpgsqlException ex)
				{
					if (IsLostConnection(ex))
					{
						Logger.AddMessage(ex);
						num++;
						ReConnect();
						if (BDConnection.State == ConnectionState.Open && num < 3)
						{
							continue;
						}
						return false;
					}
					result = false;
				}
				break;
			}
			return result;
		}

		public override bool UpdateTypeParametrDevice(string pName, string pComment, int pgr_typ_id, int ptyp_dat_Curr, int ptyp_dat_Arh, string pNameP2, int pdev_typ_id, int pSupportData, int ppr_typ_id)
		{
			int num = 0;
			bool result;
			while (true)
			{
				try
				{
					// All nine values are bound again on each attempt. After ReConnect, the
					// prepared command still carries the parameter values set through command.
					command = (NpgsqlCommand)cmUpdateTypeParametrDevice;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340484)]).Value = pName;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711339202)]).Value = pComment;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340134)]).Value = pgr_typ_id;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340151)]).Value = ptyp_dat_Curr;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340099)]).Value = ptyp_dat_Arh;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340126)]).Value = pNameP2;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340068)]).Value = pdev_typ_id;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340196)]).Value = pSupportData;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340223)]).Value = ppr_typ_id;
					command.ExecuteNonQuery();
					result = true;
					break;
				}
				catch (NpgsqlException ex)
				{
					if (IsLostConnection(ex))
					{
						Logger.AddMessage(ex);
						num++;
						ReConnect();
						if (BDConnection.State == ConnectionState.Open && num < 3)
						{
							continue;
						}
						return false;
					}
					result = false;
				}
				break;
			}
			return result;
		}

		public override DSSensorTypes.TypeSensorDataTable GetTypesSensor()
		{
			// The dataset is created once before the loop, so retries fill the same TypeSensor
			// table object.
			DSSensorTypes dSSensorTypes = new DSSensorTypes();
			int num = 0;
			DSSensorTypes.TypeSensorDataTable result;
			while (true)
			{
				try
				{
					adTypesSensor.Fill((DataTable)dSSensorTypes.TypeSensor);
					result = dSSensorTypes.TypeSensor;
					break;
				}
				catch (NpgsqlException ex)
				{
					if (IsLostConnection(ex))
					{
						Logger.AddMessage(ex);
						num++;
						ReConnect();
						if (BDConnection.State == ConnectionState.Open && num < 3)
						{
							continue;
						}
						return null;
					}
					result = null;
				}
				break;
			}
			return result;
		}

		public override bool UpdateSensorType(int id, string name, string comment, float a, float b, float c)
		{
			int num = 0;
			bool result;
			while (true)
			{
				try
				{
					command = (NpgsqlCommand)cmUpdateTypeSensor;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340484)]).Value = name;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711339202)]).Value = comment;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340811)]).Value = a;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340820)]).Value = b;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340901)]).Value = c;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340910)]).Value = id;
					object obj = command.ExecuteScalar();
					// bool.Parse accepts a boolean scalar or the text true/false in any case.
					// Other text throws FormatException, and a null scalar throws
					// NullReferenceException. Neither is an NpgsqlException, so both escape this
					// method.
					bool flag = bool.Parse(obj.ToString());
					result = flag;
					break;
				}
				catch (NpgsqlException ex)
				{
					if (IsLostConnection(ex))
					{
						Logger.AddMessage(ex);
						num++;
						ReConnect();
						if (BDConnection.State == ConnectionState.Open && num < 3)
						{
							continue;
						}
						return false;
					}
					result = false;
				}
				break;
			}
			return result;
		}

		public override int InsertTypeSensor(string name, string comment, float a, float b, float c)
		{
			int num = 0;
			int result;
			while (true)
			{
				try
				{
					command = (NpgsqlCommand)cmInsertTypeSensor;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340484)]).Value = name;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711339202)]).Value = comment;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340811)]).Value = a;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340820)]).Value = b;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340901)]).Value = c;
					// command was just set to cmInsertTypeSensor, so executing the field directly
					// runs the command whose parameters were bound above.
					object obj = cmInsertTypeSensor.ExecuteScalar();
					// The unboxing cast needs a boxed Int32. Any other numeric type throws
					// InvalidCastException, and a null scalar throws NullReferenceException;
					// neither is caught. -1 is returned as the failure value.
					result = (int)obj;
					break;
				}
				catch (NpgsqlException ex)
				{
					if (IsLostConnection(ex))
					{
						Logger.AddMessage(ex);
						num++;
						ReConnect();
						if (BDConnection.State == ConnectionState.Open && num < 3)
						{
							continue;
						}
						return -1;
					}
					result = -1;
				}
				break;
			}
			return result;
		}

		public override bool DeleteTypeSensor(int[] ids)
		{
			// The ids are serialised once, before the loop, so each retry sends the same string.
			string text = Utils.ArrayToString(ids);
			int num = 0;
			bool result;
			while (true)
			{
				try
				{
					command = (NpgsqlCommand)cmDeleteTypeSensor;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340980)]).Value = text;
					object obj = command.ExecuteScalar();
					result = (bool)obj;
					break;
				}
				catch (NpgsqlException ex)
				{
					if (IsLostConnection(ex))
					{
						Logger.AddMessage(ex);
						num++;
						ReConnect();
						if (BDConnection.State == ConnectionState.Open && num < 3)
						{
							continue;
						}
						return false;
					}
					result = false;
				}
				break;
			}
			return result;
		}

		public override int[] InsertSensor(int[] sen_ids, int[] OnKofs, string[] comments, int[] prp_ids)
		{
			// Blank comments are handled before serialisation, so the array passed on by ref is
			// the one that gets sent.
			ReplaceBlankEntries(ref comments);
			// The four arrays are serialised separately and their lengths are not compared here.
			string text = Utils.ArrayToString(sen_ids);
			string text2 = Utils.ArrayToString(OnKofs);
			string text3 = Utils.ArrayToString(comments);
			string text4 = Utils.ArrayToString(prp_ids);
			int num = 0;
			int[] result;
			while (true)
			{
				try
				{
					command = (NpgsqlCommand)cmInsertSensor;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340910)]).Value = text;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711341031)]).Value = text2;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711339202)]).Value = text3;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711339730)]).Value = text4;
					object obj = cmInsertSensor.ExecuteScalar();
					// The scalar is cast to string and parsed back into an int array with
					// StringToArray.
					string text5 = (string)obj;
					int[] array = Utils.StringToArray(text5);
					result = array;
					break;
				}
				catch (NpgsqlException ex)
				{
					if (IsLostConnection(ex))
					{
						Logger.AddMessage(ex);
						num++;
						ReConnect();
						if (BDConnection.State == ConnectionState.Open && num < 3)
						{
							continue;
						}
						return null;
					}
					result = null;
				}
				break;
			}
			return result;
		}

		public override bool UpdateSensor(int[] sen_ids, int[] OnKofs, string[] comments, int[] ps_ids)
		{
			// The preparation is the same as in InsertSensor: comments are cleaned first, then all
			// four arrays are serialised once, outside the retry loop.
			ReplaceBlankEntries(ref comments);
			string text = Utils.ArrayToString(sen_ids);
			string text2 = Utils.ArrayToString(OnKofs);
			string text3 = Utils.ArrayToString(comments);
			string text4 = Utils.ArrayToString(ps_ids);
			int num = 0;
			bool result;
			while (true)
			{
				try
				{
					command = (NpgsqlCommand)cmUpdateSensor;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340910)]).Value = text;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711341031)]).Value = text2;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711339202)]).Value = text3;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711341004)]).Value = text4;
					object obj = cmUpdateSensor.ExecuteScalar();
					// The unboxing cast needs a boxed Boolean scalar. A null or differently typed
					// result throws an exception that is not caught here.
					result = (bool)obj;
					break;
				}
				catch (NpgsqlException ex)
				{
					if (IsLostConnection(ex))
					{
						Logger.AddMessage(ex);
						num++;
						ReConnect();
						if (BDConnection.State == ConnectionState.Open && num < 3)
						{
							continue;
						}
						return false;
					}
					result = false;
				}
				break;
			}
			return result;
		}

		public override bool DeleteSensor(int[] ps_ids)
		{
			// The ids are serialised once and bound under the same parameter key that UpdateSensor
			// uses for its last array.
			string text = Utils.ArrayToString(ps_ids);
			int num = 0;
			bool result;
			while (true)
			{
				try
				{
					command = (NpgsqlCommand)cmDeleteSensor;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711341004)]).Value = text;
					object obj = cmDeleteSensor.ExecuteScalar();
					result = (bool)obj;
					break;
				}
				catch (NpgsqlException ex)
				{
					if (IsLostConnection(ex))
					{
						Logger.AddMessage(ex);
						num++;
						ReConnect();
						if (BDConnection.State == ConnectionState.Open && num < 3)
						{
							continue;
						}
						return false;
					}
					result = false;
				}
				break;
			}
			return result;
		}

		public override DSDeviceProperty.DevicePropertyDataTable GetPropertiesDevice()
		{
			// Only the shared command field changes here and no parameters are bound. The data is
			// read through adPropertysTypeDevice.
			command = (NpgsqlCommand)cmGetPropertyTypeDevice;
			int num = 0;
			DSDeviceProperty dSDeviceProperty;
			DSDeviceProperty.DevicePropertyDataTable result;
			while (true)
			{
				try
				{
					// A new dataset is made on each attempt, so a retry starts from an empty
					// DeviceProperty table.
					dSDeviceProperty = new DSDeviceProperty();
					adPropertysTypeDevice.Fill((DataTable)dSDeviceProperty.DeviceProperty);
					result = dSDeviceProperty.DeviceProperty;
					break;
				}
				catch (NpgsqlException ex)
				{
					if (IsLostConnection(ex))
					{
						Logger.AddMessage(ex);
						num++;
						ReConnect();
						if (BDConnection.State == ConnectionState.Open && num < 3)
						{
							continue;
						}
						return null;
					}
					result = null;
				}
				break;
			}
			return result;
		}

		public override DataTable GetTypesResource()
		{
			// The two parameters are set once, before the loop, to -1 and an empty string. Retries
			// reuse these values.
			command = (NpgsqlCommand)cmGetTypesResource;
			((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340571)]).Value = -1;
			((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340649)]).Value = string.Empty;
			int num = 0;
			DataTable dataTable;
			DataTable result;
			while (true)
			{
				try
				{
					// A new DataTable is made on each attempt, so a retry starts empty.
					dataTable = new DataTable();
					adGetTypesResource.Fill(dataTable);
					result = dataTable;
					break;
				}
				catch (NpgsqlException ex)
				{
					if (IsLostConnection(ex))
					{
						Logger.AddMessage(ex);
						num++;
						ReConnect();
						if (BDConnection.State == ConnectionState.Open && num < 3)
						{
							continue;
						}
						return null;
					}
					result = null;
				}
				break;
			}
			return result;
		}

		public override bool UpdateResourse(string name, string comment, int res_id, string icon_data)
		{
			int num = 0;
			bool result;
			while (true)
			{
				try
				{
					// The ?? further down maps a null icon_data to DBNull.Value, which is how
					// ADO.NET sends SQL NULL. name and comment are assigned exactly as given.
					command = (NpgsqlCommand)cmUpdateResourse;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340484)]).Value = name;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711339202)]).Value = comment;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340571)]).Value = res_id;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340640)]).Value = (object)icon_data ?? DBNull.Value;
					object obj = cmUpdateResourse.ExecuteScalar();
					result = (bool)obj;
					break;
				}
				catch (NpgsqlException ex)
				{
					if (IsLostConnection(ex))
					{
						Logger.AddMessage(ex);
						num++;
						ReConnect();
						if (BDConnection.State == ConnectionState.Open && num < 3)
						{
							continue;
						}
						return false;
					}
					result = false;
				}
				break;
			}
			return result;
		}

		public override bool UpdateParametrResourse(string name, string comment, string NameGroup, int ParamRes_id)
		{
			int num = 0;
			bool result;
			while (true)
			{
				try
				{
					command = (NpgsqlCommand)cmUpdateParmetrResourse;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340484)]).Value = name;
					// A null comment becomes DBNull.Value. name and NameGroup get no such mapping.
					if (comment != null)
					{
						((DbParameter)command.Parameters[StringDecryptor.GetString(-1711339202)]).Value = comment;
					}
					else
					{
						((DbParameter)command.Parameters[StringDecryptor.GetString(-1711339202)]).Value = DBNull.Value;
					}
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711339249)]).Value = NameGroup;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711339238)]).Value = ParamRes_id;
					object obj = cmUpdateParmetrResourse.ExecuteScalar();
					result = (bool)obj;
					break;
				}
				catch (NpgsqlException ex)
				{
					if (IsLostConnection(ex))
					{
						Logger.AddMessage(ex);
						num++;
						ReConnect();
						if (BDConnection.State == ConnectionState.Open && num < 3)
						{
							continue;
						}
						return false;
					}
					result = false;
				}
				break;
			}
			return result;
		}

		public override DataTable GetTypesPlace()
		{
			int num = 0;
			// The table is created once before the loop, so retries fill the same object.
			DataTable dataTable = new DataTable();
			DataTable result;
			while (true)
			{
				try
				{
					adTypesPlace.Fill(dataTable);
					result = dataTable;
					break;
				}
				catch (NpgsqlException ex)
				{
					if (IsLostConnection(ex))
					{
						Logger.AddMessage(ex);
						num++;
						ReConnect();
						if (BDConnection.State == ConnectionState.Open && num < 3)
						{
							continue;
						}
						return null;
					}
					result = null;
				}
				break;
			}
			return result;
		}

		public override bool UpdeteTypePlace(int id, string name, string comment, string icon_data)
		{
			int num = 0;
			bool result;
			while (true)
			{
				try
				{
					// Only icon_data is mapped from null to DBNull.Value here. A null name or
					// comment is assigned as plain null.
					command = (NpgsqlCommand)cmUpdateTypesPlace;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340737)]).Value = id;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340759)]).Value = name;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340763)]).Value = comment;
					if (icon_data != null)
					{
						((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340640)]).Value = icon_data;
					}
					else
					{
						((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340640)]).Value = DBNull.Value;
					}
					object obj = cmUpdateTypesPlace.ExecuteScalar();
					result = (bool)obj;
					break;
				}
				catch (NpgsqlException ex)
				{
					if (IsLostConnection(ex))
					{
						Logger.AddMessage(ex);
						num++;
						ReConnect();
						if (BDConnection.State == ConnectionState.Open && num < 3)
						{
							continue;
						}
						return false;
					}
					result = false;
				}
				break;
			}
			return result;
		}

		public override int InsertTypePlace(string name, string comment, string icon_data)
		{
			int num = 0;
			int result;
			while (true)
			{
				try
				{
					command = (NpgsqlCommand)cmInsertTypePlace;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340759)]).Value = name;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340763)]).Value = comment;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340640)]).Value = icon_data;
					// This branch sets the final value of the icon parameter and replaces the
					// assignment just above it. A null becomes DBNull.Value.
					if (icon_data != null)
					{
						((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340640)]).Value = icon_data;
					}
					else
					{
						((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340640)]).Value = DBNull.Value;
					}
					object obj = cmInsertTypePlace.ExecuteScalar();
					// The unboxed Int32 scalar is returned. -1 is returned when a database error
					// ends the call.
					result = (int)obj;
					break;
				}
				catch (NpgsqlException ex)
				{
					if (IsLostConnection(ex))
					{
						Logger.AddMessage(ex);
						num++;
						ReConnect();
						if (BDConnection.State == ConnectionState.Open && num < 3)
						{
							continue;
						}
						return -1;
					}
					result = -1;
				}
				break;
			}
			return result;
		}

		public override bool DeleteTypePlace(int[] ids_typ)
		{
			// The ids are serialised once before the loop, so retries send the same string.
			string text = Utils.ArrayToString(ids_typ);
			int num = 0;
			bool result;
			while (true)
			{
				try
				{
					command = (NpgsqlCommand)cmDeleteTypePlace;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711341422)]).Value = text;
					object obj = command.ExecuteScalar();
					result = (bool)obj;
					break;
				}
				catch (NpgsqlException ex)
				{
					if (IsLostConnection(ex))
					{
						Logger.AddMessage(ex);
						num++;
						ReConnect();
						if (BDConnection.State == ConnectionState.Open && num < 3)
						{
							continue;
						}
						return false;
					}
					result = false;
				}
				break;
			}
			return result;
		}

		public override DataTable GetPropertyTypePlc(int typ)
		{
			// typ is bound once, before the loop, on cmGetPropertyTypePlace. The rows themselves
			// are read through adPropertysTypePlc.
			command = (NpgsqlCommand)cmGetPropertyTypePlace;
			((DbParameter)command.Parameters[StringDecryptor.GetString(-1711340737)]).Value = typ;
			int num = 0;
			DataTable dataTable;
			DataTable result;
			while (true)
			{
				try
				{
					dataTable = new DataTable();
					adPropertysTypePlc.Fill(dataTable);
					result = dataTable;
					break;
				}
				catch (NpgsqlException ex)
				{
					if (IsLostConnection(ex))
					{
						Logger.AddMessage(ex);
						num++;
						ReConnect();
						if (BDConnection.State == ConnectionState.Open && num < 3)
						{
							continue;
						}
						return null;
					}
					result = null;
				}
				break;
			}
			return result;
		}

		public override int[] InsertPropertyTypePlc(string[] pNameProp, string[] pCommentProp, string[] pTypeValue, string[] pDefaultProp, int typplc, bool[] canwrites)
		{
			// All four string arrays pass through ReplaceBlankEntries before they are serialised.
			ReplaceBlankEntries(ref pNameProp);
			ReplaceBlankEntries(ref pCommentProp);
			ReplaceBlankEntries(ref pTypeValue);
			ReplaceBlankEntries(ref pDefaultProp);
			// Watch the variable order when binding: text2 holds the value types, text3 the
			// defaults and text4 the comments. text4 is bound second, after the names.
			string text = Utils.ArrayToString(pNameProp);
			string text2 = Utils.ArrayToString(pTypeValue);
			string text3 = Utils.ArrayToString(pDefaultProp);
			string text4 = Utils.ArrayToString(pCommentProp);
			// Each flag becomes 1 or 0, so canwrites {true, false, true} gives [1, 0, 1]. A null
			// canwrites throws in the foreach before any database call. Its length is not checked
			// against the other arrays.
			List<int> list = new List<int>();
			foreach (bool value in canwrites)
			{
				if (value)
				{
					list.Add(1);
				}
				else
				{
					list.Add(0);
				}
			}
			// The 1/0 list is serialised like the other integer arrays and bound as the sixth
			// value.
			string text5 = Utils.ArrayToString(list.ToArray());
			int num = 0;
			int[] result;
			while (true)
			{
				try
				{
					// Every attempt writes all six values again.
					command = (NpgsqlCommand)cmInsertPropertyTypePlace;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711339423)]).Value = text;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711339492)]).Value = text4;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711341492)]).Value = text2;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711341525)]).Value = text3;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711341090)]).Value = typplc;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711341465)]).Value = text5;
					// command was set to cmInsertPropertyTypePlace just above. The returned string
					// is parsed into an int array with StringToArray.
					object obj = command.ExecuteScalar();
					string text6 = (string)obj;
					int[] array = Utils.StringToArray(text6);
					result = array;
					break;
				}
				catch (NpgsqlException ex)
				{
					if (IsLostConnection(ex))
					{
						Logger.AddMessage(ex);
						num++;
						ReConnect();
						if (BDConnection.State == ConnectionState.Open && num < 3)
						{
							continue;
						}
						return null;
					}
					result = null;
				}
				break;
			}
			return result;
		}

		public override bool DeleltePropertyTypePlc(int[] ids_prop)
		{
			// The ids are serialised once before the loop.
			string text = Utils.ArrayToString(ids_prop);
			int num = 0;
			bool result;
			while (true)
			{
				try
				{
					command = (NpgsqlCommand)cmDeleteProperyTypePlace;
					((DbParameter)command.Parameters[StringDecryptor.GetString(-1711341080)]).Value = text;
					// The unboxing cast needs a boxed Boolean scalar. false is also the value
					// returned when a database error ends the call.
					object obj = command.ExecuteScalar();
					result = (bool)obj;
					break;
				}
				catch (NpgsqlException ex)
				{
					if (IsLostConnection(ex))
					{
						Logger.AddMessage(ex);
						num++;
						ReConnect();
						if (BDConnection.State == ConnectionState.Open && num < 3)
						{
							continue;
						}
						return false;
					}
					result = false;
				}
				break;
			}
			return result;
		}
	}
}
