/*
 * Checks the command provider against rows of CMD_Command. Each test inserts rows through
 * AddCommand, builds a MySqlCommandProvider on the Main connection name, and runs what it returns
 * through the helper with Run. The tests cover lookup by name with parameter values, when rows are
 * loaded and reloaded, loading by group on a named connection, which row wins when versions meet,
 * and commands built without a row.
 */
using System;
using System.Data;
using Telnotra.Data.Commands;
using Xunit;

namespace Telnotra.Data.MySql.Tests
{
	public class CommandTests : DbTest
	{
		/// <summary>
		/// Converting the scalar to text lets each assert compare strings, whatever type the driver
		/// returns for a count or a literal.
		/// </summary>
		string Run(Command command) => Convert.ToString(Helper.ExecuteScalar(Main, command));

		[Fact]
		public void CommandListGivesCommandsThatTheHelperRuns()
		{
			AddItem(1, "one");
			AddItem(2, "two");
			AddCommand("test.count", null, "SELECT COUNT(*) FROM test_item", 1);
			// The last argument lists the parameter names, so GetCommand("test.byId", 2) binds 2
			// to @id and the query returns "two".
			AddCommand("test.byId", null, "SELECT name FROM test_item WHERE id = @id", 1, "@id");
			var commands = new MySqlCommandProvider(Main);

			Assert.Equal("2", Run(commands.GetCommand("test.count")));
			Assert.Equal("two", Run(commands.GetCommand("test.byId", 2)));
			// An unknown name is expected to give null rather than throw, and an empty connection
			// string name is expected to make GetCommand throw.
			Assert.Null(commands.GetCommand("test.unknown"));
			Assert.Throws<ApplicationException>(() => new MySqlCommandProvider("").GetCommand("test.count"));
		}

		[Fact]
		public void LoadRunsOnceAndReloadLoadsEverythingAgain()
		{
			AddCommand("test.first", null, "SELECT 1", 1);
			var commands = new MySqlCommandProvider(Main);
			Assert.Equal("1", Run(commands.GetCommand("test.first")));

			AddCommand("test.later", "test.group", "SELECT 2", 1);
			// A row added after the first GetCommand is expected to stay unseen until Reload.
			Assert.Null(commands.GetCommand("test.later"));
			commands.Reload();
			Assert.Equal("2", Run(commands.GetCommand("test.later")));
		}

		[Fact]
		public void GroupsLoadOnTheirConnectionAndReloadLoadsThemAgain()
		{
			AddCommand("test.grouped", "test.group", "SELECT 1", 1);
			AddCommand("test.other", "test.otherGroup", "SELECT 10", 1);
			AddCommand("test.outside", null, "SELECT 0", 1);
			var commands = new MySqlCommandProvider(Main);
			commands.LoadGroup("test.group");
			commands.LoadGroup("test.otherGroup", "Other");
			Assert.Equal("1", Run(commands.GetCommand("test.grouped")));
			Assert.Equal("10", Run(commands.GetCommand("test.other")));

			// This row has the same name and group at a higher version, and after Reload its text
			// is expected to replace the old one, first at version 2 and then at 3.
			AddCommand("test.grouped", "test.group", "SELECT 2", 2);
			commands.Reload();
			Assert.Equal("2", Run(commands.GetCommand("test.grouped")));
			AddCommand("test.grouped", "test.group", "SELECT 3", 3);
			commands.Reload();
			Assert.Equal("3", Run(commands.GetCommand("test.grouped")));
			// Only groups were loaded on this provider, and the ungrouped test.outside is expected
			// to stay unknown after both reloads.
			Assert.Null(commands.GetCommand("test.outside"));
		}

		[Fact]
		public void TheHigherVersionWinsAndAnEqualOneKeepsTheFirst()
		{
			AddCommand("test.versioned", "test.g1", "SELECT 1", 1);
			AddCommand("test.versioned", "test.g2", "SELECT 2", 2);
			// Two rows share version 2 in test.g2, and the test expects the first of them, "SELECT
			// 2", to win; the equal version from test.g3 is expected to leave it in place.
			AddCommand("test.versioned", "test.g2", "SELECT 3", 2);
			AddCommand("test.versioned", "test.g3", "SELECT 4", 2);
			var commands = new MySqlCommandProvider(Main);

			commands.LoadGroup("test.g1");
			Assert.Equal("1", Run(commands.GetCommand("test.versioned")));
			commands.LoadGroup("test.g2");
			Assert.Equal("2", Run(commands.GetCommand("test.versioned")));
			commands.LoadGroup("test.g3");
			Assert.Equal("2", Run(commands.GetCommand("test.versioned")));
		}

		[Fact]
		public void CreatedCommandsRunThroughTheHelper()
		{
			AddCommand("test.listed", null, "SELECT 1", 1);
			var commands = new MySqlCommandProvider(Main);
			Assert.Equal("5", Run(commands.CreateCommand("test.text", "SELECT 5")));
			// The procedure's rows are expected to include test.listed in their first column,
			// which is what ReadAll joins.
			Command procedure = commands.CreateCommand("test.procedure", "proc_CMD_GetCommands", "cursor", CommandType.StoredProcedure);
			Assert.Contains("test.listed", ReadAll(Helper.ExecuteReader(Main, procedure)));
		}
	}
}
