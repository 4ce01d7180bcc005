using System;
using System.Configuration;
using Telnotra.Data;

namespace Telnotra.Configuration
{
	/// <summary>
	/// The telnotra section of the application's config:
	/// <code>
	/// &lt;telnotra providerType="Telnotra.Data.MySql.MySqlProvider, Telnotra.Data.MySql"
	///           providerParams="allowOpenMultipleConnections=true" defaultConnectionString="Main"&gt;
	///   &lt;commandsProvider getCommandsProcedureName="proc_CMD_GetCommands"
	///                     getCommandsForGroupProcedureName="proc_CMD_GetCommandsForGroup" /&gt;
	/// &lt;/telnotra&gt;
	/// </code>
	/// </summary>
	public class TelnotraDataSectionHandler : ConfigurationSection
	{
		static object _syncProvider = new object();
		static ISqlProvider _provider;

		/// <summary>
		/// The section as the application's config holds it, or null when there is none.
		/// </summary>
		public static TelnotraDataSectionHandler Current
		{
			get { return (TelnotraDataSectionHandler)ConfigurationManager.GetSection("telnotra"); }
		}

		/// <summary>
		/// The provider's type name, as <see cref="Type.GetType(string)"/> reads it.
		/// </summary>
		[ConfigurationProperty("providerType", IsRequired = true)]
		public string ProviderType
		{
			get { return (string)this["providerType"]; }
		}

		/// <summary>
		/// The string that the provider's constructor takes.
		/// </summary>
		[ConfigurationProperty("providerParams", DefaultValue = "")]
		public string ProviderParams
		{
			get { return (string)this["providerParams"]; }
		}

		/// <summary>
		/// The name of the default connection string.
		/// </summary>
		[ConfigurationProperty("defaultConnectionString", DefaultValue = "")]
		public string DefaultConnectionString
		{
			get { return (string)this["defaultConnectionString"]; }
		}

		/// <summary>
		/// The procedures that return the command list.
		/// </summary>
		[ConfigurationProperty("commandsProvider")]
		public CommandsProviderElement CommandsProvider
		{
			get { return (CommandsProviderElement)this["commandsProvider"]; }
		}

		/// <summary>
		/// The configured provider, created once for the process from <see cref="ProviderType"/> and <see cref="ProviderParams"/>.
		/// </summary>
		public ISqlProvider Provider
		{
			get
			{
				lock (_syncProvider)
				{
					if (_provider == null)
					{
						_provider = (ISqlProvider)Activator.CreateInstance(Type.GetType(ProviderType, true), ProviderParams);
					}
					return _provider;
				}
			}
		}

		/// <summary>
		/// The commandsProvider element: the names of the two command list procedures.
		/// </summary>
		public class CommandsProviderElement : ConfigurationElement
		{
			/// <summary>
			/// The procedure that returns every command.
			/// </summary>
			[ConfigurationProperty("getCommandsProcedureName")]
			public string GetCommandsProcedureName
			{
				get { return (string)this["getCommandsProcedureName"]; }
			}

			/// <summary>
			/// The procedure that returns the commands of one group, named by its parameter _group.
			/// </summary>
			[ConfigurationProperty("getCommandsForGroupProcedureName")]
			public string GetCommandsForGroupProcedureName
			{
				get { return (string)this["getCommandsForGroupProcedureName"]; }
			}
		}
	}
}
