/*
 * Keeps one shared static Settings instance so any code can read and change settings through
 * static calls. Get, Set, Apply and the FileName setter lock that instance; the FileName getter
 * and GetBool do not.
 */
namespace BELRINIA.WebServer.Core
{
	public sealed class GlobalSettings : Settings
	{
		public GlobalSettings()
		{

		}

		private static	Settings	gs	=	new Settings();
		public	static	string	FileName
		{
			get
			{
				return	gs.FileName;
			}
			set
			{
				lock(gs)
				{
					gs.FileName	=	value;
				}
			}
		}
		public	static	string	Get(string key)
		{
			lock (gs)
			{
				return	gs.Get(key);
			}
		}
		public	static	bool	GetBool(string key)
		{
			return	gs.GetBool(key);
		}
		public	static	bool	Set(string key, string value)
		{
			lock	(gs)
			{
				return	gs.Set(key, value);
			}
		}
		public	static	bool	Apply()
		{
			lock	(gs)
			{
				return	gs.Apply();
			}
		}
	}
}
