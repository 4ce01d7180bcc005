using System;
using System.Data.Common;
using Telnotra.Data.Queries;

namespace Telnotra.Data
{
	/// <summary>
	/// The provider of a database: connections, parameters, helpers and sequences.
	/// </summary>
	public interface ISqlProvider
	{
		/// <summary>
		/// Opens a connection with the default connection string.
		/// </summary>
		DbConnection CreateConnection();

		/// <summary>
		/// Opens a connection with the connection string named <paramref name="connStringName"/>.
		/// </summary>
		DbConnection CreateConnection(string connStringName);

		/// <summary>
		/// Creates the helper that runs commands.
		/// </summary>
		ISqlHelper CreateHelper();

		/// <summary>
		/// Creates an empty parameter.
		/// </summary>
		DbParameter CreateParameter();

		/// <summary>
		/// Creates a parameter with a name.
		/// </summary>
		DbParameter CreateParameter(String name);

		/// <summary>
		/// Creates a parameter with a name and a value.
		/// </summary>
		DbParameter CreateParameter(String name, object value);

		/// <summary>
		/// Creates the sequence named <paramref name="name"/>.
		/// </summary>
		ISequence CreateSequence(String name);

		/// <summary>
		/// Creates the sequence computed on a table's field.
		/// </summary>
		ISequence CreateSequence(string tableName, string fieldName);

		/// <summary>
		/// Closes the connection and, when asked, disposes it.
		/// </summary>
		void FreeConnection(DbConnection connection, bool alsoDispose);

		/// <summary>
		/// Sets the connection's comparison option.
		/// </summary>
		void SetComparisonOption(DbConnection connection, SqlComparisonOptions option);

		/// <summary>
		/// Sets the connection's sort option.
		/// </summary>
		void SetSortOption(DbConnection connection, SqlSortOptions option);
	}
}
