using System;
using System.Data;
using System.Data.Common;
using System.Xml;
using Telnotra.Data.Commands;
using Telnotra.Data.Wrappers;

namespace Telnotra.Data
{
	/// <summary>
	/// Runs commands against a database; created by <see cref="ISqlProvider.CreateHelper"/>.
	/// </summary>
	public interface ISqlHelper
	{
		/// <summary>
		/// Runs the command and returns a DataSet with one table for each result, on the connection string named <paramref name="connectionStringName"/>.
		/// </summary>
		DataSet ExecuteDataset(string connectionStringName, Command command);

		/// <summary>
		/// Runs the command text and returns a DataSet with one table for each result, on the connection string named <paramref name="connectionStringName"/>.
		/// </summary>
		DataSet ExecuteDataset(string connectionStringName, CommandType commandType, string commandText, int commandTimeout = 0);

		/// <summary>
		/// Runs the command text and returns a DataSet with one table for each result, on the connection string named <paramref name="connectionStringName"/>.
		/// </summary>
		DataSet ExecuteDataset(string connectionStringName, CommandType commandType, string commandText, int commandTimeout = 0, params DbParameter[] commandParameters);

		/// <summary>
		/// Runs the command and returns a DataSet with one table for each result, on the connection.
		/// </summary>
		DataSet ExecuteDataset(DbConnection connection, Command command);

		/// <summary>
		/// Runs the command text and returns a DataSet with one table for each result, on the connection.
		/// </summary>
		DataSet ExecuteDataset(DbConnection connection, CommandType commandType, string commandText, int commandTimeout = 0);

		/// <summary>
		/// Runs the command text and returns a DataSet with one table for each result, on the connection.
		/// </summary>
		DataSet ExecuteDataset(DbConnection connection, CommandType commandType, string commandText, int commandTimeout = 0, params DbParameter[] commandParameters);

		/// <summary>
		/// Runs the command and returns a DataSet with one table for each result, in the transaction.
		/// </summary>
		DataSet ExecuteDataset(DbTransaction transaction, Command command);

		/// <summary>
		/// Runs the command text and returns a DataSet with one table for each result, in the transaction.
		/// </summary>
		DataSet ExecuteDataset(DbTransaction transaction, CommandType commandType, string commandText, int commandTimeout = 0);

		/// <summary>
		/// Runs the command text and returns a DataSet with one table for each result, in the transaction.
		/// </summary>
		DataSet ExecuteDataset(DbTransaction transaction, CommandType commandType, string commandText, int commandTimeout = 0, params DbParameter[] commandParameters);

		/// <summary>
		/// Runs the command and returns a DataSet with one table for each result, in the wrapper's transaction, else on its connection.
		/// </summary>
		DataSet ExecuteDataset(ISqlWrapper wrapper, Command command);

		/// <summary>
		/// Runs the command text and returns a DataSet with one table for each result, in the wrapper's transaction, else on its connection.
		/// </summary>
		DataSet ExecuteDataset(ISqlWrapper wrapper, CommandType commandType, string commandText, int commandTimeout = 0);

		/// <summary>
		/// Runs the command text and returns a DataSet with one table for each result, in the wrapper's transaction, else on its connection.
		/// </summary>
		DataSet ExecuteDataset(ISqlWrapper wrapper, CommandType commandType, string commandText, int commandTimeout = 0, params DbParameter[] commandParameters);

		/// <summary>
		/// Runs the command and returns the rows affected, on the connection string named <paramref name="connectionStringName"/>.
		/// </summary>
		int ExecuteNonQuery(string connectionStringName, Command command);

		/// <summary>
		/// Runs the command text and returns the rows affected, on the connection string named <paramref name="connectionStringName"/>.
		/// </summary>
		int ExecuteNonQuery(string connectionStringName, CommandType commandType, string commandText, int commandTimeout = 0);

		/// <summary>
		/// Runs the command text and returns the rows affected, on the connection string named <paramref name="connectionStringName"/>.
		/// </summary>
		int ExecuteNonQuery(string connectionStringName, CommandType commandType, string commandText, int commandTimeout = 0, params DbParameter[] commandParameters);

		/// <summary>
		/// Runs the command and returns the rows affected, on the connection.
		/// </summary>
		int ExecuteNonQuery(DbConnection connection, Command command);

		/// <summary>
		/// Runs the command text and returns the rows affected, on the connection.
		/// </summary>
		int ExecuteNonQuery(DbConnection connection, CommandType commandType, string commandText, int commandTimeout = 0);

		/// <summary>
		/// Runs the command text and returns the rows affected, on the connection.
		/// </summary>
		int ExecuteNonQuery(DbConnection connection, CommandType commandType, string commandText, int commandTimeout = 0, params DbParameter[] commandParameters);

		/// <summary>
		/// Runs the command and returns the rows affected, in the transaction.
		/// </summary>
		int ExecuteNonQuery(DbTransaction transaction, Command command);

		/// <summary>
		/// Runs the command text and returns the rows affected, in the transaction.
		/// </summary>
		int ExecuteNonQuery(DbTransaction transaction, CommandType commandType, string commandText, int commandTimeout = 0);

		/// <summary>
		/// Runs the command text and returns the rows affected, in the transaction.
		/// </summary>
		int ExecuteNonQuery(DbTransaction transaction, CommandType commandType, string commandText, int commandTimeout = 0, params DbParameter[] commandParameters);

		/// <summary>
		/// Runs the command and returns the rows affected, in the wrapper's transaction, else on its connection.
		/// </summary>
		int ExecuteNonQuery(ISqlWrapper wrapper, Command command);

		/// <summary>
		/// Runs the command text and returns the rows affected, in the wrapper's transaction, else on its connection.
		/// </summary>
		int ExecuteNonQuery(ISqlWrapper wrapper, CommandType commandType, string commandText, int commandTimeout = 0);

		/// <summary>
		/// Runs the command text and returns the rows affected, in the wrapper's transaction, else on its connection.
		/// </summary>
		int ExecuteNonQuery(ISqlWrapper wrapper, CommandType commandType, string commandText, int commandTimeout = 0, params DbParameter[] commandParameters);

		/// <summary>
		/// Runs the command and returns a reader over its rows, on the connection string named <paramref name="connectionStringName"/>.
		/// </summary>
		DbDataReader ExecuteReader(string connectionStringName, Command command);

		/// <summary>
		/// Runs the command and builds an instance of <paramref name="type"/> from the reader: a generic type from the unread reader, another from the first row, null without a row.
		/// </summary>
		object ExecuteReader(string connectionStringName, Command command, Type type);

		/// <summary>
		/// Runs the command text and returns a reader over its rows, on the connection string named <paramref name="connectionStringName"/>.
		/// </summary>
		DbDataReader ExecuteReader(string connectionStringName, CommandType commandType, string commandText, int commandTimeout = 0);

		/// <summary>
		/// Runs the command text and returns a reader over its rows, on the connection string named <paramref name="connectionStringName"/>.
		/// </summary>
		DbDataReader ExecuteReader(string connectionStringName, CommandType commandType, string commandText, int commandTimeout = 0, params DbParameter[] commandParameters);

		/// <summary>
		/// Runs the command and returns a reader over its rows, on the connection.
		/// </summary>
		DbDataReader ExecuteReader(DbConnection connection, Command command);

		/// <summary>
		/// Runs the command and builds an instance of <paramref name="type"/> from the reader: a generic type from the unread reader, another from the first row, null without a row.
		/// </summary>
		object ExecuteReader(DbConnection connection, Command command, Type type);

		/// <summary>
		/// Runs the command text and returns a reader over its rows, on the connection.
		/// </summary>
		DbDataReader ExecuteReader(DbConnection connection, CommandType commandType, string commandText, int commandTimeout = 0);

		/// <summary>
		/// Runs the command text and returns a reader over its rows, on the connection.
		/// </summary>
		DbDataReader ExecuteReader(DbConnection connection, CommandType commandType, string commandText, int commandTimeout = 0, params DbParameter[] commandParameters);

		/// <summary>
		/// Runs the command and returns a reader over its rows, in the transaction.
		/// </summary>
		DbDataReader ExecuteReader(DbTransaction transaction, Command command);

		/// <summary>
		/// Runs the command and builds an instance of <paramref name="type"/> from the reader: a generic type from the unread reader, another from the first row, null without a row.
		/// </summary>
		object ExecuteReader(DbTransaction transaction, Command command, Type type);

		/// <summary>
		/// Runs the command text and returns a reader over its rows, in the transaction.
		/// </summary>
		DbDataReader ExecuteReader(DbTransaction transaction, CommandType commandType, string commandText, int commandTimeout = 0);

		/// <summary>
		/// Runs the command text and returns a reader over its rows, in the transaction.
		/// </summary>
		DbDataReader ExecuteReader(DbTransaction transaction, CommandType commandType, string commandText, int commandTimeout = 0, params DbParameter[] commandParameters);

		/// <summary>
		/// Runs the command and returns a reader over its rows, in the wrapper's transaction, else on its connection.
		/// </summary>
		DbDataReader ExecuteReader(ISqlWrapper wrapper, Command command);

		/// <summary>
		/// Runs the command and builds an instance of <paramref name="type"/> from the reader: a generic type from the unread reader, another from the first row, null without a row.
		/// </summary>
		object ExecuteReader(ISqlWrapper wrapper, Command command, Type type);

		/// <summary>
		/// Runs the command text and returns a reader over its rows, in the wrapper's transaction, else on its connection.
		/// </summary>
		DbDataReader ExecuteReader(ISqlWrapper wrapper, CommandType commandType, string commandText, int commandTimeout = 0);

		/// <summary>
		/// Runs the command text and returns a reader over its rows, in the wrapper's transaction, else on its connection.
		/// </summary>
		DbDataReader ExecuteReader(ISqlWrapper wrapper, CommandType commandType, string commandText, int commandTimeout = 0, params DbParameter[] commandParameters);

		/// <summary>
		/// Runs the command and returns the first column of the first row, on the connection string named <paramref name="connectionStringName"/>.
		/// </summary>
		object ExecuteScalar(string connectionStringName, Command command);

		/// <summary>
		/// Runs the command text and returns the first column of the first row, on the connection string named <paramref name="connectionStringName"/>.
		/// </summary>
		object ExecuteScalar(string connectionStringName, CommandType commandType, string commandText, int commandTimeout = 0);

		/// <summary>
		/// Runs the command text and returns the first column of the first row, on the connection string named <paramref name="connectionStringName"/>.
		/// </summary>
		object ExecuteScalar(string connectionStringName, CommandType commandType, string commandText, int commandTimeout = 0, params DbParameter[] commandParameters);

		/// <summary>
		/// Runs the command and returns the first column of the first row, on the connection.
		/// </summary>
		object ExecuteScalar(DbConnection connection, Command command);

		/// <summary>
		/// Runs the command text and returns the first column of the first row, on the connection.
		/// </summary>
		object ExecuteScalar(DbConnection connection, CommandType commandType, string commandText, int commandTimeout = 0);

		/// <summary>
		/// Runs the command text and returns the first column of the first row, on the connection.
		/// </summary>
		object ExecuteScalar(DbConnection connection, CommandType commandType, string commandText, int commandTimeout = 0, params DbParameter[] commandParameters);

		/// <summary>
		/// Runs the command and returns the first column of the first row, in the transaction.
		/// </summary>
		object ExecuteScalar(DbTransaction transaction, Command command);

		/// <summary>
		/// Runs the command text and returns the first column of the first row, in the transaction.
		/// </summary>
		object ExecuteScalar(DbTransaction transaction, CommandType commandType, string commandText, int commandTimeout = 0);

		/// <summary>
		/// Runs the command text and returns the first column of the first row, in the transaction.
		/// </summary>
		object ExecuteScalar(DbTransaction transaction, CommandType commandType, string commandText, int commandTimeout = 0, params DbParameter[] commandParameters);

		/// <summary>
		/// Runs the command and returns the first column of the first row, in the wrapper's transaction, else on its connection.
		/// </summary>
		object ExecuteScalar(ISqlWrapper wrapper, Command command);

		/// <summary>
		/// Runs the command text and returns the first column of the first row, in the wrapper's transaction, else on its connection.
		/// </summary>
		object ExecuteScalar(ISqlWrapper wrapper, CommandType commandType, string commandText, int commandTimeout = 0);

		/// <summary>
		/// Runs the command text and returns the first column of the first row, in the wrapper's transaction, else on its connection.
		/// </summary>
		object ExecuteScalar(ISqlWrapper wrapper, CommandType commandType, string commandText, int commandTimeout = 0, params DbParameter[] commandParameters);

		/// <summary>
		/// Not supported: throws NotSupportedException.
		/// </summary>
		XmlReader ExecuteXmlReader(string connectionStringName, Command command);

		/// <summary>
		/// Not supported: throws NotSupportedException.
		/// </summary>
		XmlReader ExecuteXmlReader(string connectionStringName, CommandType commandType, string commandText, int commandTimeout = 0);

		/// <summary>
		/// Not supported: throws NotSupportedException.
		/// </summary>
		XmlReader ExecuteXmlReader(string connectionStringName, CommandType commandType, string commandText, int commandTimeout = 0, params DbParameter[] commandParameters);

		/// <summary>
		/// Not supported: throws NotSupportedException.
		/// </summary>
		XmlReader ExecuteXmlReader(DbConnection connection, Command command);

		/// <summary>
		/// Not supported: throws NotSupportedException.
		/// </summary>
		XmlReader ExecuteXmlReader(DbConnection connection, CommandType commandType, string commandText, int commandTimeout = 0);

		/// <summary>
		/// Not supported: throws NotSupportedException.
		/// </summary>
		XmlReader ExecuteXmlReader(DbConnection connection, CommandType commandType, string commandText, int commandTimeout = 0, params DbParameter[] commandParameters);

		/// <summary>
		/// Not supported: throws NotSupportedException.
		/// </summary>
		XmlReader ExecuteXmlReader(DbTransaction transaction, Command command);

		/// <summary>
		/// Not supported: throws NotSupportedException.
		/// </summary>
		XmlReader ExecuteXmlReader(DbTransaction transaction, CommandType commandType, string commandText, int commandTimeout = 0);

		/// <summary>
		/// Not supported: throws NotSupportedException.
		/// </summary>
		XmlReader ExecuteXmlReader(DbTransaction transaction, CommandType commandType, string commandText, int commandTimeout = 0, params DbParameter[] commandParameters);

		/// <summary>
		/// Not supported: throws NotSupportedException.
		/// </summary>
		XmlReader ExecuteXmlReader(ISqlWrapper wrapper, Command command);

		/// <summary>
		/// Not supported: throws NotSupportedException.
		/// </summary>
		XmlReader ExecuteXmlReader(ISqlWrapper wrapper, CommandType commandType, string commandText, int commandTimeout = 0);

		/// <summary>
		/// Not supported: throws NotSupportedException.
		/// </summary>
		XmlReader ExecuteXmlReader(ISqlWrapper wrapper, CommandType commandType, string commandText, int commandTimeout = 0, params DbParameter[] commandParameters);

		/// <summary>
		/// Runs the command, fills the data set and maps its result tables to the names given, on the connection string named <paramref name="connectionStringName"/>.
		/// </summary>
		void FillDataset(string connectionStringName, Command command, DataSet dataSet, string[] tableNames);

		/// <summary>
		/// Runs the command text, fills the data set and maps its result tables to the names given, on the connection string named <paramref name="connectionStringName"/>.
		/// </summary>
		void FillDataset(string connectionStringName, CommandType commandType, string commandText, DataSet dataSet, string[] tableNames, int commandTimeout = 0);

		/// <summary>
		/// Runs the command text, fills the data set and maps its result tables to the names given, on the connection string named <paramref name="connectionStringName"/>.
		/// </summary>
		void FillDataset(string connectionStringName, CommandType commandType, string commandText, DataSet dataSet, string[] tableNames, int commandTimeout = 0, params DbParameter[] commandParameters);

		/// <summary>
		/// Runs the command, fills the data set and maps its result tables to the names given, on the connection.
		/// </summary>
		void FillDataset(DbConnection connection, Command command, DataSet dataSet, string[] tableNames);

		/// <summary>
		/// Runs the command text, fills the data set and maps its result tables to the names given, on the connection.
		/// </summary>
		void FillDataset(DbConnection connection, CommandType commandType, string commandText, DataSet dataSet, string[] tableNames, int commandTimeout = 0);

		/// <summary>
		/// Runs the command text, fills the data set and maps its result tables to the names given, on the connection.
		/// </summary>
		void FillDataset(DbConnection connection, CommandType commandType, string commandText, DataSet dataSet, string[] tableNames, int commandTimeout = 0, params DbParameter[] commandParameters);

		/// <summary>
		/// Runs the command, fills the data set and maps its result tables to the names given, in the transaction.
		/// </summary>
		void FillDataset(DbTransaction transaction, Command command, DataSet dataSet, string[] tableNames);

		/// <summary>
		/// Runs the command text, fills the data set and maps its result tables to the names given, in the transaction.
		/// </summary>
		void FillDataset(DbTransaction transaction, CommandType commandType, string commandText, DataSet dataSet, string[] tableNames, int commandTimeout = 0);

		/// <summary>
		/// Runs the command text, fills the data set and maps its result tables to the names given, in the transaction.
		/// </summary>
		void FillDataset(DbTransaction transaction, CommandType commandType, string commandText, DataSet dataSet, string[] tableNames, int commandTimeout = 0, params DbParameter[] commandParameters);

		/// <summary>
		/// Runs the command, fills the data set and maps its result tables to the names given, in the wrapper's transaction, else on its connection.
		/// </summary>
		void FillDataset(ISqlWrapper wrapper, Command command, DataSet dataSet, string[] tableNames);

		/// <summary>
		/// Runs the command text, fills the data set and maps its result tables to the names given, in the wrapper's transaction, else on its connection.
		/// </summary>
		void FillDataset(ISqlWrapper wrapper, CommandType commandType, string commandText, DataSet dataSet, string[] tableNames, int commandTimeout = 0);

		/// <summary>
		/// Runs the command text, fills the data set and maps its result tables to the names given, in the wrapper's transaction, else on its connection.
		/// </summary>
		void FillDataset(ISqlWrapper wrapper, CommandType commandType, string commandText, DataSet dataSet, string[] tableNames, int commandTimeout = 0, params DbParameter[] commandParameters);

		/// <summary>
		/// Applies the insert, update and delete commands to the changed rows of the table, which then accepts its changes.
		/// </summary>
		void UpdateDataset(DbCommand insertCommand, DbCommand deleteCommand, DbCommand updateCommand, DataSet dataSet, string tableName);
	}
}
