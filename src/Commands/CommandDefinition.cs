using System;
using System.Data;
using System.Data.Common;

namespace Telnotra.Data.Commands
{
	/// <summary>
	/// One row of the command list: columns Name, CommandText, CommandType, Version and
	/// Parameters (the parameter names in order, comma separated).
	/// </summary>
	public class CommandDefinition
	{
		/// <summary>
		/// Reads the reader's current row.
		/// </summary>
		public CommandDefinition(DbDataReader reader)
		{
			Name = Convert.ToString(reader["Name"]);
			Sql = Convert.ToString(reader["CommandText"]);
			Type = (CommandType)Convert.ToInt32(reader["CommandType"]);
			Version = Convert.ToInt32(reader["Version"]);
			string parameters = Convert.ToString(reader["Parameters"]);
			ParameterNames = String.IsNullOrWhiteSpace(parameters)
				? new string[0]
				: Array.ConvertAll(parameters.Split(','), name => name.Trim());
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
		/// The version: of two definitions with one name, the higher is kept.
		/// </summary>
		public int Version { get; private set; }

		/// <summary>
		/// The names of the command's parameters, in order.
		/// </summary>
		public string[] ParameterNames { get; private set; }
	}
}
