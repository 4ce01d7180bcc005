using System;
using System.Data;
using Telnotra.Configuration;
using Telnotra.Data;
using Telnotra.Data.Commands;
using Telnotra.Data.MySql;
using Telnotra.Data.Wrappers;

namespace Telnotra.Example
{
	/// <summary>
	/// Does the host's part, as an application would: App.config names the provider, and this
	/// program opens a connection, takes two sequence values and runs a command of the command list.
	/// </summary>
	public static class Program
	{
		public static void Main()
		{
			ISqlProvider provider = TelnotraDataSectionHandler.Current.Provider;
			ISqlHelper helper = provider.CreateHelper();

			using (var wrapper = new ConnectionWrapper())
			{
				Console.WriteLine("Opened connections: " + MySqlProvider.OpenedConnections);

				helper.ExecuteNonQuery(wrapper, CommandType.Text,
					"INSERT IGNORE INTO SEQ_Sequence (Name, Value) VALUES (@name, 0);" +
					" DELETE FROM CMD_Command WHERE Name = @command;" +
					" INSERT INTO CMD_Command (Name, CommandText, Version, Parameters) VALUES (@command, @sql, 1, @parameters)", 0,
					provider.CreateParameter("@name", "example.orders"),
					provider.CreateParameter("@command", "example.greeting"),
					provider.CreateParameter("@sql", "SELECT CONCAT('Hello, ', @who)"),
					provider.CreateParameter("@parameters", "@who"));
			}

			ISequence orders = provider.CreateSequence("example.orders");
			Console.WriteLine("Sequence values: " + orders.GetNextValue() + ", " + orders.GetNextValue());

			Command greeting = new MySqlCommandProvider("Main").GetCommand("example.greeting", "world");
			Console.WriteLine("Command result: " + helper.ExecuteScalar("Main", greeting));
		}
	}
}
