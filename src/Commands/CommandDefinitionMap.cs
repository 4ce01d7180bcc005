using System.Collections.Generic;
using System.Data.Common;

namespace Telnotra.Data.Commands
{
	/// <summary>
	/// Command definitions keyed by name.
	/// </summary>
	public class CommandDefinitionMap : Dictionary<string, CommandDefinition>
	{
		/// <summary>
		/// An empty map.
		/// </summary>
		public CommandDefinitionMap()
		{
		}

		/// <summary>
		/// Reads every row of the reader; of two rows with one name the first is kept, and the
		/// procedures return the highest version first.
		/// </summary>
		public CommandDefinitionMap(DbDataReader reader)
		{
			while (reader.Read())
			{
				CommandDefinition definition = new CommandDefinition(reader);
				TryAdd(definition.Name, definition);
			}
		}
	}
}
