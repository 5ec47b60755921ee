/*
 * Loads an XML settings file, takes the first "param" element under the document root as the
 * container, and reads or writes entries by their "key" attribute, keeping each value in a "value"
 * attribute. Assigning FileName loads and validates the file. Get, GetBool and Set then work on
 * the in-memory document, and Apply writes it back to the same path. A change made by Set reaches
 * disk only when Apply is called.
 */
using System;
using System.Xml;

namespace BELRINIA.WebServer.Core
{
	public class Settings
	{
		public	const string	SV_SERVER_BUILD		=	"sv_server_build";
		public	const string	SV_TOP_MESSAGE			=	"sv_top_message";
		public	const string	SV_COLOR_THEME			=	"sv_color_theme";
		public	const string	SV_KEEP_ALIVE			=	"sv_keep_alive";
		public	const string	SV_RT_WIZART			=	"sv_rt_wizart_enabled";
		public	const string	SV_DIFF_REPORT		=	"sv_diff_report_enabled";
		public	const string	SV_DATA_ACCURACY	=	"sv_data_accuracy";
		public	const string	SV_NESTING_LEVEL	=	"sv_nesting_level";
		public	const string	SV_REPORT_GEN_TIME	=	"sv_report_gen_sec";
		public const string SV_SENSOR_NUMBE_SHOW = "sv_sensor_numbe_show";

        public const string	SV_ADM_USER				=	"sv_adm_user_name";
		public	const string	SV_ADM_PASS				=	"sv_adm_user_pass";

		public	const string	SV_DB_HOST				=	"sv_db_host";
		public	const string	SV_DB_PORT				=	"sv_db_port";
		public	const string	SV_DB_NAME				=	"sv_db_name";
		public	const string	SV_DB_USER				=	"sv_db_user";
		public	const string	SV_DB_PASS				=	"sv_db_pass";

		public	const string	SV_DM_TYPE_ID			=	"sv_dm_type";
		public	const string	SV_KR_PROPERTY_ID	=	"sv_kr_prop";
		public	const string	SV_DM_PROPERTY_ID	=	"sv_dm_prop";

		public	const string	SV_PLC_SHOW				=	"sv_plc_show";
		public	const string	SV_RES_CONNECT_SHOW	=	"sv_res_connect_show";
		public	const string	SV_RES_DEVICE_SHOW	=	"sv_res_device_show";
		public	const string	SV_RES_SENSOR_SHOW	=	"sv_res_sensor_show";

		public Settings ()
		{

		}

		/// <summary>
		/// Scans the child elements of the param element in order and returns the first match, or
		/// null if none matches. The stored key is lower-cased but the argument is not, so callers
		/// must pass a lower-case key, as all the constants above are. Throws if no file has been
		/// loaded.
		/// </summary>
		private	XmlElement	GetXmlElement(string key)
		{
			if (root == null)
			{
				throw new SettingsException("файл настроек не был загружен");
			}

			foreach (	object	o	in root.ChildNodes)
			{
				XmlElement	element	=	o as	XmlElement;
	
				if (element != null &&
					element.Attributes["key"].InnerText.ToLower() == key)
				{
					return	element;
				}
			}
			return	null;
		}

		string		fileName;
		/// <summary>
		/// document is assigned only after validation passes, so Apply throws until a valid file
		/// has been loaded.
		/// </summary>
		XmlDocument	document;
		XmlElement	root;

		public string FileName
		{
			get
			{
				return fileName;
			}
			set
			{
				// Assigning the same path again returns early and does not reread the file from
				// disk.
				if (fileName == value)
				{
					return;
				}

				// The old document is dropped first. Assigning null therefore unloads the
				// settings, and any exception below leaves document null and fileName at its old
				// value.
				document	=	null;
				root		=	null;
				if (value != null)
				{
					XmlDocument	doc	=	new XmlDocument ();
					try
					{
						doc.Load (value);
					}
					catch
					{
						throw new SettingsException("невозможно открыть файл");
					}
					foreach (object o in doc.DocumentElement.ChildNodes)
					{
						XmlElement	xml	=	o as XmlElement;
	
						if (xml != null && xml.Name.ToLower() == "param")
						{
							root	=	xml;
							break;
						}
					}
					if (root == null)
					{
						throw new SettingsException("ошибка структуры файла настроек");
					}
					// These five keys must be present for the load to succeed, though their values
					// may be anything. Get works here because root is already set.
					if (	Get(SV_SERVER_BUILD) == null ||
						Get(SV_ADM_USER)		 == null ||
						Get(SV_ADM_PASS)		 == null ||
						Get(SV_COLOR_THEME)		 == null ||
						Get(SV_KEEP_ALIVE)       == null)
					{
						throw new SettingsException("не хватает необходимого параметра");
					}
					document	=	doc;
				}
				fileName	=	value;
			}
		}

		public string Get(string key)
		{
			XmlElement el = GetXmlElement(key);
			if (el == null)
			{
				return null;
			}
			return el.Attributes["value"].InnerText;
		}

		public bool GetBool (string key)
		{
			string val = Get(key);
			bool res;

			// A missing key and text that bool.TryParse rejects both give false. For example,
			// "True" gives true and "yes" gives false.
			if (val == null || !bool.TryParse(val, out res))
			{
				return false;
			}
			return res;
		}

		public bool Set(string key, string value)
		{
			// Only existing keys can change. An unknown key returns false and no element is added.
			XmlElement el = GetXmlElement(key);
			
			if (el == null)
			{
				return false;
			}
			el.Attributes["value"].InnerText = value;
			return true;
		}

		public bool Apply()
		{
			if (document == null)
			{
				throw new SettingsException("файл настроек не был загружен");
			}
			try
			{
				// Saves to the loaded path. Only IOException becomes false; any other exception
				// propagates to the caller.
				document.Save (fileName);
				return true;
			}
			catch (System.IO.IOException)
			{
				return false;
			}
		}
	}
}
