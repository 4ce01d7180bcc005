/*
 * Checks the helper's Execute, Fill and Update methods against test_item. Most tests pass the same
 * call to OnEachTarget, which runs it by connection string name, on an open connection, in a
 * transaction and through a wrapper holding a transaction; the tests then assert that all four
 * results match. Many calls also run _count to cover the overloads that take a Command. Other
 * tests check that readers free their connections, how typed readers are built, how tables in a
 * DataSet are named, the argument checks, and that XML readers are refused.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using MySql.Data.MySqlClient;
using Telnotra.Data.Commands;
using Telnotra.Data.Wrappers;
using Xunit;

namespace Telnotra.Data.MySql.Tests
{
	public class HelperTests : DbTest
	{
		const CommandType Text = CommandType.Text;
		/// <summary>
		/// xUnit builds a new instance for each test, so each test gets its own _count; it is made
		/// with CreateCommand and has no row in CMD_Command.
		/// </summary>
		readonly Command _count = new MySqlCommandProvider(Main).CreateCommand("test.count", "SELECT COUNT(*) FROM test_item");

		[Fact]
		public void ExecuteNonQueryReturnsTheRowsAffectedOnEachTarget()
		{
			// id is shared by the four lambdas, and OnEachTarget calls them in order, so the
			// inserts get ids 1 to 4 and never clash on the primary key.
			int id = 0;
			const string insert = "INSERT INTO test_item (id, name) VALUES (@id, @name)";
			List<int> inserted = OnEachTarget(
				n => Helper.ExecuteNonQuery(n, Text, insert, 0, P("@id", ++id), P("@name", "a")),
				c => Helper.ExecuteNonQuery(c, Text, insert, 0, P("@id", ++id), P("@name", "b")),
				t => Helper.ExecuteNonQuery(t, Text, insert, 0, P("@id", ++id), P("@name", "c")),
				w => Helper.ExecuteNonQuery(w, Text, insert, 0, P("@id", ++id), P("@name", "d")));
			Assert.Equal(new[] { 1, 1, 1, 1 }, inserted);

			Command update = new MySqlCommandProvider(Main).CreateCommand("test.update", "UPDATE test_item SET name = CONCAT(name, 'x')");
			List<int> updated = OnEachTarget(n => Helper.ExecuteNonQuery(n, update), c => Helper.ExecuteNonQuery(c, update),
				t => Helper.ExecuteNonQuery(t, update), w => Helper.ExecuteNonQuery(w, update));
			// Each update touches all four rows, so each target reports 4, and the name of id 1
			// gets four x's: "a" becomes "axxxx".
			Assert.Equal(new[] { 4, 4, 4, 4 }, updated);
			Assert.Equal("axxxx", Helper.ExecuteScalar(Main, Text, "SELECT name FROM test_item WHERE id = @id", 0, P("@id", 1)));
		}

		[Fact]
		public void ExecuteScalarReturnsTheFirstColumnOfTheFirstRowOnEachTarget()
		{
			AddItem(1, "one");
			AddItem(2, "two");
			// name is the first column and id 1 is the first row, so each scalar is "one"; with
			// two items _count gives 2, hence "one/2".
			const string sql = "SELECT name, id FROM test_item WHERE id >= @id ORDER BY id";
			List<string> results = OnEachTarget(
				n => Helper.ExecuteScalar(n, Text, sql, 0, P("@id", 1)) + "/" + Helper.ExecuteScalar(n, _count),
				c => Helper.ExecuteScalar(c, Text, sql, 0, P("@id", 1)) + "/" + Helper.ExecuteScalar(c, _count),
				t => Helper.ExecuteScalar(t, Text, sql, 0, P("@id", 1)) + "/" + Helper.ExecuteScalar(t, _count),
				w => Helper.ExecuteScalar(w, Text, sql, 0, P("@id", 1)) + "/" + Helper.ExecuteScalar(w, _count));
			Assert.All(results, result => Assert.Equal("one/2", result));
		}

		[Fact]
		public void ExecuteReaderReadsTheRowsOnEachTarget()
		{
			AddItem(1, "one");
			AddItem(2, "two");
			const string sql = "SELECT name FROM test_item WHERE id <= @id ORDER BY id";
			// The count is taken after the items are added, so the final assert checks two things:
			// each reader opened by name frees its connection once ReadAll disposes it, and
			// OnEachTarget's wrapper frees its own connection.
			int opened = MySqlProvider.OpenedConnections;
			List<string> results = OnEachTarget(
				n => ReadAll(Helper.ExecuteReader(n, Text, sql, 0, P("@id", 2))) + "/" + ReadAll(Helper.ExecuteReader(n, _count)),
				c => ReadAll(Helper.ExecuteReader(c, Text, sql, 0, P("@id", 2))) + "/" + ReadAll(Helper.ExecuteReader(c, _count)),
				t => ReadAll(Helper.ExecuteReader(t, Text, sql, 0, P("@id", 2))) + "/" + ReadAll(Helper.ExecuteReader(t, _count)),
				w => ReadAll(Helper.ExecuteReader(w, Text, sql, 0, P("@id", 2))) + "/" + ReadAll(Helper.ExecuteReader(w, _count)));
			Assert.All(results, result => Assert.Equal("one,two/2", result));
			Assert.Equal(opened, MySqlProvider.OpenedConnections);
		}

		[Fact]
		public void ExecuteReaderOnAClosedConnectionOpensItForTheReader()
		{
			AddItem(1, "one");
			// The connection is built directly and never opened, so the helper is expected to open
			// it; the using block disposes it afterwards.
			using (var connection = new MySqlConnection(ConnectionStringFactory.GetConnectionString(Main)))
			{
				Assert.Equal("one", ReadAll(Helper.ExecuteReader(connection, Text, "SELECT name FROM test_item")));
			}
		}

		/// <summary>A non-generic type that the typed reader builds from the first row.</summary>
		public class FirstName
		{
			public readonly string Name;
			/// <summary>
			/// Reads column 0 without calling Read, so it needs the reader to be on the first row
			/// already.
			/// </summary>
			public FirstName(DbDataReader reader) { Name = reader.GetString(0); }
		}

		/// <summary>A generic type that the typed reader builds from the unread reader.</summary>
		public class AllRows<T>
		{
			public readonly List<T> Values = new List<T>();
			/// <summary>
			/// Calls Read itself from the start, so it needs a reader on which no row has been read
			/// yet.
			/// </summary>
			public AllRows(DbDataReader reader) { while (reader.Read()) Values.Add(reader.GetFieldValue<T>(0)); }
		}

		[Fact]
		public void TypedReaderBuildsFromTheReaderTheFirstRowOrNothing()
		{
			AddItem(1, "one");
			AddItem(2, "two");
			Command names = new MySqlCommandProvider(Main).CreateCommand("test.names", "SELECT name FROM test_item ORDER BY id");
			// none matches no row, since no id is below zero.
			Command none = new MySqlCommandProvider(Main).CreateCommand("test.none", "SELECT name FROM test_item WHERE id < 0");
			List<object[]> results = OnEachTarget(
				n => new[] { Helper.ExecuteReader(n, names, typeof(AllRows<string>)), Helper.ExecuteReader(n, names, typeof(FirstName)), Helper.ExecuteReader(n, none, typeof(FirstName)) },
				c => new[] { Helper.ExecuteReader(c, names, typeof(AllRows<string>)), Helper.ExecuteReader(c, names, typeof(FirstName)), Helper.ExecuteReader(c, none, typeof(FirstName)) },
				t => new[] { Helper.ExecuteReader(t, names, typeof(AllRows<string>)), Helper.ExecuteReader(t, names, typeof(FirstName)), Helper.ExecuteReader(t, none, typeof(FirstName)) },
				w => new[] { Helper.ExecuteReader(w, names, typeof(AllRows<string>)), Helper.ExecuteReader(w, names, typeof(FirstName)), Helper.ExecuteReader(w, none, typeof(FirstName)) });
			Assert.All(results, result =>
			{
				Assert.Equal(new[] { "one", "two" }, ((AllRows<string>)result[0]).Values);
				Assert.Equal("one", ((FirstName)result[1]).Name);
				// With no row, the helper is expected to return null instead of building
				// FirstName.
				Assert.Null(result[2]);
			});
		}

		[Fact]
		public void ExecuteDatasetReturnsOneTableForEachResultOnEachTarget()
		{
			AddItem(1, "one");
			const string sql = "SELECT id, name FROM test_item WHERE id = @id; SELECT 2 AS two";
			List<string> results = OnEachTarget(
				n => Tables(Helper.ExecuteDataset(n, Text, sql, 0, P("@id", 1))) + "/" + Tables(Helper.ExecuteDataset(n, _count)),
				c => Tables(Helper.ExecuteDataset(c, Text, sql, 0, P("@id", 1))) + "/" + Tables(Helper.ExecuteDataset(c, _count)),
				t => Tables(Helper.ExecuteDataset(t, Text, sql, 0, P("@id", 1))) + "/" + Tables(Helper.ExecuteDataset(t, _count)),
				w => Tables(Helper.ExecuteDataset(w, Text, sql, 0, P("@id", 1))) + "/" + Tables(Helper.ExecuteDataset(w, _count)));
			// The two statements give tables named Table and Table1. Tables prints the last column
			// of each first row, which is name "one" and the value 2. _count on a new DataSet
			// gives a fresh Table holding 1.
			Assert.All(results, result => Assert.Equal("Table:one,Table1:2/Table:1", result));
		}

		/// <summary>Each table's name and the value of its last column in its first row.</summary>
		static string Tables(DataSet dataSet) => string.Join(",", dataSet.Tables.Cast<DataTable>()
			.Select(table => table.TableName + ":" + table.Rows[0][table.Columns.Count - 1]));

		[Fact]
		public void FillDatasetMapsTheResultTablesToTheNamesGivenOnEachTarget()
		{
			AddItem(1, "one");
			const string sql = "SELECT name FROM test_item WHERE id = @id; SELECT 2; SELECT 3";
			// The three names map in order to the three results of sql.
			string[] three = { "items", "second", "third" };
			List<string> results = OnEachTarget(
				n => Fill(ds => Helper.FillDataset(n, Text, sql, ds, three, 0, P("@id", 1)), ds => Helper.FillDataset(n, _count, ds, new[] { "count" })),
				c => Fill(ds => Helper.FillDataset(c, Text, sql, ds, three, 0, P("@id", 1)), ds => Helper.FillDataset(c, _count, ds, new[] { "count" })),
				t => Fill(ds => Helper.FillDataset(t, Text, sql, ds, three, 0, P("@id", 1)), ds => Helper.FillDataset(t, _count, ds, new[] { "count" })),
				w => Fill(ds => Helper.FillDataset(w, Text, sql, ds, three, 0, P("@id", 1)), ds => Helper.FillDataset(w, _count, ds, new[] { "count" })));
			// Both fills go into one DataSet, so count is added after the three named tables, with
			// 1 row counted.
			Assert.All(results, result => Assert.Equal("items:one,second:2,third:3,count:1", result));
		}

		/// <summary>Fills one DataSet by both calls and lists its tables.</summary>
		static string Fill(params Action<DataSet>[] fills)
		{
			// One DataSet is shared by every fill, and Tables lists its tables in the order they
			// were added.
			var dataSet = new DataSet();
			foreach (Action<DataSet> fill in fills)
			{
				fill(dataSet);
			}
			return Tables(dataSet);
		}

		[Fact]
		public void FillDatasetRefusesAnEmptyNameAndANullDataSet()
		{
			var dataSet = new DataSet();
			// An empty name among the table names is expected to throw before any table is added,
			// as the next assert checks.
			Assert.Throws<ArgumentException>(() => Helper.FillDataset(Main, _count, dataSet, new[] { "count", "" }));
			Assert.Empty(dataSet.Tables);
			Assert.Throws<ArgumentNullException>(() => Helper.FillDataset(Main, _count, null, new[] { "count" }));
		}

		[Fact]
		public void UpdateDatasetAppliesTheChangedRows()
		{
			AddItem(1, "one");
			AddItem(2, "two");
			var dataSet = new DataSet();
			Helper.FillDataset(Main, Text, "SELECT id, name FROM test_item ORDER BY id", dataSet, new[] { "items" });
			DataTable items = dataSet.Tables["items"];
			// One row is modified, one deleted and one added, so UpdateDataset needs all three
			// commands.
			items.Rows[0]["name"] = "uno";
			items.Rows[1].Delete();
			items.Rows.Add(3, "three");

			using (var wrapper = new ConnectionWrapper())
			{
				var connection = (MySqlConnection)wrapper.Connection;
				var insert = new MySqlCommand("INSERT INTO test_item (id, name) VALUES (@id, @name)", connection);
				// The fourth argument maps each parameter to the DataTable column of that name;
				// the VarChar size matches the VARCHAR(50) column.
				insert.Parameters.Add("@id", MySqlDbType.Int32, 0, "id");
				insert.Parameters.Add("@name", MySqlDbType.VarChar, 50, "name");
				var update = new MySqlCommand("UPDATE test_item SET name = @name WHERE id = @id", connection);
				update.Parameters.Add("@id", MySqlDbType.Int32, 0, "id");
				update.Parameters.Add("@name", MySqlDbType.VarChar, 50, "name");
				var delete = new MySqlCommand("DELETE FROM test_item WHERE id = @id", connection);
				delete.Parameters.Add("@id", MySqlDbType.Int32, 0, "id");
				// The arguments come in the order insert, delete, update. The commands use the
				// wrapper's open connection, which the wrapper frees at the end of the block.
				Helper.UpdateDataset(insert, delete, update, dataSet, "items");
			}
			// The table is expected to have no pending changes afterwards and to hold uno and
			// three, since two was deleted.
			Assert.False(dataSet.HasChanges());
			Assert.Equal("uno,three", ReadAll(Helper.ExecuteReader(Main, Text, "SELECT name FROM test_item ORDER BY id")));
		}

		[Fact]
		public void EveryExecuteXmlReaderThrowsNotSupported()
		{
			// The transaction is begun on the wrapper's connection but not set as its Transaction,
			// so the wrapper calls here run without one.
			using (var wrapper = new ConnectionWrapper())
			using (DbTransaction transaction = wrapper.Connection.BeginTransaction())
			{
				DbConnection c = wrapper.Connection;
				var calls = new Action[]
				{
					() => Helper.ExecuteXmlReader(Main, _count), () => Helper.ExecuteXmlReader(Main, Text, "SELECT 1"),
					() => Helper.ExecuteXmlReader(Main, Text, "SELECT 1", 0, P("@a", 1)),
					() => Helper.ExecuteXmlReader(c, _count), () => Helper.ExecuteXmlReader(c, Text, "SELECT 1"),
					() => Helper.ExecuteXmlReader(c, Text, "SELECT 1", 0, P("@a", 1)),
					() => Helper.ExecuteXmlReader(transaction, _count), () => Helper.ExecuteXmlReader(transaction, Text, "SELECT 1"),
					() => Helper.ExecuteXmlReader(transaction, Text, "SELECT 1", 0, P("@a", 1)),
					() => Helper.ExecuteXmlReader(wrapper, _count), () => Helper.ExecuteXmlReader(wrapper, Text, "SELECT 1"),
					() => Helper.ExecuteXmlReader(wrapper, Text, "SELECT 1", 0, P("@a", 1)),
				};
				// Each of the twelve calls, three for each target, is expected to throw
				// NotSupportedException.
				Assert.All(calls, call => Assert.Throws<NotSupportedException>(call));
			}
		}
	}
}
