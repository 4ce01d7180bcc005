/*
 * Checks the provider itself, mostly through the static MySqlProvider.OpenedConnections count,
 * which the tests expect to rise by one for each connection opened and to fall back when that
 * connection is freed. The tests cover opening by default, by name and through wrappers, freeing,
 * concurrent use, the setting that allows only one open connection at a time, and refused
 * connection string names. They also check the factories for parameters, helpers and sequences.
 * Tests that build their own MySqlProvider pass it a settings string.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Threading;
using MySql.Data.MySqlClient;
using Telnotra.Data.Queries;
using Telnotra.Data.Wrappers;
using Telnotra.Exceptions;
using Xunit;

namespace Telnotra.Data.MySql.Tests
{
	public class ProviderTests : DbTest
	{
		[Fact]
		public void ConnectionsOpenThroughTheProviderAndWrappersAndAreCounted()
		{
			// The count is static and shared, so each test compares against the value it starts
			// with.
			int before = MySqlProvider.OpenedConnections;
			DbConnection byDefault = Provider.CreateConnection();
			DbConnection byName = Provider.CreateConnection("Other");
			Assert.IsType<MySqlConnection>(byDefault);
			Assert.Equal(ConnectionState.Open, byName.State);
			Assert.Equal(before + 2, MySqlProvider.OpenedConnections);

			using (var wrapper = new ConnectionWrapper())
			using (var named = new ConnectionWrapper("Other"))
			using (var external = new ConnectionWrapper(byName))
			{
				Assert.Equal(ConnectionState.Open, named.Connection.State);
				Assert.Equal(before + 4, MySqlProvider.OpenedConnections);
			}
			Assert.Equal(before + 2, MySqlProvider.OpenedConnections);
			Assert.Equal(ConnectionState.Open, byName.State);

			// byDefault is freed twice, first without disposing, yet the three calls are expected
			// to bring the count back exactly to the baseline.
			Provider.FreeConnection(byDefault, false);
			Provider.FreeConnection(byDefault, true);
			Provider.FreeConnection(byName, true);
			Assert.Equal(before, MySqlProvider.OpenedConnections);
		}

		[Fact]
		public void ParallelThreadsKeepTheCountAndTheSingleConnectionLimit()
		{
			int before = MySqlProvider.OpenedConnections;
			// Sixteen threads each open and free 100 connections, and a count that lost concurrent
			// updates would not return to before.
			OnThreads(16, () =>
			{
				for (int n = 0; n < 100; n++)
				{
					Provider.FreeConnection(Provider.CreateConnection(), true);
				}
			});
			Assert.Equal(before, MySqlProvider.OpenedConnections);

			var single = new MySqlProvider("allowOpenMultipleConnections=false");
			int open = 0, most = 0;
			OnThreads(16, () =>
			{
				try
				{
					// With only one connection allowed, a thread that finds another connection
					// open is expected to get a TelnotraException, which is ignored here.
					DbConnection connection = single.CreateConnection();
					int now = Interlocked.Increment(ref open);
					// The lock makes reading and storing most one step, which Math.Max alone is
					// not.
					lock (single) { most = Math.Max(most, now); }
					// Holding the connection for 20 ms makes the threads overlap. most stays at 1
					// only if the limit holds, and it reaches 1 only if some thread got a
					// connection.
					Thread.Sleep(20);
					Interlocked.Decrement(ref open);
					single.FreeConnection(connection, true);
				}
				catch (TelnotraException)
				{
				}
			});
			Assert.Equal(1, most);
			Assert.Equal(before, MySqlProvider.OpenedConnections);
		}

		/// <summary>
		/// Starts the action on that many threads at once and waits for them all.
		/// </summary>
		static void OnThreads(int count, Action action)
		{
			// The barrier holds every thread until all have arrived, so the actions start
			// together.
			var start = new Barrier(count);
			var threads = new Thread[count];
			for (int i = 0; i < count; i++)
			{
				threads[i] = new Thread(() => { start.SignalAndWait(); action(); });
				threads[i].Start();
			}
			foreach (Thread thread in threads)
			{
				thread.Join();
			}
		}

		/// <summary>
		/// The key is expected to match whatever its case, spacing or underscores, and wherever it
		/// stands among other settings; the value no is expected not to count as false.
		/// </summary>
		[Theory]
		[InlineData("allowOpenMultipleConnections=false", false)]
		[InlineData("Allow Open Multiple Connections=FALSE", false)]
		[InlineData("Server=h; ALLOW_OPEN_MULTIPLE_CONNECTIONS=false", false)]
		[InlineData("allowOpenMultipleConnections=no", true)]
		public void SettingsLimitTheProviderToOneOpenConnection(string settings, bool allowsMany)
		{
			var provider = new MySqlProvider(settings);
			DbConnection first = provider.CreateConnection();
			if (allowsMany)
			{
				provider.FreeConnection(provider.CreateConnection("Other"), true);
			}
			else
			{
				Assert.Throws<TelnotraException>(() => provider.CreateConnection("Other"));
				Assert.Throws<TelnotraException>(() => provider.CreateConnection());
			}
			provider.FreeConnection(first, true);
			// Zero assumes that no other connection was left open.
			Assert.Equal(0, MySqlProvider.OpenedConnections);
			// Once the first connection is freed, a new one is expected to open.
			provider.FreeConnection(provider.CreateConnection(), true);
		}

		[Fact]
		public void UnknownOrMissingConnectionStringsAreRefused()
		{
			Assert.Throws<ArgumentException>(() => Provider.CreateConnection("NoSuchName"));

			string path = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).FilePath;
			string config = File.ReadAllText(path);
			// Removing the defaultConnectionString attribute and refreshing the telnotra section
			// makes the provider read a section with no default name.
			File.WriteAllText(path, config.Replace("defaultConnectionString=\"Main\"", ""));
			ConfigurationManager.RefreshSection("telnotra");
			try
			{
				Assert.Throws<ApplicationException>(() => Provider.CreateConnection());
			}
			finally
			{
				// The finally block restores the file and the section even if the assert fails,
				// because later tests open connections by default.
				File.WriteAllText(path, config);
				ConfigurationManager.RefreshSection("telnotra");
			}
		}

		[Fact]
		public void ParametersHelpersAndSequencesComeFromTheProvider()
		{
			DbParameter empty = Provider.CreateParameter();
			empty.ParameterName = "@a";
			empty.Value = 2;
			DbParameter named = Provider.CreateParameter("@b");
			named.Value = 3;
			object sum = Provider.CreateHelper().ExecuteScalar(Main, CommandType.Text, "SELECT @a + @b + @c", 0,
				empty, named, Provider.CreateParameter("@c", 4));
			// The three ways to make a parameter give 2 + 3 + 4 = 9. Convert.ToInt64 accepts
			// whatever numeric type the sum comes back as.
			Assert.Equal(9L, Convert.ToInt64(sum));
			Assert.IsType<MySqlHelper>(Provider.CreateHelper());
			Assert.IsType<MySqlSequence>(Provider.CreateSequence("test.seq"));
			Assert.IsType<MySqlSequence>(Provider.CreateSequence("test_item", "id"));
		}

		[Fact]
		public void ComparisonAndSortOptionsDoNothing()
		{
			using (var wrapper = new ConnectionWrapper())
			{
				Provider.SetComparisonOption(wrapper.Connection, SqlComparisonOptions.Case_Sensitive | SqlComparisonOptions.Accent_Sensitive);
				// SqlSortOptions has no members, so its default is 0. After both calls, the
				// connection is still expected to run a query.
				Provider.SetSortOption(wrapper.Connection, default(SqlSortOptions));
				Assert.Equal("1", Convert.ToString(Helper.ExecuteScalar(wrapper, CommandType.Text, "SELECT 1")));
			}
		}
	}
}
