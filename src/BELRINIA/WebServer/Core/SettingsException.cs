using System;

namespace BELRINIA.WebServer.Core {
	/// <summary>Исключение при работе с настройками Settings.</summary>
	public sealed class SettingsException : Exception {
		/// <summary>
		/// The parameterless form carries a default message for the case where the settings
		/// document has not been loaded.
		/// </summary>
		public SettingsException( string message = "Settings document not loaded!" ) : base( message ) { } } }
