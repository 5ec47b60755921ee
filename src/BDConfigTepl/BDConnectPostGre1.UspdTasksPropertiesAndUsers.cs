/*
 * Reads and writes a PostgreSQL configuration store through Npgsql: archived polling tasks for a
 * USPD, sensor and device properties, users, user groups and user properties, plus a size figure
 * for two tables. Each method stores one of the class's prepared commands in the shared field
 * command, sets its parameters, then fills a typed DataTable or reads one scalar. Array arguments
 * are joined into one string with Utils.ArrayToString, and id lists coming back are split with
 * Utils.StringToArray. Every call runs inside the same retry loop, which reconnects after a lost
 * connection. Any other database error yields null, false, 0 or -1, depending on the return type.
 */
using System;
using System.Data;

using Npgsql;
using NpgsqlTypes;

using Logging;
using Storgs;

namespace BDConfigTepl
{
	using Utils = Storgs.Utils;
	public partial class BDConnectPostGre1 : ConnectBDConfig
	{
		/// <summary>
		/// ѕолучить информацио о размере таблиц отвечающих за архив задач полинга, и свойст¬ показателей.
		/// </summary>
		public override int GetDatabaseWeight()
		{			
			// Holds ArhLocker for the whole measurement, so both size queries and any reconnects
			// run as one step against other code that locks the same object.
			lock(ArhLocker)
			{	
				// One ad hoc command on the current connection serves both queries; only
				// CommandText changes between them.
				NpgsqlCommand cm = new NpgsqlCommand(String.Empty,(NpgsqlConnection)this.dbConnection);
				cm.CommandType = CommandType.Text;			
				// Npgsql counts CommandTimeout in seconds, so each size query may run for up to
				// 1024 seconds before it fails.
				cm.CommandTimeout = 1024;	
				int count = 0;
				int iter = 0;			
				// The retry pattern used throughout this class: try once; on a lost connection,
				// log, count and reconnect, then loop again. Three lost connections in a row end
				// the loop with iter at 3, so a call makes at most three attempts.
				do 
				{
					try
					{
						cm.CommandText = "SELECT pg_relation_size('prop_id_typ');";
						// pg_relation_size returns the relation's size in bytes as bigint, which
						// Npgsql returns as a long; the unboxing cast relies on that type.
						long total = (long)cm.ExecuteScalar();
						cm.CommandText = 
							"SELECT pg_relation_size('task_properties_arhiv_uspd');";
						total = total + (long)cm.ExecuteScalar();
						// The byte total is clamped to fit an int, so 3,000,000,000 bytes is
						// reported as 2,147,483,647 instead of wrapping to a negative value.
						count = (int)Math.Min(total, int.MaxValue);
						return count;
					}
					catch(NpgsqlException ex)
					{
						// A PostgresException whose SqlState is empty, or an NpgsqlException raised
						// by the driver itself, is treated as a lost connection. It is logged and
						// counted, and the call reconnects and tries again. Any other
						// PostgresException ends the call at once with 0 and is not logged.
						if(IsLostConnection(ex))
						{
							Logger.AddMessage(ex);
							iter += 1;
							ReConnect();
						}
						else
						{
							return 0;
						}
					}
				}
				while(this.BDConnection.State == ConnectionState.Open && iter < 3);
				// Reached only after lost connections, so 0 here means the size could not be read,
				// not that the tables are empty.
				return 0;
			}
		}

		/// <summary>
		/// ѕолучить все задачи архива(предварительна¬ настрой) полинга дл¬ определенного USPD.
		/// </summary>
		public override DSTaskArhivUSPD.TaskArhUSPDDataTable GetTaskArhivUSPD(int uspd_id)
		{
			int iter = 0;
			do 
			{
				try 
				{
					DSTaskArhivUSPD Tasks = new DSTaskArhivUSPD();
					// command is a field shared by every method here, so each call overwrites
					// whatever the previous call stored in it.
					this.command = (NpgsqlCommand)cmGetTaskArhivUSPD;
					this.command.Parameters[StringDecryptor.GetString(-1711329263)].Value = uspd_id;
					// A fresh DataSet is created on every attempt, so a retry never adds rows to a
					// table that a failed attempt began to fill.
					this.adGetTaskArhivUSPD.Fill(Tasks.TaskArhUSPD);
					return Tasks.TaskArhUSPD;
				}
				catch(NpgsqlException nex)
				{
					if(IsLostConnection(nex))
					{
						Logger.AddMessage(nex);
						iter += 1;
						ReConnect();
					}
					else
					{
						// A database error that is not a lost connection returns null at once with
						// no retry, so callers cannot tell it apart from exhausted retries.
						return null;
					}
				}
			} 
			while(this.BDConnection.State == ConnectionState.Open && iter < 3);
			return null;
		}
		
		/// <summary>
		/// ѕолучить архив задачи содержащий заданные объекты.
		/// </summary>
		public override DSTask.TasksDataTable GetPlaceArhivUSPDTasks(int[] ids)
		{
			// The ids are joined once, before the loop; each retry sends the same string.
			string Ids = Utils.ArrayToString(ids);

			int iter = 0;
			
			do 
			{
				try 
				{
					this.command = (NpgsqlCommand)cmGetTaskArhivUSPDViaPlaceId;
					this.command.Parameters[StringDecryptor.GetString(-1711339191)].Value = Ids;
					DSTask Tasks = new DSTask();
					this.adTaskArhivUSPDViaPlaceId.Fill(Tasks.Tasks);
					return Tasks.Tasks;
				}
				catch(NpgsqlException nex)
				{
					if(IsLostConnection(nex))
					{
						Logger.AddMessage(nex);
						iter += 1;
						ReConnect();
					}
					else
					{
						return null;
					}
				}
			} 
			while(this.BDConnection.State == ConnectionState.Open && iter < 3);
			return null;
		}

		/// <summary>
		/// ”далить задачу из архива по идентификатору.
		/// </summary>
		public override bool DeleteTaskArhivUSPD(int prp_id)
		{			
			int iter = 0;
			do 
			{
				try 
				{
					this.command = (NpgsqlCommand)cmDeleteTaskArhivUSPD;
					this.command.Parameters[StringDecryptor.GetString(-1711339794)].Value = prp_id;				
					// The scalar must come back as a boolean; any other type throws
					// InvalidCastException, which is not caught here and reaches the caller.
					bool b= (bool)this.command.ExecuteScalar();
					return b;
				}
				catch(NpgsqlException nex)
				{
					if(IsLostConnection(nex))
					{
						Logger.AddMessage(nex);
						iter += 1;
						ReConnect();
					}
					else
					{
						return false;
					}
				}
			} 
			while(this.BDConnection.State == ConnectionState.Open && iter < 3);
			return false;
		}

		/// <summary>
		/// ƒобавить задачу в архив.
		/// </summary>
		public override int[] InsertTasksArhivUSPD(int[] parameterIds, int[] taskTypes,
			string[] taskParameters, string[] taskActiveStates, string[] owners)
		{
			// Each of the five arrays becomes one string parameter, so the database routine
			// receives all the new tasks in a single call.
			string prmsIds = Utils.ArrayToString(parameterIds);
			string ttIds = Utils.ArrayToString(taskTypes);
			string taskPrms = Utils.ArrayToString(taskParameters);
			string taskActStates = Utils.ArrayToString(taskActiveStates);
			string owns  = Utils.ArrayToString(owners);
			
			int iter = 0;
			
			do 
			{
				try 
				{
					command = (NpgsqlCommand)cmInsertTaskArhivUSPD;
					command.Parameters[StringDecryptor.GetString(-1711339794)].Value = prmsIds;
					command.Parameters[StringDecryptor.GetString(-1711326662)].Value = ttIds;
					command.Parameters[StringDecryptor.GetString(-1711326334)].Value = taskPrms;
					command.Parameters[StringDecryptor.GetString(-1711326677)].Value = taskActStates;
					command.Parameters[StringDecryptor.GetString(-1711328800)].Value = owns;

					// The routine returns the new ids as one string, which StringToArray turns
					// back into an int array for the caller.
					string Ids = (string)command.ExecuteScalar(); 
					int[] ids = Utils.StringToArray(Ids);				
					return ids;
				}
				
				catch(NpgsqlException nex)
				{
					if(IsLostConnection(nex))
					{
						Logger.AddMessage(nex);
						iter += 1;
						ReConnect();
					}
					else
					{
						return null;
					}
				}
			} 
			while(this.BDConnection.State == ConnectionState.Open && iter < 3);
			return null;
		}
		
		/// <summary>
		/// ќбновить параметры задач в архиве полинга.
		/// </summary>
		public override bool UpdateTasksArhivUSPD(int[] ids, string[] taskParameters, 
			string[] taskActiveStates)
		{	
			string Ids = Utils.ArrayToString(ids);
			string prms = Utils.ArrayToString(taskParameters);
			string taskActStates = Utils.ArrayToString(taskActiveStates);
				
			int iter = 0;
			
			do 
			{
				try 
				{
					command = (NpgsqlCommand)cmUpdateTaskArhivUSPD;
					command.Parameters[StringDecryptor.GetString(-1711327158)].Value = Ids;
					command.Parameters[StringDecryptor.GetString(-1711326334)].Value = prms;
					command.Parameters[StringDecryptor.GetString(-1711327164)].Value = taskActStates;
					object o = command.ExecuteScalar();
					// Parsing the text form accepts true or false in any letter case; any other
					// text throws FormatException and a null result throws NullReferenceException,
					// neither of which is caught.
					bool result = bool.Parse(o.ToString());
					return result;
				}
				catch(NpgsqlException nex)
				{
					if(IsLostConnection(nex))
					{
						Logger.AddMessage(nex);
						iter += 1;
						ReConnect();
					}
					else
					{
						return false;
					}
				}
			} 
			while(this.BDConnection.State == ConnectionState.Open && iter < 3);
			return false;
		}

		/// <summary>
		/// ѕолучить свойства показателей.
		/// </summary>
		public override DSSensor_Property.PropSensDataTable GetSensorProperty(int[] psen_id)
		{
			// The command and its parameter are set once, before the loop, so every retry reuses
			// the same parameter value.
			this.command = (NpgsqlCommand)cmGetSensorProperty;
			string ids= Utils.ArrayToString(psen_id);
			this.command.Parameters[StringDecryptor.GetString(-1711340910)].Value = ids;

			int iter = 0;
			do
			{
				try
				{
					DSSensor_Property Properties = new DSSensor_Property();
					this.adGetSensorProperty.Fill(Properties.PropSens);
					return Properties.PropSens;
				}
				catch(NpgsqlException nex)
				{
					if(IsLostConnection(nex))
					{
						Logger.AddMessage(nex);
						iter += 1;
						ReConnect();
					}
					else
					{
						return null;
					}
				}
			} 
			while(this.BDConnection.State == ConnectionState.Open && iter < 3);
			return null;
		}

		/// <summary>
		/// ƒобавить свойства к показаеля.
		/// </summary>
		public override int[] InsertPropSensor(int[] ps_id, string[] pValue, int[] pid_typ )
		{
			// Empty strings are replaced in the caller's own array, so {"5", "", "x"} stays {"5",
			// "NULL", "x"} after the call. Null entries do not equal String.Empty and are left as
			// they are.
			for (int i =0;  i<pValue.Length; i++) if(pValue[i] == String.Empty) pValue[i] = "NULL";

			string id = Utils.ArrayToString(ps_id);
			string Value = Utils.ArrayToString(pValue);
			string idTyp = Utils.ArrayToString(pid_typ);
			
			int iter=0;
			do
			{
				try
				{
					command = (NpgsqlCommand)cmInsertPropSensor;
					command.Parameters[StringDecryptor.GetString(-1711341004)].Value = id;
					command.Parameters[StringDecryptor.GetString(-1711329067)].Value = Value;
					command.Parameters[StringDecryptor.GetString(-1711329088)].Value = idTyp;
					object o = command.ExecuteScalar();
					string prpIds= (string)o; 
					int[] ids = Utils.StringToArray(prpIds);				
					return ids;
				}
				catch(NpgsqlException nex)
				{
					if(IsLostConnection(nex))
					{
						Logger.AddMessage(nex);
						iter += 1;
						ReConnect();
					}
					else
					{
						return null;
					}
				}
			} 
			while(this.BDConnection.State == ConnectionState.Open && iter < 3);
			return null;			
		}
		
		/// <summary>
		/// ќбновить свойства показателей.
		/// </summary>
		public override bool UpdateSensorProp(int[] pprop_id, string[] pValue)
		{
			// Same in-place substitution of the text NULL for empty entries as in
			// InsertPropSensor, done before the values are joined.
			for (int i =0;  i<pValue.Length; i++) if(pValue[i] == String.Empty) pValue[i] = "NULL";

			string id = Utils.ArrayToString(pprop_id);
			string value = Utils.ArrayToString(pValue);
				
			int iter = 0;
			do 
			{
				try 
				{
					command = (NpgsqlCommand)cmUpdateSensorProp;
					command.Parameters[StringDecryptor.GetString(-1711341080)].Value = id;				
					command.Parameters[StringDecryptor.GetString(-1711329067)].Value = value;
					object o = command.ExecuteScalar();
					// A result that is not a boolean throws InvalidCastException, which is not
					// caught and reaches the caller.
					bool result = (bool)o; 
					return result;
				}
				
				catch(NpgsqlException nex)
				{
					if(IsLostConnection(nex))
					{
						Logger.AddMessage(nex);
						iter += 1;
						ReConnect();
					}
					else
					{
						return false;
					}
				}
			} 
			while(this.BDConnection.State == ConnectionState.Open && iter < 3);
			return false;
		}

		/// <summary>
		/// ѕолучить свойства приборов.
		/// </summary>
		public override DSDeviceProp.DEVPROPDataTable GetDeviceProperty(int[] pDev_id)
		{
			int iter = 0;
			do 
			{
				try 
				{
					DSDeviceProp Properties = new DSDeviceProp();
					this.command = (NpgsqlCommand)cmGetDeviceProperty;
					// Here the join and the parameter assignment sit inside the try, so they are
					// repeated on every attempt.
					string Ids = Utils.ArrayToString(pDev_id);
					this.command.Parameters[StringDecryptor.GetString(-1711328453)].Value = Ids;
					this.adGetDeviceProperty.Fill(Properties.DEVPROP);
					return Properties.DEVPROP;				
				}
				catch(NpgsqlException nex)
				{
					if(IsLostConnection(nex))
					{
						Logger.AddMessage(nex);
						iter += 1;
						ReConnect();
					}
					else
					{
						return null;
					}
				}
			} 
			while(this.BDConnection.State == ConnectionState.Open && iter < 3);
			return null;
		}

		/// <summary>
		/// ƒобавить свойство к прибору.
		/// </summary>
		public override int[] InsertPropDevice(int[] pdev_id, string[] pValue, int[] pid_typ)
		{
			// The command and its three parameters are set once, before the loop, and every retry
			// executes the command with those values.
			command = (NpgsqlCommand)cmInsertPropDevice;
			for(int i=0; i<pValue.Length; i++) if(pValue[i] == string.Empty) pValue[i] = "NULL";

			string id = Utils.ArrayToString(pdev_id); 
			string Value = Utils.ArrayToString(pValue);
			string idTyp  = Utils.ArrayToString(pid_typ);
			this.command.Parameters[StringDecryptor.GetString(-1711325389)].Value = id;
			this.command.Parameters[StringDecryptor.GetString(-1711329067)].Value = Value;
			this.command.Parameters[StringDecryptor.GetString(-1711329088)].Value = idTyp;
			
			int iter = 0;
			do 
			{
				
				try 
				{
					object o = command.ExecuteScalar();
					string prpIds= (string)o;
					// The single string result is split back into the ids of the newly added
					// properties.
					int[] ids = Utils.StringToArray(prpIds);;				
					return ids;
				}
				catch(NpgsqlException nex)
				{
					if(IsLostConnection(nex))
					{
						Logger.AddMessage(nex);
						iter += 1;
						ReConnect();
					}
					else
					{
						return null;
					}
				}
			} 
			while(this.BDConnection.State == ConnectionState.Open && iter < 3);
			return null;
		}

		/// <summary>
		/// ќбновить свойства прибора.
		/// </summary>
		public override bool UpdateDeviceProp(int[] pprop_id, string[] pValue)
		{
			command = (NpgsqlCommand)cmUpdateDeviceProp;
			// Empty values are rewritten in the caller's array before they are joined, as in
			// UpdateSensorProp.
			for(int i=0; i<pValue.Length; i++) if(pValue[i] == string.Empty) pValue[i] = "NULL";
			string id = Utils.ArrayToString(pprop_id);
			string value = Utils.ArrayToString(pValue);
			this.command.Parameters[StringDecryptor.GetString(-1711341080)].Value = id;				
			this.command.Parameters[StringDecryptor.GetString(-1711329067)].Value = value;

			int iter = 0;
			do 
			{
				try 
				{
					object o = command.ExecuteScalar();
					bool result = (bool)o;
					return result;
				}
				catch(NpgsqlException nex)
				{
					if(IsLostConnection(nex))
					{
						Logger.AddMessage(nex);
						iter += 1;
						ReConnect();
					}
					else
					{
						return false;
					}
				}
			} 
			while(this.BDConnection.State == ConnectionState.Open && iter < 3);
			return false;
		}

		/// <summary>
		/// ѕолучить всех пользователей.
		/// </summary>
		public override DSUser.User_cntDataTable GetUsers()
		{
			int iter = 0;
			do 
			{
				try 
				{
					DSUser Users = new DSUser();
					// No parameters are set; the adapter fills the whole user table on each
					// attempt.
					this.adGetUser_cnt.Fill(Users.User_cnt);
					return Users.User_cnt;
				}
				catch(NpgsqlException nex)
				{
					if(IsLostConnection(nex))
					{
						Logger.AddMessage(nex);
						iter += 1;
						ReConnect();
					}
					else
					{
						return null;
					}
				}
			} 
			while(this.BDConnection.State == ConnectionState.Open && iter < 3);
			return null;
		}

		/// <summary>
		/// ƒобавить пользовател¬.
		/// </summary>
		public override int InsertUser(string pLogin, string pPassword, string pSurName, string pPatronName,
			string pComment, int pprof_id, int pPrivelegies)
		{
			// Every user field is bound before the loop. On failure this method returns the
			// sentinel -1 instead of throwing.
			command = (NpgsqlCommand)cmInsertUser;
			this.command.Parameters[StringDecryptor.GetString(-1711328903)].Value = pLogin;
			this.command.Parameters[StringDecryptor.GetString(-1711328908)].Value = pPassword;
			this.command.Parameters[StringDecryptor.GetString(-1711328924)].Value = pSurName;
			this.command.Parameters[StringDecryptor.GetString(-1711329003)].Value = pPatronName;
			this.command.Parameters[StringDecryptor.GetString(-1711339202)].Value = pComment;
			this.command.Parameters[StringDecryptor.GetString(-1711328965)].Value = pprof_id;
			this.command.Parameters[StringDecryptor.GetString(-1711328972)].Value = pPrivelegies;

			int iter = 0;
			do 
			{
				try 
				{
					object o = command.ExecuteScalar();
					// The scalar is unboxed as an int, so the routine must return the new user's
					// id as a 32-bit integer.
					int id = (int)o;
					return id;
				}
				
				catch(NpgsqlException nex)
				{
					if(IsLostConnection(nex))
					{
						Logger.AddMessage(nex);
						iter += 1;
						ReConnect();
					}
					else
					{
						return -1;
					}
				}
			} 
			while(this.BDConnection.State == ConnectionState.Open && iter < 3);
			return -1;
		}
		
		/// <summary>
		/// ќбновить данные пользовател¬
		/// </summary>
		public override bool UpdateUser(string pLogin, string pPassword, string pSurName, string pPatronName,
			string pComment, int pprof_id, int pPrivileges, int pusr_id)
		{
			int iter = 0;
			do
			{
				try
				{
					command = (NpgsqlCommand)cmUpdateUser;
					this.command.Parameters[StringDecryptor.GetString(-1711328903)].Value = pLogin;
					this.command.Parameters[StringDecryptor.GetString(-1711328908)].Value = pPassword;
					this.command.Parameters[StringDecryptor.GetString(-1711328924)].Value = pSurName;
					this.command.Parameters[StringDecryptor.GetString(-1711329003)].Value = pPatronName;
					this.command.Parameters[StringDecryptor.GetString(-1711339202)].Value = pComment;
					this.command.Parameters[StringDecryptor.GetString(-1711328965)].Value = pprof_id;
					this.command.Parameters[StringDecryptor.GetString(-1711329541)].Value = pPrivileges;
					this.command.Parameters[StringDecryptor.GetString(-1711329559)].Value = pusr_id;
					// The scalar result is discarded; true only means that the command ran without
					// a database exception.
					command.ExecuteScalar();
					return true;
				}
				catch(NpgsqlException nex)
				{
					if(IsLostConnection(nex))
					{
						Logger.AddMessage(nex);
						iter += 1;
						ReConnect();
					}
					else
					{
						return false;
					}
				}
			} 
			while(this.BDConnection.State == ConnectionState.Open && iter < 3);				
			return false;
		}

		/// <summary>
		/// ”далить данные пользовател¬.
		/// </summary>
		public override bool DeleteUser(int pusr_id)
		{
			int iter = 0;
			do 
			{
				try 
				{
					command = (NpgsqlCommand)cmDeleteUser;
					this.command.Parameters[StringDecryptor.GetString(-1711329559)].Value = pusr_id;
					// As in UpdateUser, success means only that no database exception occurred,
					// whatever the routine returned.
					command.ExecuteScalar();
					return true;
				}
				catch(NpgsqlException nex)
				{
					if(IsLostConnection(nex))
					{
						Logger.AddMessage(nex);
						iter += 1;
						ReConnect();
					}
					else
					{
						return false;
					}
				}
			} 
			while(this.BDConnection.State == ConnectionState.Open && iter < 3);				
			return false;
		}

		/// <summary>
		/// ѕолучить группы, к которым принадлежит пользователь.
		/// </summary>
		public override int[] GetGroupsForUser(int usr_id)
		{
			int iter = 0;
			do 
			{
				try 
				{
					command = (NpgsqlCommand)cmGetGroupsForUser;
					this.command.Parameters[StringDecryptor.GetString(-1711329559)].Value = usr_id;
					// Executes through cmGetGroupsForUser directly, which is the same object that
					// was just stored in command.
					object o = cmGetGroupsForUser.ExecuteScalar();
					string grpIds = (string)o;
					int[] ids = Utils.StringToArray(grpIds);;				
					return ids;
				}
				catch(NpgsqlException nex)
				{
					if(IsLostConnection(nex))
					{
						Logger.AddMessage(nex);
						iter += 1;
						ReConnect();
					}
					else
					{
						return null;
					}
				}
			} 
			while(this.BDConnection.State == ConnectionState.Open && iter < 3);
			return null;
		}

		/// <summary>
		/// ќбновить список групп, к которым принадлежит пользователь.
		/// </summary>
		public override bool UpdateGroupsForUser(int usr_id, int[] grp_ids)
		{
			// The group ids are joined once, so every retry sends the same list.
			string grpIds = Utils.ArrayToString(grp_ids);
			
			int iter = 0;
			do 
			{
				try 
				{
					command = (NpgsqlCommand)cmUpdateGroupsForUser;
					this.command.Parameters[StringDecryptor.GetString(-1711329559)].Value = usr_id;
					this.command.Parameters[StringDecryptor.GetString(-1711329670)].Value = grpIds;
					// The result is ignored, so true reports only that the command ran without a
					// database exception.
					command.ExecuteScalar();
					return true;				
				}
				catch(NpgsqlException nex)
				{
					if(IsLostConnection(nex))
					{
						Logger.AddMessage(nex);
						iter += 1;
						ReConnect();
					}
					else
					{
						return false;
					}
				}
			} 
			while(this.BDConnection.State == ConnectionState.Open && iter < 3);				
			return false;
		}

		/// <summary>
		/// ƒобавить свойства пользовател¬.
		/// </summary>
		public override int[] InsertUserProperty(int[] propertyTypes, string[] values, int userId)
		{
			// values is passed by ref, so ReplaceBlankEntries may change the caller's array or
			// replace it before the join.
			ReplaceBlankEntries(ref values);
			string pType = Utils.ArrayToString(propertyTypes);
			string Value = Utils.ArrayToString(values);

			int iter = 0;
			do 
			{
				try 
				{
					this.command = (NpgsqlCommand)cmInsertUserProperty;
					this.command.Parameters[StringDecryptor.GetString(-1711329783)].Value = pType;
					this.command.Parameters[StringDecryptor.GetString(-1711328152)].Value = Value;
					this.command.Parameters[StringDecryptor.GetString(-1711329559)].Value = userId;
					// The returned string is split into an int array; despite the local name,
					// these are the ids the insert returned.
					string ids = (string)command.ExecuteScalar();
					int[] grpIds = Utils.StringToArray(ids);				
					return grpIds;
				}
				catch(NpgsqlException nex)
				{
					if(IsLostConnection(nex))
					{
						Logger.AddMessage(nex);
						iter += 1;
						ReConnect();
					}
					else
					{
						return null;
					}
				}
			} 
			while(this.BDConnection.State == ConnectionState.Open && iter < 3);
			return null;
		}
		
		/// <summary>
		/// ќбновить свойства пользовател¬.
		/// </summary>
		public override bool UpdateUserProperty(int[] propertyTypes, string[] values, int[] userId)
		{
			// Blank entries are handled the same way as in InsertUserProperty, before the three
			// arrays are joined.
			ReplaceBlankEntries(ref values);
			
			string Value = Utils.ArrayToString(values);
			string pType = Utils.ArrayToString(propertyTypes);
			string uIds = Utils.ArrayToString(userId);
				
			int iter = 0;
			do 
			{
				try 
				{
					command = (NpgsqlCommand)cmUpdateUserProperty;
					command.Parameters[StringDecryptor.GetString(-1711329783)].Value = pType;
					command.Parameters[StringDecryptor.GetString(-1711328152)].Value = Value;
					command.Parameters[StringDecryptor.GetString(-1711329559)].Value = uIds;
					object o = command.ExecuteScalar();
					// Parses the text form of the result, so a boolean or the string true or false
					// in any letter case is accepted.
					bool result = bool.Parse(o.ToString());
					return result;
				}
				
				catch(NpgsqlException nex)
				{
					if(IsLostConnection(nex))
					{
						Logger.AddMessage(nex);
						iter += 1;
						ReConnect();
					}
					else
					{
						return false;
					}
				}
			} 
			while(this.BDConnection.State == ConnectionState.Open && iter < 3);
			return false;
		}
		
		/// <summary>
		/// ѕолучить свойства пользователей.
		/// </summary>
		public override DSUserProp.DSUserPropDataTable GetUserProperties(int pusr_id)
		{
			// The DataSet is created once, outside the loop, so every attempt fills the same
			// _DSUserProp table.
			this.command = (NpgsqlCommand)cmGetUserProperties;
			this.command.Parameters[StringDecryptor.GetString(-1711329559)].Value = pusr_id;
			DSUserProp DSUserProperties = new DSUserProp();
				
			int iter = 0;
			do 
			{
				try 
				{
					adGetUserProperties.Fill(DSUserProperties._DSUserProp);
					return DSUserProperties._DSUserProp;
				}
				catch(NpgsqlException nex)
				{
					if(IsLostConnection(nex))
					{
						Logger.AddMessage(nex);
						iter += 1;
						ReConnect();
					}
					else
					{
						return null;
					}
				}
			} 
			while(this.BDConnection.State == ConnectionState.Open && iter < 3);
			return null;
		}

		/// <summary>
		/// ѕолучить группы, к которым могут принадлежать пользователи.
		/// </summary>
		public override DSUserGroups.UserGroupsDataTable GetUserGroups()
		{
			int iter = 0;
			do 
			{
				try 
				{
					DSUserGroups Users = new DSUserGroups();
					// A new DataSet on each attempt keeps rows from a failed fill out of the
					// returned table.
					this.adGetUserGroups.Fill(Users.UserGroups);
					return Users.UserGroups;
				}
				catch(NpgsqlException nex)
				{
					if(IsLostConnection(nex))
					{
						Logger.AddMessage(nex);
						iter += 1;
						ReConnect();
					}
					else
					{
						return null;
					}
				}
			} 
			while(this.BDConnection.State == ConnectionState.Open && iter < 3);
			return null;
		}

		/// <summary>
		/// ƒобавить группу, к которым могут принадлежать пользователи.
		/// </summary>
		public override int InsertUserGroup(string pName, string pComment)
		{
			int iter = 0;
			do 
			{
				try 
				{
					command = (NpgsqlCommand)cmInsertUserGroup;
					this.command.Parameters[StringDecryptor.GetString(-1711340484)].Value = pName;
					// A null comment is sent as DBNull.Value, so the database receives SQL NULL
					// rather than failing on a null parameter value.
					if(pComment !=null)												
					{
						this.command.Parameters[StringDecryptor.GetString(-1711339202)].Value = pComment;
					}
					else
					{
						this.command.Parameters[StringDecryptor.GetString(-1711339202)].Value = DBNull.Value;
					}
					object o = command.ExecuteScalar();
					// The new group id must come back as an int, otherwise InvalidCastException
					// reaches the caller.
					int id = (int)o;
					return id;
				}
				
				catch(NpgsqlException nex)
				{
					if(IsLostConnection(nex))
					{
						Logger.AddMessage(nex);
						iter += 1;
						ReConnect();
					}
					else
					{
						return -1;
					}
				}
			} 
			while(this.BDConnection.State == ConnectionState.Open && iter < 3);
			// -1 marks failure after the retries are used up, the same value returned for any
			// other database error.
			return -1;
		}
	}
}
