/*
 * Checks both kinds of sequence: a named one stored in SEQ_Sequence and one computed on a table's
 * field. GetNextValue is called by default, by connection string name, on a wrapper and on a
 * connection.
 */
using System.Data;
using Telnotra.Data.Wrappers;
using Xunit;

namespace Telnotra.Data.MySql.Tests
{
	public class SequenceTests : DbTest
	{
		[Fact]
		public void NamedSequenceGivesSuccessiveValuesOnEachConnection()
		{
			Helper.ExecuteNonQuery(Main, CommandType.Text, "INSERT INTO SEQ_Sequence (Name, Value) VALUES (@name, @value)", 0,
				P("@name", "test.seq"), P("@value", 10));
			ISequence sequence = Provider.CreateSequence("test.seq");
			int opened = MySqlProvider.OpenedConnections;

			// The stored value 10 gives 11 first, and each later call, on any target, moves on by
			// one.
			Assert.Equal(11, sequence.GetNextValue());
			Assert.Equal(12, sequence.GetNextValue("Other"));
			using (var wrapper = new ConnectionWrapper())
			{
				Assert.Equal(13, sequence.GetNextValue(wrapper));
				Assert.Equal(14, sequence.GetNextValue(wrapper.Connection));
			}
			// None of the calls is expected to leave a connection counted as open.
			Assert.Equal(opened, MySqlProvider.OpenedConnections);
		}

		[Fact]
		public void ComputedSequenceReturnsTheFieldAndStoresItPlusOne()
		{
			Helper.ExecuteNonQuery(Main, CommandType.Text,
				"CREATE TABLE IF NOT EXISTS test_counter (counter BIGINT NOT NULL); DELETE FROM test_counter;" +
				" INSERT INTO test_counter (counter) VALUES (@value)", 0, P("@value", 41));
			ISequence sequence = Provider.CreateSequence("test_counter", "counter");

			// The computed sequence returns the field's value, 41, and stores 42. After two calls
			// the BIGINT column reads back 43 as a long.
			Assert.Equal(41, sequence.GetNextValue());
			Assert.Equal(42, sequence.GetNextValue("Other"));
			Assert.Equal(43L, Helper.ExecuteScalar(Main, CommandType.Text, "SELECT counter FROM test_counter"));
		}
	}
}
