using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Telnotra.Configuration;
using Telnotra.Data;
using Telnotra.Data.Wrappers;
using Xunit;

// The provider's connection count, the command map and the configured provider are statics.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Telnotra.Data.MySql.Tests
{
	/// <summary>
	/// Base of the tests: the configured provider and its helper, and a clean test_item table and
	/// no 'test.' commands or sequences before each test.
	/// </summary>
	public abstract class DbTest
	{
		protected const string Main = "Main";
		protected static ISqlProvider Provider => TelnotraDataSectionHandler.Current.Provider;
		protected readonly ISqlHelper Helper = Provider.CreateHelper();

		protected DbTest()
		{
			Helper.ExecuteNonQuery(Main, CommandType.Text,
				"CREATE TABLE IF NOT EXISTS test_item (id INT PRIMARY KEY, name VARCHAR(50) NULL); DELETE FROM test_item;" +
				" DELETE FROM CMD_Command WHERE Name LIKE @prefix; DELETE FROM SEQ_Sequence WHERE Name LIKE @prefix", 0,
				P("@prefix", "test.%"));
		}

		protected static DbParameter P(string name, object value) => Provider.CreateParameter(name, value);

		protected void AddItem(int id, string name) =>
			Helper.ExecuteNonQuery(Main, CommandType.Text, "INSERT INTO test_item (id, name) VALUES (@id, @name)", 0,
				P("@id", id), P("@name", name));

		protected void AddCommand(string name, string group, string sql, int version, string parameters = null) =>
			Helper.ExecuteNonQuery(Main, CommandType.Text,
				"INSERT INTO CMD_Command (Name, GroupName, CommandText, Version, Parameters) VALUES (@n, @g, @s, @v, @p)", 0,
				P("@n", name), P("@g", group), P("@s", sql), P("@v", version), P("@p", parameters));

		/// <summary>
		/// Reads the first column of every row as text, and disposes the reader.
		/// </summary>
		protected static string ReadAll(DbDataReader reader)
		{
			var values = new List<string>();
			using (reader)
			{
				while (reader.Read())
				{
					values.Add(Convert.ToString(reader[0]));
				}
			}
			return string.Join(",", values);
		}

		/// <summary>
		/// Runs one call on each target, in order: the connection string name, an open connection,
		/// a transaction, and a wrapper whose Transaction is set; both transactions are committed.
		/// </summary>
		protected static List<T> OnEachTarget<T>(Func<string, T> byName, Func<DbConnection, T> byConnection,
			Func<DbTransaction, T> byTransaction, Func<ISqlWrapper, T> byWrapper)
		{
			var results = new List<T> { byName(Main) };
			using (var wrapper = new ConnectionWrapper())
			{
				results.Add(byConnection(wrapper.Connection));
				using (DbTransaction transaction = wrapper.Connection.BeginTransaction())
				{
					results.Add(byTransaction(transaction));
					transaction.Commit();
				}
				wrapper.Transaction = wrapper.Connection.BeginTransaction();
				results.Add(byWrapper(wrapper));
				wrapper.Transaction.Commit();
			}
			return results;
		}
	}
}
