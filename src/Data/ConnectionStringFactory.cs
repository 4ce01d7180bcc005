using System;
using System.Configuration;
using Telnotra.Configuration;

namespace Telnotra.Data
{
	/// <summary>
	/// Reads the connection strings of the application's config.
	/// </summary>
	public static class ConnectionStringFactory
	{
		/// <summary>
		/// The connection string named <paramref name="name"/>, or null when the config has none by that name.
		/// </summary>
		public static String GetConnectionString(String name)
		{
			ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[name];
			return settings == null ? null : settings.ConnectionString;
		}

		/// <summary>
		/// The connection string that the telnotra section names as default, or null when it names none.
		/// </summary>
		public static String GetDefaultConnectionString()
		{
			String name = TelnotraDataSectionHandler.Current?.DefaultConnectionString;
			return String.IsNullOrEmpty(name) ? null : GetConnectionString(name);
		}
	}
}
