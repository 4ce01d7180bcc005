using System;
using System.Data;
using System.Data.Common;
using Telnotra.Configuration;

namespace Telnotra.Data.Commands
{
	/// <summary>
	/// A command that the helpers run: its text, type, timeout and parameters.
	/// </summary>
	public class Command
	{
		private DbParameter[] _params = new DbParameter[0];

		/// <summary>
		/// A command of the given text, with no parameters.
		/// </summary>
		public Command(string name, string sql, CommandType type)
		{
			Name = name;
			Sql = sql;
			Type = type;
		}

		/// <summary>
		/// A command of the given text, keeping its cursors as given.
		/// </summary>
		public Command(string name, string sql, string cursors, CommandType type) : this(name, sql, type)
		{
			Cursors = cursors;
		}

		/// <summary>
		/// The command of a definition, with its parameters named and left without values.
		/// </summary>
		public Command(CommandDefinition definition) : this(definition.Name, definition.Sql, definition.Type)
		{
			ISqlProvider provider = TelnotraDataSectionHandler.Current.Provider;
			_params = Array.ConvertAll(definition.ParameterNames, name => provider.CreateParameter(name));
		}

		/// <summary>
		/// The command of a definition, with its parameters set to <paramref name="args"/> in order.
		/// </summary>
		public Command(CommandDefinition definition, params object[] args) : this(definition.Name, definition.Sql, definition.Type)
		{
			ISqlProvider provider = TelnotraDataSectionHandler.Current.Provider;
			_params = new DbParameter[definition.ParameterNames.Length];
			for (int i = 0; i < _params.Length; i++)
			{
				_params[i] = provider.CreateParameter(definition.ParameterNames[i], args[i]);
			}
		}

		/// <summary>
		/// The command's name.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// The command's text.
		/// </summary>
		public string Sql { get; private set; }

		/// <summary>
		/// The command's type.
		/// </summary>
		public CommandType Type { get; private set; }

		/// <summary>
		/// The cursors, as given.
		/// </summary>
		public string Cursors { get; private set; }

		/// <summary>
		/// The timeout in seconds; 0 keeps the provider's default.
		/// </summary>
		public int Timeout { get; set; }

		/// <summary>
		/// The command's parameters.
		/// </summary>
		public DbParameter[] GetParams()
		{
			return _params;
		}
	}
}
