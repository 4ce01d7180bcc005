using System;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Globalization;
using System.Xml;
using MySql.Data.MySqlClient;
using Telnotra.Data.Commands;
using Telnotra.Data.Wrappers;

namespace Telnotra.Data.MySql
{
/// <summary>
/// The <see cref="MySqlHelper"/> class is intended to encapsulate high performance, scalable best practices for
/// common uses of SqlClient.
/// </summary>
public class MySqlHelper : ISqlHelper
{
    /// <summary>
    /// Invariant culture keeps generated table mapping names the same on every machine.
    /// </summary>
    private readonly IFormatProvider provider = CultureInfo.InvariantCulture;

    /// <summary>
    /// Initializes a new instance of the <see cref="MySqlHelper"/> class.
    /// </summary>
    public MySqlHelper() { }

    #region Utils

    /// <summary>
    /// This method assigns dataRow column values to an array of DbParameters.
    /// </summary>
    /// <param name="commandParameters">Array of DbParameters to be assigned values</param>
    /// <param name="dataRow">The dataRow used to hold the stored procedure's parameter values</param>
    /// <exception cref="System.ArgumentException">
    /// An exception is thrown if an incorrect number of parameters are passed in.
    /// </exception>
    private void AssignParameterValues(DbParameter[] commandParameters,
                                       DataRow dataRow)
    {
        if ((commandParameters != null) && (dataRow != null))
        {
            var i = 0;
            foreach (var commandParameter in commandParameters)
            {
                // Check the parameter name
                if ((commandParameter.ParameterName == null) || (commandParameter.ParameterName.Length <= 1))
                {
                    throw new Exception(
                        string.Format(
                            CultureInfo.CurrentUICulture,
                            Properties.Resources.ParameterNameMissing,
                            i,
                            commandParameter.ParameterName));
                }
                // Parameter names carry a one-character prefix that is stripped to find the
                // matching column; parameters with no matching column keep their value.
                if (dataRow.Table.Columns.IndexOf(commandParameter.ParameterName.Substring(1)) != -1)
                {
                    commandParameter.Value = dataRow[commandParameter.ParameterName.Substring(1)];
                }
                i++;
            }
        }
    }

    /// <summary>
    /// Assigns an array of values to an array of DbParameters.
    /// </summary>
    /// <param name="commandParameters">Array of SqlParameters to be assigned values</param>
    /// <param name="parameterValues">Array of objects holding the values to be assigned</param>
    /// <exception cref="System.ArgumentException">
    /// An exception is thrown if an incorrect number of parameters are passed in.
    /// </exception>
    private void AssignParameterValues(DbParameter[] commandParameters,
                                       object[] parameterValues)
    {
        if ((commandParameters != null) && (parameterValues != null))
        {
            // We must have the same number of values as we pave parameters to put them in
            if (commandParameters.Length != parameterValues.Length)
            {
                throw new ArgumentException(Properties.Resources.InvalidParameterNumber);
            }
            // Iterate through the sqlParameters, assigning the values from the corresponding position in the
            // value array
            for (int i = 0, j = commandParameters.Length; i < j; i++)
            {
                // A parameter passed as a value contributes only its Value, and a null Value
                // becomes DBNull.
                if (parameterValues[i] as IDbDataParameter != null)
                {
                    var paramInstance = (IDbDataParameter)parameterValues[i];
                    commandParameters[i].Value = paramInstance.Value != null ? paramInstance.Value : DBNull.Value;
                }
                else if (parameterValues[i] == null)
                {
                    commandParameters[i].Value = DBNull.Value;
                }
                else
                {
                    commandParameters[i].Value = parameterValues[i];
                }
            }
        }
    }

    /// <summary>
    /// Add all the parameters needed in order to call the procedure into the command object
    /// </summary>
    /// <param name="command">the command to add the parameters to</param>
    /// <param name="commandParameters">an array of SqlParamters to be added to command</param>
    private void AttachParameters(MySqlCommand command,
                                  DbParameter[] commandParameters)
    {
        Debug.Assert(command != null, Properties.Resources.CommandIsNull);
        if (commandParameters != null)
        {
            foreach (var parameter in commandParameters)
            {
                if (parameter != null)
                {
                    // Check for derived output value with no value assigned
                    if (((parameter.Direction == ParameterDirection.InputOutput)
                         || (parameter.Direction == ParameterDirection.Input)) && (parameter.Value == null))
                    {
                        parameter.Value = DBNull.Value;
                    }
                    command.Parameters.Add(parameter);
                }
            }
        }
    }
    #endregion

    #region Dataset

    /// <summary>
    /// Execute a <see cref="DataSet"/> command.
    /// </summary>
    /// <param name="connectionStringName">The connection string name used for the query.</param>
    /// <param name="command">The command to execute.</param>
    /// <returns></returns>
    public DataSet ExecuteDataset(string connectionStringName,
                                  Command command)
    {
        return ExecuteDataset(connectionStringName, command.Type, command.Sql, command.Timeout, command.GetParams());
    }

    /// <summary>
    /// Execute a <see cref="DataSet"/> <see cref="CommandType.Text" />
    /// command with no parameters.
    /// </summary>
    /// <param name="connectionStringName">The connection string name used for the query.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <returns></returns>
    public DataSet ExecuteDataset(string connectionStringName,
                                  CommandType commandType,
                                  string commandText,
                                  int commandTimeout = 0)
    {
        return ExecuteDataset(connectionStringName, commandType, commandText, commandTimeout, null);
    }

    /// <summary>
    /// Execute a <see cref="DataSet"/> <see cref="CommandType.Text" />
    /// command using the commands parameters.
    /// </summary>
    /// <param name="connectionStringName">The connection string name used for the query.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The TSQL command.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <param name="commandParameters">The command parameters.</param>
    /// <returns></returns>
    public DataSet ExecuteDataset(string connectionStringName,
                                  CommandType commandType,
                                  string commandText,
                                  int commandTimeout = 0,
                                  params DbParameter[] commandParameters)
    {
        Debug.Assert(!string.IsNullOrEmpty(connectionStringName), Properties.Resources.ConnectionStringNameIsNull);
        DataSet dataSet;
        // The using block closes the connection this method opened, even when the query fails.
        using (var connection =
            new MySqlConnection(ConnectionStringFactory.GetConnectionString(connectionStringName)))
        {
            connection.Open();
            dataSet = ExecuteDataset(connection, commandType, commandText, commandTimeout, commandParameters);
        }

        return dataSet;
    }
    #endregion

    #region ExecuteDataset
    /// <summary>
    /// Execute a <see cref="DataSet"/> command.
    /// </summary>
    /// <param name="connection">The connection used for the query.</param>
    /// <param name="command">The command to execute.</param>
    /// <returns>A <see cref="DataSet"/> containing the results.</returns>
    public DataSet ExecuteDataset(DbConnection connection,
                                  Command command)
    {
        return ExecuteDataset(connection, command.Type, command.Sql, command.Timeout, command.GetParams());
    }

    /// <summary>
    /// Execute a <see cref="DataSet"/> <see cref="CommandType.Text" />
    /// command with no parameters.
    /// </summary>
    /// <param name="connection">The connection used for the query.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <returns>A <see cref="DataSet"/> containing the results.</returns>
    public DataSet ExecuteDataset(DbConnection connection,
                                  CommandType commandType,
                                  string commandText,
                                  int commandTimeout = 0)
    {
        return ExecuteDataset(connection, commandType, commandText, commandTimeout, null);
    }
    /// <summary>
    /// Execute a <see cref="DataSet"/> <see cref="CommandType.Text" />
    /// command using the commands parameters.
    /// </summary>
    /// <param name="connection">The connection used for the query.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The TSQL command.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <param name="commandParameters">The command parameters.</param>
    /// <returns>A <see cref="DataSet"/> containing the results.</returns>
    public DataSet ExecuteDataset(DbConnection connection,
                                  CommandType commandType,
                                  string commandText,
                                  int commandTimeout = 0,
                                  params DbParameter[] commandParameters)
    {
        Debug.Assert(connection != null, Properties.Resources.ConnectionIsNull);
        DataSet dataSet;

        // create a command and prepare it for execution
        var command = new MySqlCommand();
        PrepareCommand(command, (MySqlConnection)connection, null, commandType, commandText, commandParameters,
            commandTimeout, out var mustCloseConnection);

        // create the DataAdapter & DataSet
        using (var dataAdapter = new MySqlDataAdapter(command))
        {
            try
            {
                dataSet = new DataSet();
                dataAdapter.Fill(dataSet);
                // detach the SqlParameters from the command object, so they can be used again
                command.Parameters.Clear();
            }
            finally
            {
                // Closes the connection only if PrepareCommand opened it, also when the query
                // fails, so a connection the caller opened stays open.
                if (mustCloseConnection)
                {
                    connection.Close();
                }
            }
        }
        return dataSet;
    }
    #endregion

    #region Transaction ExecuteDataset
    /// <summary>
    /// Execute a <see cref="MySqlTransaction"/> <see cref="DataSet"/> command with no parameters.
    /// </summary>
    /// <param name="transaction">The transaction used.</param>
    /// <param name="command">The command to execute.</param>
    /// <returns>A <see cref="DataSet"/> containing the results.</returns>
    public DataSet ExecuteDataset(DbTransaction transaction,
                                  Command command)
    {
        return ExecuteDataset(transaction, command.Type, command.Sql, command.Timeout, command.GetParams());
    }

    /// <summary>
    /// Execute a <see cref="MySqlTransaction"/> <see cref="DataSet"/> <see cref="CommandType.Text" />
    /// command with no parameters.
    /// </summary>
    /// <param name="transaction">The transaction used.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <returns>A <see cref="DataSet"/> containing the results.</returns>
    public DataSet ExecuteDataset(DbTransaction transaction,
                                  CommandType commandType,
                                  string commandText,
                                  int commandTimeout  = 0)
    {
        return ExecuteDataset(transaction, commandType, commandText, commandTimeout, null);
    }
    /// <summary>
    /// Execute a <see cref="MySqlTransaction"/> <see cref="DataSet"/> <see cref="CommandType.Text" />
    /// command using the command parameters.
    /// </summary>
    /// <param name="transaction">The transaction used.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The TSQL command.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <param name="commandParameters">The command parameters.</param>
    /// <returns>A <see cref="DataSet"/> containing the results.</returns>
    public DataSet ExecuteDataset(DbTransaction transaction,
                                  CommandType commandType,
                                  string commandText,
                                  int commandTimeout = 0,
                                  params DbParameter[] commandParameters)
    {
        Debug.Assert(transaction != null, Properties.Resources.TransactionIsNull);
        Debug.Assert(transaction.Connection != null, Properties.Resources.TransactionCommited);
        DataSet dataSet;
        // create a command and prepare it for execution
        var command = new MySqlCommand();
        // The transaction's connection is never closed here; the transaction's owner controls its
        // lifetime.
        PrepareCommand(command, (MySqlConnection)transaction.Connection, (MySqlTransaction)transaction, commandType, commandText,
            commandParameters, commandTimeout, out var mustCloseConnection);
        // create the DataAdapter & DataSet
        using (var dataAdapter = new MySqlDataAdapter(command))
        {
            dataSet = new DataSet();
            dataAdapter.Fill(dataSet);
            command.Parameters.Clear();
        }
        return dataSet;
    }
    #endregion

    #region ISqlWrapper ExecuteDataset
    /// <summary>
    /// Execute a <see cref="DataSet" /> command.
    /// </summary>
    /// <param name="wrapper">The wrapper used for connection and transaction.</param>
    /// <param name="command">The command to execute.</param>
    /// <returns>A <see cref="DataSet"/> containing the results.</returns>
    public DataSet ExecuteDataset(ISqlWrapper wrapper,
                                  Command command)
    {
        return ExecuteDataset(wrapper, command.Type, command.Sql, command.Timeout, command.GetParams());
    }

    /// <summary>
    /// Execute a <see cref="DataSet" /> <see cref="CommandType.Text" />
    /// command with no parameters.
    /// </summary>
    /// <param name="wrapper">The wrapper used for connection and transaction.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <returns>A <see cref="DataSet"/> containing the results.</returns>
    public DataSet ExecuteDataset(ISqlWrapper wrapper,
                                  CommandType commandType,
                                  string commandText,
                                  int commandTimeout = 0)
    {
        return ExecuteDataset(wrapper, commandType, commandText, commandTimeout, null);
    }

    /// <summary>
    /// Execute a <see cref="DataSet" /> <see cref="CommandType.Text" />
    /// command using the commands parameters.
    /// </summary>
    /// <param name="wrapper">The wrapper used for connection and transaction.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The TSQL command.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <param name="commandParameters">The command parameters.</param>
    /// <returns>A <see cref="DataSet"/> containing the results.</returns>
    public DataSet ExecuteDataset(ISqlWrapper wrapper,
                                  CommandType commandType,
                                  string commandText,
                                  int commandTimeout = 0,
                                  params DbParameter[] commandParameters)
    {
        // A wrapper with a transaction runs on that transaction's connection; otherwise its
        // connection is used as given.
        return wrapper.Transaction == null
                   ? ExecuteDataset(wrapper.Connection, commandType, commandText, commandTimeout,
                                    commandParameters)
                   : ExecuteDataset(wrapper.Transaction, commandType, commandText, commandTimeout,
                                    commandParameters);
    }
    #endregion

    #region Executenonquery

    /// <summary>
    /// Execute a command that will not return a resultset using the command.
    /// </summary>
    /// <param name="connectionStringName">The connection string name used for the query.</param>
    /// <param name="command">The command to execute.</param>
    /// <returns>Returns an integer representing the number of affected rows.</returns>
    public int ExecuteNonQuery(string connectionStringName,
                               Command command)
    {
        return ExecuteNonQuery(connectionStringName, command.Type, command.Sql, command.Timeout, command.GetParams());
    }

    /// <summary>
    /// Execute a SqlCommand <see cref="CommandType.Text" /> (that does not return a resultset)
    /// command with no parameters.
    /// </summary>
    /// <param name="connectionStringName">The connection string name used for the query.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The commands text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <returns>Returns an integer representing the number of affected rows.</returns>
    public int ExecuteNonQuery(string connectionStringName,
                               CommandType commandType,
                               string commandText,
                               int commandTimeout = 0)
    {
        return ExecuteNonQuery(connectionStringName, commandType, commandText, commandTimeout, null);
    }

    /// <summary>
    /// Execute a SqlCommand <see cref="CommandType.Text" /> (that does not return a resultset)
    /// command using the command, parameters.
    /// </summary>
    /// <param name="connectionStringName">The connection string name used for the query.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The commands text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <param name="commandParameters">An array of SqlParamters used to execute the command.</param>
    /// <returns>Returns an integer representing the number of affected rows.</returns>
    public int ExecuteNonQuery(string connectionStringName,
                               CommandType commandType,
                               string commandText,
                               int commandTimeout = 0,
                               params DbParameter[] commandParameters)
    {
        Debug.Assert(!string.IsNullOrEmpty(connectionStringName), Properties.Resources.ConnectionStringNameIsNull);

        int rowsAffected;
        // The using block closes the connection this method opened, even when the command fails.
        using (var connection =
            new MySqlConnection(ConnectionStringFactory.GetConnectionString(connectionStringName)))
        {
            connection.Open();
            rowsAffected = ExecuteNonQuery(connection, commandType, commandText, commandTimeout, commandParameters);
        }

        return rowsAffected;
    }

    #endregion

    #region ExecuteNonQuery

    /// <summary>
    /// Execute a command that will not return a resultset.
    /// </summary>
    /// <param name="connection">The connection to use for the command.</param>
    /// <param name="command">The command to execute.</param>
    /// <returns>Returns an integer representing the number of affected rows.</returns>
    public int ExecuteNonQuery(DbConnection connection,
                               Command command)
    {
        return ExecuteNonQuery(connection, command.Type, command.Sql, command.Timeout, command.GetParams());
    }

    /// <summary>
    /// Execute a SqlCommand <see cref="CommandType.Text" />
    /// command that will not return a resultset.
    /// </summary>
    /// <param name="connection">The connection to use for the command.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <returns>Returns an integer representing the number of affected rows.</returns>
    public int ExecuteNonQuery(DbConnection connection,
                               CommandType commandType,
                               string commandText,
                               int commandTimeout = 0)
    {
        return ExecuteNonQuery(connection, commandType, commandText, commandTimeout, null);
    }

    /// <summary>
    /// Execute a SqlCommand <see cref="CommandType.Text" />
    /// command that will not return a resultset using the command, parameters.
    /// </summary>
    /// <param name="connection">The connection to use for the command.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The commands text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <param name="commandParameters">An array of SqlParamters used to execute the command.</param>
    /// <returns>Returns an integer representing the number of affected rows.</returns>
    public int ExecuteNonQuery(DbConnection connection,
                               CommandType commandType,
                               string commandText,
                               int commandTimeout = 0,
                               params DbParameter[] commandParameters)
    {
        Debug.Assert(connection != null, Properties.Resources.ConnectionIsNull);
        // create a command and prepare it for execution
        var command = new MySqlCommand();
        PrepareCommand(command, (MySqlConnection)connection, null, commandType, commandText, commandParameters,
            commandTimeout, out var mustCloseConnection);
        try
        {
            // finally, execute the command.
            var retval = command.ExecuteNonQuery();
            // detach the SqlParameters from the command object, so they can be used again.
            command.Parameters.Clear();
            return retval;
        }
        finally
        {
            // Closes the connection only if PrepareCommand opened it, also when the command fails.
            if (mustCloseConnection)
            {
                connection.Close();
            }
        }
    }
    #endregion

    #region Transaction ExecuteNonQuery

    /// <summary>
    /// Execute a SqlTransaction that will not return a resultset.
    /// </summary>
    /// <param name="transaction">The transaction used.</param>
    /// <param name="command">The command to execute.</param>
    /// <returns>Returns an integer representing the number of affected rows.</returns>
    public int ExecuteNonQuery(DbTransaction transaction,
                               Command command)
    {
        return ExecuteNonQuery(transaction, command.Type, command.Sql, command.Timeout, command.GetParams());
    }

    /// <summary>
    /// Execute a SqlCommand <see cref="CommandType.Text" />
    /// command that will not return a resultset.
    /// </summary>
    /// <param name="transaction">The transaction used.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <returns>Returns an integer representing the number of affected rows.</returns>
    public int ExecuteNonQuery(DbTransaction transaction,
                               CommandType commandType,
                               string commandText,
                               int commandTimeout = 0)
    {
        return ExecuteNonQuery(transaction, commandType, commandText, commandTimeout, null);
    }

    /// <summary>
    /// Execute a SqlCommand <see cref="CommandType.Text" />
    /// command that will not return a resultset using the command's parameters.
    /// </summary>
    /// <param name="transaction">The transaction used.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The commands text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <param name="commandParameters">An array of SqlParamters used to execute the command.</param>
    /// <returns>Returns an integer representing the number of affected rows.</returns>
    public int ExecuteNonQuery(DbTransaction transaction,
                               CommandType commandType,
                               string commandText,
                               int commandTimeout = 0,
                               params DbParameter[] commandParameters)
    {
        Debug.Assert(transaction != null, Properties.Resources.TransactionIsNull);
        Debug.Assert(transaction.Connection != null, Properties.Resources.TransactionCommited);
        // create a command and prepare it for execution
        var command = new MySqlCommand();

        // The connection belongs to the transaction and is left open.
        PrepareCommand(command, (MySqlConnection)transaction.Connection, (MySqlTransaction)transaction, commandType, commandText,
                       commandParameters, commandTimeout, out var mustCloseConnection);
        // finally, execute the command.
        var retval = command.ExecuteNonQuery();
        // detach the SqlParameters from the command object, so they can be used again.
        command.Parameters.Clear();
        return retval;
    }
    #endregion

    #region ISqlWrapper ExecuteNonQuery

    /// <summary>
    /// Execute a command that will not return a resultset.
    /// </summary>
    /// <param name="wrapper">The wrapper used for the connection and transaction.</param>
    /// <param name="command">The command to execute.</param>
    /// <returns>Returns an integer representing the number of affected rows.</returns>
    public int ExecuteNonQuery(ISqlWrapper wrapper,
                               Command command)
    {
        return ExecuteNonQuery(wrapper, command.Type, command.Sql, command.Timeout, command.GetParams());
    }

    /// <summary>
    /// Execute a SqlCommand <see cref="CommandType.Text" />
    /// command that will not return a resultset.
    /// </summary>
    /// <param name="wrapper">The wrapper used for the connection and transaction.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <returns>Returns an integer representing the number of affected rows.</returns>
    public int ExecuteNonQuery(ISqlWrapper wrapper,
                               CommandType commandType,
                               string commandText,
                               int commandTimeout = 0)
    {
        return ExecuteNonQuery(wrapper, commandType, commandText, commandTimeout, null);
    }

    /// <summary>
    /// Execute a SqlCommand <see cref="CommandType.Text" />
    /// command that will not return a resultset using the command, parameters.
    /// </summary>
    /// <param name="wrapper">The wrapper used for the connection and transaction.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The commands text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <param name="commandParameters">An array of SqlParamters used to execute the command.</param>
    /// <returns>Returns an integer representing the number of affected rows.</returns>
    public int ExecuteNonQuery(ISqlWrapper wrapper,
                               CommandType commandType,
                               string commandText,
                               int commandTimeout = 0,
                               params DbParameter[] commandParameters)
    {
        // The transaction takes precedence over the wrapper's connection whenever it is set.
        return wrapper.Transaction == null
                   ? ExecuteNonQuery(wrapper.Connection, commandType, commandText, commandTimeout,
                                     commandParameters)
                   : ExecuteNonQuery(wrapper.Transaction, commandType, commandText, commandTimeout,
                                     commandParameters);
    }
    #endregion

    #region ExecuteReader

    /// <summary>
    /// Executes the reader.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <param name="transaction">The transaction.</param>
    /// <param name="commandType">Type of the command.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="commandParameters">The command parameters.</param>
    /// <param name="connectionOwnership">The connection ownership.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <returns></returns>
    /// <exception cref="System.ArgumentNullException"></exception>
    protected DbDataReader ExecuteReader(DbConnection connection,
                                         DbTransaction transaction,
                                         CommandType commandType,
                                         string commandText,
                                         DbParameter[] commandParameters,
                                         SqlConnectionOwnership connectionOwnership,
                                         int commandTimeout)
    {
        Debug.Assert(connection != null, Properties.Resources.ConnectionIsNull);
        var mustCloseConnection = false;
        var cmd = new MySqlCommand();
        try
        {
            PrepareCommand(cmd, (MySqlConnection)connection, (MySqlTransaction)transaction, commandType, commandText, commandParameters, commandTimeout,
                           out mustCloseConnection);
            MySqlDataReader dataReader;
            // With external ownership the caller keeps the connection open; otherwise the reader
            // closes the connection when it is closed, which is what lets the connection-string
            // overload return a live reader.
            if (connectionOwnership == SqlConnectionOwnership.External)
            {
                dataReader = cmd.ExecuteReader();
            }
            else
            {
                dataReader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            // Parameters are detached only when all are plain inputs; output or return-value
            // parameters stay attached so their values can be read after the reader is closed.
            var canClear = true;
            foreach (DbParameter commandParameter in cmd.Parameters)
            {
                if (commandParameter.Direction != ParameterDirection.Input)
                {
                    canClear = false;
                }
            }

            if (canClear)
            {
                cmd.Parameters.Clear();
            }
            return dataReader;
        }
        catch
        {
            // Only a failure closes the connection that PrepareCommand opened; on success the
            // returned reader still needs it.
            if (mustCloseConnection)
            {
                connection.Close();
            }
            throw;
        }
    }

    /// <summary>
    /// Execute a SqlCommand (that returns a resultset)
    /// command using the defaults.
    /// </summary>
    /// <param name="connectionStringName">The connection string name used for the query.</param>
    /// <param name="command">The command to execute.</param>
    /// <returns>A SqlDataReader containing the results</returns>
    public DbDataReader ExecuteReader(string connectionStringName,
                                      Command command)
    {
        return ExecuteReader(connectionStringName, command.Type, command.Sql, command.Timeout, command.GetParams());
    }

    /// <summary>
    /// Executes a <see cref="DbDataReader"/> and converts it to type <paramref name="type"/>.
    /// </summary>
    /// <param name="connectionStringName">The connection string name used for the query.</param>
    /// <param name="command">The command to execute.</param>
    /// <param name="type">The type to return.</param>
    /// <returns></returns>
    public object ExecuteReader(string connectionStringName,
                                Command command,
                                Type type)
    {
        object result;
        using (var reader =
            ExecuteReader(connectionStringName, command.Type, command.Sql, command.Timeout, command.GetParams()))
        {
            // Generic target types are always constructed from the reader so they can consume
            // every row themselves; other types are built from the current row only after one
            // Read, and an empty result yields null.
            result = type.IsGenericType || reader.Read() ? Activator.CreateInstance(type, reader) : null;
        }

        return result;
    }

    /// <summary>
    /// Executes the reader.
    /// </summary>
    /// <param name="connectionStringName">Name of the connection string.</param>
    /// <param name="commandType">Type of the command.</param>
    /// <param name="commandText">The commands text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <returns></returns>
    public DbDataReader ExecuteReader(string connectionStringName,
                                      CommandType commandType,
                                      string commandText,
                                      int commandTimeout = 0)
    {
        return ExecuteReader(connectionStringName, commandType, commandText, commandTimeout, null);
    }

    /// <summary>
    /// Execute a SqlCommand <see cref="CommandType.Text" />
    /// command that will return a resultset using the command, parameters.
    /// </summary>
    /// <param name="connectionStringName">The connection string name used for the query.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The commands text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <param name="commandParameters">An array of SqlParamters used to execute the command.</param>
    /// <returns>A data reader containing the results.</returns>
    public DbDataReader ExecuteReader(string connectionStringName,
                                      CommandType commandType,
                                      string commandText,
                                      int commandTimeout = 0,
                                      params DbParameter[] commandParameters)
    {
        Debug.Assert(!string.IsNullOrEmpty(connectionStringName), Properties.Resources.ConnectionStringNameIsNull);
        DbDataReader dataReader;
        // The connection is declared outside the try so the catch can close it when opening or
        // executing fails; on success the reader owns it through CloseConnection.
        MySqlConnection connection = null;
        try
        {
            connection = new MySqlConnection(ConnectionStringFactory.GetConnectionString(connectionStringName));
            connection.Open();
            dataReader = ExecuteReader(connection, null, commandType, commandText, commandParameters,
                                       SqlConnectionOwnership.Internal, commandTimeout);
        }
        catch
        {
            // Only the failure path closes here; a successful call hands the open connection to
            // the returned reader.
            connection?.Close();
            throw;
        }

        return dataReader;
    }
    #endregion

    #region ExecuteReader

    /// <summary>
    /// Executes the reader.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <param name="command">The command.</param>
    /// <returns></returns>
    public DbDataReader ExecuteReader(DbConnection connection,
                                      Command command)
    {
        return ExecuteReader(connection, command.Type, command.Sql, command.Timeout, command.GetParams());
    }

    /// <summary>
    /// Executes a <see cref="DbDataReader"/> and converts it to type <paramref name="type"/>.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <param name="command">The command.</param>
    /// <param name="type">The type.</param>
    /// <returns></returns>
    public object ExecuteReader(DbConnection connection,
                                Command command,
                                Type type)
    {
        object result;
        using (var reader =
            ExecuteReader(connection, command.Type, command.Sql, command.Timeout, command.GetParams()))
        {
            // Same rule as the connection-string overload: generic types get the reader unread,
            // other types need a first row or the result is null.
            result = type.IsGenericType || reader.Read() ? Activator.CreateInstance(type, reader) : null;
        }

        return result;
    }

    /// <summary>
    /// Executes the reader.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <param name="commandType">Type of the command.</param>
    /// <param name="commandText">The commands text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <returns></returns>
    public DbDataReader ExecuteReader(DbConnection connection,
                                      CommandType commandType,
                                      string commandText,
                                      int commandTimeout = 0)
    {
        return ExecuteReader(connection, commandType, commandText, commandTimeout, null);
    }

    /// <summary>
    /// Execute a SqlCommand <see cref="CommandType.Text" />
    /// command that will return a resultset using the command, parameters.
    /// </summary>
    /// <param name="connection">The connection to use for the command.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The commands text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <param name="commandParameters">An array of SqlParamters used to execute the command.</param>
    /// <returns></returns>
    public DbDataReader ExecuteReader(DbConnection connection,
                                      CommandType commandType,
                                      string commandText,
                                      int commandTimeout = 0,
                                      params DbParameter[] commandParameters)
    {
        // pass through to protected overload indicating that the connection is owned by the caller    
        return ExecuteReader(connection, null, commandType, commandText, commandParameters, SqlConnectionOwnership.External, commandTimeout);
    }
    #endregion

    #region Transaction ExecuteReader

    /// <summary>
    /// Executes the reader, in a transaction.
    /// </summary>
    /// <param name="transaction">The transaction.</param>
    /// <param name="command">The command.</param>
    /// <returns></returns>
    public DbDataReader ExecuteReader(DbTransaction transaction,
                                      Command command)
    {
        return ExecuteReader(transaction, command.Type, command.Sql, command.Timeout, command.GetParams());
    }

    /// <summary>
    /// Executes a <see cref="DbDataReader"/> and converts it to type <paramref name="type"/>,
    /// in a transaction.
    /// </summary>
    /// <param name="transaction">The transaction.</param>
    /// <param name="command">The command.</param>
    /// <param name="type">The type.</param>
    /// <returns></returns>
    public object ExecuteReader(DbTransaction transaction,
                                Command command,
                                Type type)
    {
        object result;
        using (var reader =
            ExecuteReader(transaction, command.Type, command.Sql, command.Timeout, command.GetParams()))
        {
            // Same rule as the other typed overloads; the reader is disposed when the instance has
            // been built, so the constructor must copy what it needs.
            result = type.IsGenericType || reader.Read() ? Activator.CreateInstance(type, reader) : null;
        }

        return result;
    }

    /// <summary>
    /// Executes the reader, in a transaction.
    /// </summary>
    /// <param name="transaction">The transaction.</param>
    /// <param name="commandType">Type of the command.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <returns></returns>
    public DbDataReader ExecuteReader(DbTransaction transaction,
                                      CommandType commandType,
                                      string commandText,
                                      int commandTimeout = 0)
    {
        return ExecuteReader(transaction, commandType, commandText, commandTimeout, null);
    }

    /// <summary>
    /// Execute a SqlCommand <see cref="CommandType.Text" />
    /// command that will return a resultset using the command, parameters
    /// and a transaction parameter to be inserted into the collection.
    /// </summary>
    /// <param name="transaction">The SqlTransaction to use for this command.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The commands text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <param name="commandParameters">An array of SqlParamters used to execute the command.</param>
    /// <returns></returns>
    public DbDataReader ExecuteReader(DbTransaction transaction,
                                      CommandType commandType,
                                      string commandText,
                                      int commandTimeout = 0,
                                      params DbParameter[] commandParameters)
    {
        Debug.Assert(transaction != null, Properties.Resources.TransactionIsNull);
        Debug.Assert(transaction.Connection != null, Properties.Resources.TransactionCommited);
        // pass through to protected overload indicating that the connection is owned by the caller    
        return ExecuteReader(transaction.Connection, transaction, commandType, commandText, commandParameters, SqlConnectionOwnership.External, commandTimeout);
    }
    #endregion

    #region ISqlWrapper ExecuteReader

    /// <summary>
    /// Executes the reader.
    /// </summary>
    /// <param name="wrapper">A wrapper that is either a connection or a transaction.</param>
    /// <param name="command">The command.</param>
    /// <returns></returns>
    public DbDataReader ExecuteReader(ISqlWrapper wrapper,
                                      Command command)
    {
        return ExecuteReader(wrapper, command.Type, command.Sql, command.Timeout, command.GetParams());
    }

    /// <summary>
    /// Executes a <see cref="DbDataReader"/>, based on the wrapper, and converts it to type <paramref name="type"/>.
    /// </summary>
    /// <param name="wrapper">A wrapper that is either a connection or a transaction.</param>
    /// <param name="command">The command.</param>
    /// <param name="type">The type to return.</param>
    /// <returns></returns>
    public object ExecuteReader(ISqlWrapper wrapper,
                                Command command,
                                Type type)
    {
        object result;
        using (var reader =
            ExecuteReader(wrapper, command.Type, command.Sql, command.Timeout, command.GetParams()))
        {
            // Same rule as the other typed overloads; the constructed object must not keep the
            // reader, which is disposed on leaving this block.
            result = type.IsGenericType || reader.Read() ? Activator.CreateInstance(type, reader) : null;
        }

        return result;
    }

    /// <summary>
    /// A wrapper method used to determine where to execute the query, based on the provided wrapper.
    /// </summary>
    /// <param name="wrapper">A wrapper that is either a connection or a transaction.</param>
    /// <param name="commandType">Type of the command.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <returns></returns>
    public DbDataReader ExecuteReader(ISqlWrapper wrapper,
                                      CommandType commandType,
                                      string commandText,
                                      int commandTimeout = 0)
    {
        return ExecuteReader(wrapper, commandType, commandText, commandTimeout, null);
    }

    /// <summary>
    /// A wrapper method used to determine where to execute the query, based on the provided wrapper.
    /// </summary>
    /// <param name="wrapper">A wrapper that is either a connection or a transaction.</param>
    /// <param name="commandType">Type of the command.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <param name="commandParameters">The command parameters.</param>
    /// <returns></returns>
    public DbDataReader ExecuteReader(ISqlWrapper wrapper,
                                      CommandType commandType,
                                      string commandText,
                                      int commandTimeout = 0,
                                      params DbParameter[] commandParameters)
    {
        // Without a transaction the connection overload is used, so the caller keeps ownership of
        // the wrapper's connection.
        return wrapper.Transaction == null
                   ? ExecuteReader(wrapper.Connection, commandType, commandText, commandTimeout,
                                   commandParameters)
                   : ExecuteReader(wrapper.Transaction, commandType, commandText, commandTimeout,
                                   commandParameters);
    }
    #endregion

    #region ExecuteScalar

    /// <summary>
    /// Execute a <see cref="CommandType.Text" />
    /// command that returns the first column of the first record against the database.
    /// </summary>
    /// <param name="connectionStringName">The connection string name used for the query.</param>
    /// <param name="command">The command.</param>
    /// <returns></returns>
    public object ExecuteScalar(string connectionStringName,
                                Command command)
    {
        return ExecuteScalar(connectionStringName, command.Type, command.Sql, command.Timeout, command.GetParams());
    }

    /// <summary>
    /// Execute a <see cref="CommandType.Text" />
    /// command that returns the first column of the first record against the database.
    /// </summary>
    /// <param name="connectionStringName">The connection string name used for the query.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <returns></returns>
    public object ExecuteScalar(string connectionStringName,
                                CommandType commandType,
                                string commandText,
                                int commandTimeout = 0)
    {
        return ExecuteScalar(connectionStringName, commandType, commandText, commandTimeout, null);
    }

    /// <summary>
    /// Execute a SqlCommand <see cref="CommandType.Text" />
    /// command that returns the first column of the first record against the database.
    /// </summary>
    /// <param name="connectionStringName">The connection string name used for the query.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <param name="commandParameters">An array of SqlParamters used to execute the command.</param>
    /// <returns></returns>
    public object ExecuteScalar(string connectionStringName,
                                CommandType commandType,
                                string commandText,
                                int commandTimeout = 0,
                                params DbParameter[] commandParameters)
    {
        Debug.Assert(!string.IsNullOrEmpty(connectionStringName), Properties.Resources.ConnectionStringNameIsNull);
        object retval;
        // The using block closes the connection this method opened, even when the command fails.
        using (var connection =
            new MySqlConnection(ConnectionStringFactory.GetConnectionString(connectionStringName)))
        {
            connection.Open();
            retval = ExecuteScalar(connection, commandType, commandText, commandTimeout, commandParameters);
        }

        return retval;
    }
    #endregion

    #region ExecuteScalar
    /// <summary>
    /// Execute a <see cref="CommandType.Text" />
    /// command that returns the first column of the first record against the database.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <param name="command">The command.</param>
    /// <returns></returns>
    public object ExecuteScalar(DbConnection connection,
                                Command command)
    {
        return ExecuteScalar(connection, command.Type, command.Sql, command.Timeout, command.GetParams());
    }

    /// <summary>
    /// Execute a <see cref="CommandType.Text" />
    /// command that returns the first column of the first record against the database.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <returns></returns>
    public object ExecuteScalar(DbConnection connection,
                                CommandType commandType,
                                string commandText,
                                int commandTimeout = 0)
    {
        return ExecuteScalar(connection, commandType, commandText, commandTimeout, null);
    }

    /// <summary>
    /// Execute a SqlCommand <see cref="CommandType.Text" />
    /// command that returns the first column of the first record against the database.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <param name="commandParameters">An array of SqlParamters used to execute the command.</param>
    /// <returns></returns>
    public object ExecuteScalar(DbConnection connection,
                                CommandType commandType,
                                string commandText,
                                int commandTimeout = 0,
                                params DbParameter[] commandParameters)
    {
        Debug.Assert(connection != null, Properties.Resources.ConnectionIsNull);
        // create a command and prepare it for execution    
        var command = new MySqlCommand();
        PrepareCommand(command, (MySqlConnection)connection, null, commandType, commandText, commandParameters, commandTimeout, out var mustCloseConnection);
        try
        {
            // execute the command & return the results
            var retval = command.ExecuteScalar();
            // detach the SqlParameters from the command object, so they can be used again
            command.Parameters.Clear();
            return retval;
        }
        finally
        {
            // Closes the connection only if PrepareCommand opened it, also when the command fails.
            if (mustCloseConnection)
            {
                connection.Close();
            }
        }
    }
    #endregion

    #region Transaction ExecuteScalar
    /// <summary>
    /// Execute a <see cref="CommandType.Text" />
    /// command that returns the first column of the first record
    /// against the database using the transaction wrapper.
    /// </summary>
    /// <param name="transaction">The transaction.</param>
    /// <param name="command">The command.</param>
    /// <returns></returns>
    public object ExecuteScalar(DbTransaction transaction,
                                Command command)
    {
        return ExecuteScalar(transaction, command.Type, command.Sql, command.Timeout, command.GetParams());
    }

    /// <summary>
    /// Execute a <see cref="CommandType.Text" />
    /// command that returns the first column of the first record
    /// against the database using the transaction wrapper.
    /// </summary>
    /// <param name="transaction">The transaction.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <returns></returns>
    public object ExecuteScalar(DbTransaction transaction,
                                CommandType commandType,
                                string commandText,
                                int commandTimeout = 0)
    {
        return ExecuteScalar(transaction, commandType, commandText, commandTimeout, null);
    }

    /// <summary>
    /// Execute a SqlCommand <see cref="CommandType.Text" />
    /// command that returns the first column of the first record
    /// against the database using the transaction wrapper.
    /// </summary>
    /// <param name="transaction">The transaction.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <param name="commandParameters">An array of SqlParamters used to execute the command.</param>
    /// <returns></returns>
    public object ExecuteScalar(DbTransaction transaction,
                                CommandType commandType,
                                string commandText,
                                int commandTimeout = 0,
                                params DbParameter[] commandParameters)
    {
        Debug.Assert(transaction != null, Properties.Resources.TransactionIsNull);
        Debug.Assert(transaction.Connection != null, Properties.Resources.TransactionCommited);
        // create a command and prepare it for execution
        var command = new MySqlCommand();
        // The connection belongs to the transaction and is left open.
        PrepareCommand(command, (MySqlConnection)transaction.Connection, (MySqlTransaction)transaction, commandType, commandText, commandParameters, commandTimeout,
                       out var mustCloseConnection);
        // execute the command & return the results
        var retval = command.ExecuteScalar();
        // detach the SqlParameters from the command object, so they can be used again
        command.Parameters.Clear();
        return retval;
    }
    #endregion

    #region ISqlWrapper ExecuteScalar

    /// <summary>
    /// Execute a <see cref="CommandType.Text" />
    /// command that returns the first column of the first record
    /// against the database using the wrapper (either transaction or connection).
    /// </summary>
    /// <param name="wrapper">A wrapper that is either a connection or a transaction.</param>
    /// <param name="command">The command.</param>
    /// <returns></returns>
    public object ExecuteScalar(ISqlWrapper wrapper,
                                Command command)
    {
        return ExecuteScalar(wrapper, command.Type, command.Sql, command.Timeout, command.GetParams());
    }

    /// <summary>
    /// Execute a <see cref="CommandType.Text" />
    /// command that returns the first column of the first record
    /// against the database using the wrapper (either transaction or connection).
    /// </summary>
    /// <param name="wrapper">The wrapper.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <returns></returns>
    public object ExecuteScalar(ISqlWrapper wrapper,
                                CommandType commandType,
                                string commandText,
                                int commandTimeout = 0)
    {
        return ExecuteScalar(wrapper, commandType, commandText, commandTimeout, null);
    }

    /// <summary>
    /// Execute a SqlCommand <see cref="CommandType.Text" />
    /// command that returns the first column of the first record
    /// against the database using the wrapper (either transaction or connection).
    /// </summary>
    /// <param name="wrapper">The wrapper.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <param name="commandParameters">An array of SqlParamters used to execute the command.</param>
    /// <returns></returns>
    public object ExecuteScalar(ISqlWrapper wrapper,
                                CommandType commandType,
                                string commandText,
                                int commandTimeout = 0,
                                params DbParameter[] commandParameters)
    {
        // The transaction takes precedence over the wrapper's connection whenever it is set.
        return wrapper.Transaction == null
                   ? ExecuteScalar(wrapper.Connection, commandType, commandText, commandTimeout, commandParameters)
                   : ExecuteScalar(wrapper.Transaction, commandType, commandText, commandTimeout,
                                   commandParameters);
    }
    #endregion

    #region ExecuteXmlReader
    /// <summary>
    /// Execute a <see cref="CommandType.Text" />
    /// command that will use a <see cref="MySqlDataAdapter"/>
    /// to fill and return an <see cref="XmlReader"/>.
    /// </summary>
    /// <param name="connectionStringName">The connection string name used for the query.</param>
    /// <param name="command">The command to execute.</param>
    /// <returns></returns>
    public XmlReader ExecuteXmlReader(string connectionStringName,
                                      Command command)
    {
        // XML readers are not supported for MySQL; every ExecuteXmlReader overload throws.
        throw new NotSupportedException(Properties.Resources.NotSupportedException);
    }

    /// <summary>
    /// Execute a <see cref="CommandType.Text" />
    /// command that will use a <see cref="MySqlDataAdapter"/>
    /// to fill and return an <see cref="XmlReader"/>.
    /// </summary>
    /// <param name="connectionStringName">The connection string name used for the query.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <returns></returns>
    public XmlReader ExecuteXmlReader(string connectionStringName,
                                      CommandType commandType,
                                      string commandText,
                                      int commandTimeout = 0)
    {
        throw new NotSupportedException(Properties.Resources.NotSupportedException);
    }

    /// <summary>
    /// Execute a SqlCommand that will use a <see cref="MySqlDataAdapter"/>  to fill and return an <see cref="XmlReader"/>.
    /// </summary>
    /// <param name="connectionStringName">The connection string name used for the query.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <param name="commandParameters">An array of SqlParamters used to execute the command.</param>
    /// <returns></returns>
    public XmlReader ExecuteXmlReader(string connectionStringName,
                                      CommandType commandType,
                                      string commandText,
                                      int commandTimeout = 0,
                                      params DbParameter[] commandParameters)
    {
        throw new NotSupportedException(Properties.Resources.NotSupportedException);
    }

    /// <summary>
    /// Execute a <see cref="CommandType.Text" />
    /// command that will use a <see cref="MySqlDataAdapter"/>
    /// to fill and return an <see cref="XmlReader"/>.
    /// </summary>
    /// <param name="connection">The connection to use for the command.</param>
    /// <param name="command">The command to execute.</param>
    /// <returns></returns>
    public XmlReader ExecuteXmlReader(DbConnection connection,
                                      Command command)
    {
        throw new NotSupportedException(Properties.Resources.NotSupportedException);
    }

    /// <summary>
    /// Execute a <see cref="CommandType.Text" />
    /// command that will use a <see cref="MySqlDataAdapter"/>
    /// to fill and return an <see cref="XmlReader"/>.
    /// </summary>
    /// <param name="connection">The connection to use for the command.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <returns></returns>
    public XmlReader ExecuteXmlReader(DbConnection connection,
                                      CommandType commandType,
                                      string commandText,
                                      int commandTimeout = 0)
    {
        throw new NotSupportedException(Properties.Resources.NotSupportedException);
    }

    /// <summary>
    /// Execute a SqlCommand that will use a <see cref="MySqlDataAdapter"/> to fill and return an <see cref="XmlReader"/>.
    /// </summary>
    /// <param name="connection">The connection to use for the command.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <param name="commandParameters">An array of SqlParamters used to execute the command.</param>
    /// <returns></returns>
    public XmlReader ExecuteXmlReader(DbConnection connection,
                                      CommandType commandType,
                                      string commandText,
                                      int commandTimeout = 0,
                                      params DbParameter[] commandParameters)
    {
        throw new NotSupportedException(Properties.Resources.NotSupportedException);
    }

    /// <summary>
    /// Execute a <see cref="CommandType.Text" />
    /// command that will use a <see cref="MySqlDataAdapter"/>
    /// to fill and return an <see cref="XmlReader"/>.
    /// </summary>
    /// <param name="transaction">The transaction to use for this command.</param>
    /// <param name="command">The command to execute.</param>
    public XmlReader ExecuteXmlReader(DbTransaction transaction,
                                      Command command)
    {
        throw new NotSupportedException(Properties.Resources.NotSupportedException);
    }

    /// <summary>
    /// Execute a <see cref="CommandType.Text" />
    /// command that will use a <see cref="MySqlDataAdapter"/>
    /// to fill and return an <see cref="XmlReader"/>.
    /// </summary>
    /// <param name="transaction">The transaction to use for this command.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    public XmlReader ExecuteXmlReader(DbTransaction transaction,
                                      CommandType commandType,
                                      string commandText,
                                      int commandTimeout = 0)
    {
        throw new NotSupportedException(Properties.Resources.NotSupportedException);
    }

    /// <summary>
    /// Execute a SqlCommand that will use a <see cref="MySqlDataAdapter"/> to fill and return an <see cref="XmlReader"/>.
    /// </summary>
    /// <param name="transaction">The transaction to use for this command.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <param name="commandParameters">An array of SqlParamters used to execute the command.</param>
    public XmlReader ExecuteXmlReader(DbTransaction transaction,
                                      CommandType commandType,
                                      string commandText,
                                      int commandTimeout = 0,
                                      params DbParameter[] commandParameters)
    {
        throw new NotSupportedException(Properties.Resources.NotSupportedException);
    }

    #endregion

    #region ISqlWrapper ExecuteXmlReader

    /// <summary>
    /// Execute a <see cref="CommandType.Text" />
    /// command that will use a <see cref="MySqlDataAdapter"/>
    /// to fill and return an <see cref="XmlReader"/> using
    /// the supplied wrapper.
    /// </summary>
    /// <param name="wrapper">A wrapper that is either a connection or a transaction.</param>
    /// <param name="command">The command to use.</param>
    /// <returns></returns>
    public XmlReader ExecuteXmlReader(ISqlWrapper wrapper,
                                      Command command)
    {
        throw new NotSupportedException(Properties.Resources.NotSupportedException);
    }

    /// <summary>
    /// Execute a <see cref="CommandType.Text" />
    /// command that will use a <see cref="MySqlDataAdapter"/>
    /// to fill and return an <see cref="XmlReader"/> using
    /// the supplied wrapper.
    /// </summary>
    /// <param name="wrapper">A wrapper that is either a connection or a transaction.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <returns></returns>
    public XmlReader ExecuteXmlReader(ISqlWrapper wrapper,
                                      CommandType commandType,
                                      string commandText,
                                      int commandTimeout = 0)
    {
        throw new NotSupportedException(Properties.Resources.NotSupportedException);
    }

    /// <summary>
    /// Execute a SqlCommand <see cref="CommandType.Text" />
    /// command that will use a <see cref="MySqlDataAdapter"/>
    /// to fill and return an <see cref="XmlReader"/> using
    /// the supplied wrapper.
    /// </summary>
    /// <param name="wrapper">A wrapper that is either a connection or a transaction.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <param name="commandParameters">An array of SqlParamters used to execute the command.</param>
    /// <returns></returns>
    public XmlReader ExecuteXmlReader(ISqlWrapper wrapper,
                                      CommandType commandType,
                                      string commandText,
                                      int commandTimeout = 0,
                                      params DbParameter[] commandParameters)
    {
        throw new NotSupportedException(Properties.Resources.NotSupportedException);
    }
    #endregion

    #region FillDataset

    /// <summary>
    /// Execute a <see cref="DataSet"/> command (that returns a resultset)
    /// command using the defaults, fills the provided dataSet.
    /// </summary>
    /// <param name="connectionStringName">The connection string name used for the query.</param>
    /// <param name="command">The command to execute.</param>
    /// <param name="dataSet">Data set provided.</param>
    /// <param name="tableNames">List of table names.</param>
    public void FillDataset(string connectionStringName,
                            Command command,
                            DataSet dataSet,
                            string[] tableNames)
    {
        FillDataset(connectionStringName, command.Type, command.Sql, dataSet, tableNames, command.Timeout, command.GetParams());
    }

    /// <summary>
    /// Execute a <see cref="DataSet"/> command (that returns a resultset)
    /// using the defaults, fills the provided dataSet.
    /// </summary>
    /// <param name="connectionStringName">The connection string name used for the query.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="dataSet">Data set provided.</param>
    /// <param name="tableNames">List of table names.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    public void FillDataset(string connectionStringName,
                            CommandType commandType,
                            string commandText,
                            DataSet dataSet,
                            string[] tableNames,
                            int commandTimeout = 0)
    {
        FillDataset(connectionStringName, commandType, commandText, dataSet, tableNames, commandTimeout, null);
    }

    /// <summary>
    /// Execute a <see cref="DataSet"/> command (that returns a resultset)
    /// using the defaults, fills the provided dataSet.
    /// </summary>
    /// <param name="connectionStringName">The connection string name used for the query.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="dataSet">Data set provided.</param>
    /// <param name="tableNames">List of table names.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <param name="commandParameters">An array of SqlParameters used to execute the command.</param>
    public void FillDataset(string connectionStringName,
                            CommandType commandType,
                            string commandText,
                            DataSet dataSet,
                            string[] tableNames,
                            int commandTimeout = 0,
                            params DbParameter[] commandParameters)
    {
        Debug.Assert(!string.IsNullOrEmpty(connectionStringName), Properties.Resources.ConnectionStringNameIsNull);
        // Checked before opening the connection so a missing data set fails without a round trip.
        if (dataSet == null)
        {
            throw new ArgumentNullException("dataSet");
        }
        // The using block closes the connection this method opened, even when the fill fails.
        using (var connection =
            new MySqlConnection(ConnectionStringFactory.GetConnectionString(connectionStringName)))
        {
            connection.Open();
            FillDataset(connection, commandType, commandText, dataSet, tableNames, commandTimeout, commandParameters);
        }
    }
    #endregion

    #region FillDataset

    /// <summary>
    /// Execute a <see cref="DataSet"/> command (that returns a resultset)
    /// using the provided connection, fills the provided dataSet.
    /// </summary>
    /// <param name="connection">The connection used for the query.</param>
    /// <param name="command">The command to execute.</param>
    /// <param name="dataSet">Data set provided.</param>
    /// <param name="tableNames">List of table names.</param>
    public void FillDataset(DbConnection connection,
                            Command command,
                            DataSet dataSet,
                            string[] tableNames)
    {
        FillDataset(connection, command.Type, command.Sql, dataSet, tableNames, command.Timeout, command.GetParams());
    }

    /// <summary>
    /// Execute a <see cref="DataSet"/> command (that returns a resultset)
    /// using the provided connection, fills the provided dataSet.
    /// </summary>
    /// <param name="connection">The connection used for the query.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="dataSet">Data set provided.</param>
    /// <param name="tableNames">List of table names.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    public void FillDataset(DbConnection connection,
                            CommandType commandType,
                            string commandText,
                            DataSet dataSet,
                            string[] tableNames,
                            int commandTimeout = 0)
    {
        FillDataset(connection, commandType, commandText, dataSet, tableNames, commandTimeout, null);
    }

    /// <summary>
    /// Execute a <see cref="DataSet"/> command (that returns a resultset) using
    /// the provided connection and command parameters, fills the provided dataSet.
    /// </summary>
    /// <param name="connection">The connection used for the query.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="dataSet">Data set provided.</param>
    /// <param name="tableNames">List of table names.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <param name="commandParameters">An array of SqlParameters used to execute the command.</param>
    public void FillDataset(DbConnection connection,
                            CommandType commandType,
                            string commandText,
                            DataSet dataSet,
                            string[] tableNames,
                            int commandTimeout = 0,
                            params DbParameter[] commandParameters)
    {
        FillDataset(connection, null, commandType, commandText, dataSet, tableNames, commandTimeout, commandParameters);
    }
    #endregion

    #region Transaction FillDataset

    /// <summary>
    /// Execute a <see cref="DataSet"/> command (that returns a resultset) using
    /// the provided transaction, fills the provided dataSet..
    /// </summary>
    /// <param name="transaction">The transaction used for the query.</param>
    /// <param name="command">The command to execute.</param>
    /// <param name="dataSet">Data set provided.</param>
    /// <param name="tableNames">List of table names.</param>
    public void FillDataset(DbTransaction transaction,
                            Command command,
                            DataSet dataSet,
                            string[] tableNames)
    {
        FillDataset(transaction, command.Type, command.Sql, dataSet, tableNames, command.Timeout, command.GetParams());
    }

    /// <summary>
    /// Execute a <see cref="DataSet"/> command (that returns a resultset) using
    /// the provided transaction, fills the provided dataSet.
    /// </summary>
    /// <param name="transaction">The transaction used for the query.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="dataSet">Data set provided.</param>
    /// <param name="tableNames">List of table names.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    public void FillDataset(DbTransaction transaction,
                            CommandType commandType,
                            string commandText,
                            DataSet dataSet,
                            string[] tableNames,
                            int commandTimeout = 0)
    {
        FillDataset(transaction, commandType, commandText, dataSet, tableNames, commandTimeout, null);
    }

    /// <summary>
    /// Execute a <see cref="DataSet"/> command (that returns a resultset) using
    /// the provided transaction and command parameters, fills the provide dataSet.
    /// </summary>
    /// <param name="transaction">The transaction used for the query.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="dataSet">Data set provided.</param>
    /// <param name="tableNames">List of table names.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <param name="commandParameters">An array of SqlParameters used to execute the command.</param>
    public void FillDataset(DbTransaction transaction,
                            CommandType commandType,
                            string commandText,
                            DataSet dataSet,
                            string[] tableNames,
                            int commandTimeout = 0,
                            params DbParameter[] commandParameters)
    {
        // The transaction's connection is used so the command joins that transaction.
        FillDataset(transaction.Connection, transaction, commandType, commandText, dataSet, tableNames, commandTimeout, commandParameters);
    }
    #endregion

    #region ISqlWrapper FillDataset

    /// <summary>
    /// Execute a <see cref="DataSet"/> command (that returns a resultset)
    /// against the database using the transaction from the wrapper.
    /// </summary>
    /// <param name="wrapper">A wrapper that is either a connection or a transaction.</param>
    /// <param name="command">The command to execute.</param>
    /// <param name="dataSet">Data set provided.</param>
    /// <param name="tableNames">List of table names.</param>
    public void FillDataset(ISqlWrapper wrapper,
                            Command command,
                            DataSet dataSet,
                            string[] tableNames)
    {
        FillDataset(wrapper, command.Type, command.Sql, dataSet, tableNames, command.Timeout, command.GetParams());
    }

    /// <summary>
    /// Execute a <see cref="DataSet"/> command (that returns a resultset)
    /// against the database using the transaction from the wrapper.
    /// </summary>
    /// <param name="wrapper">The wrapper used for the connection and transaction.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="dataSet">Data set provided.</param>
    /// <param name="tableNames">List of table names.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    public void FillDataset(ISqlWrapper wrapper,
                            CommandType commandType,
                            string commandText,
                            DataSet dataSet,
                            string[] tableNames,
                            int commandTimeout = 0)
    {
        FillDataset(wrapper, commandType, commandText, dataSet, tableNames, commandTimeout, null);
    }

    /// <summary>
    /// Execute a <see cref="DataSet"/> command (that returns a resultset)
    /// using the transaction from the wrapper, fills the given dataSet.
    /// </summary>
    /// <param name="wrapper">The wrapper used for the connection and transaction.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="dataSet">Data set provided.</param>
    /// <param name="tableNames">List of table names.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <param name="commandParameters">An array of SqlParameters used to execute the command.</param>
    public void FillDataset(ISqlWrapper wrapper,
                            CommandType commandType,
                            string commandText,
                            DataSet dataSet,
                            string[] tableNames,
                            int commandTimeout = 0,
                            params DbParameter[] commandParameters)
    {
        // The transaction takes precedence over the wrapper's connection whenever it is set.
        if (wrapper.Transaction == null)
        {
            FillDataset(wrapper.Connection, commandType, commandText, dataSet, tableNames, commandTimeout,
                        commandParameters);
        }
        else
        {
            FillDataset(wrapper.Transaction, commandType, commandText, dataSet, tableNames, commandTimeout,
                        commandParameters);
        }
    }
    #endregion ISqlWrapperFillDataset
    
    #region FillDataset: protected

    /// <summary>
    /// This method helps to fill the a data set.
    /// </summary>
    /// <param name="connection">The connection used to create the command.</param>
    /// <param name="transaction">The transaction.</param>
    /// <param name="commandType">Type of the command.</param>
    /// <param name="commandText">The commands text.</param>
    /// <param name="dataSet">The dataset used to fill.</param>
    /// <param name="tableNames">The table names.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <param name="commandParameters">The command parameters.</param>
    /// <exception cref="System.Exception"></exception>
    protected void FillDataset(DbConnection connection,
                               DbTransaction transaction,
                               CommandType commandType,
                               string commandText,
                               DataSet dataSet,
                               string[] tableNames,
                               int commandTimeout = 0,
                               params DbParameter[] commandParameters)
    {
        Debug.Assert(connection != null, Properties.Resources.ConnectionIsNull);
        Debug.Assert(dataSet != null, Properties.Resources.DataSetIsNull);
        // create a command and prepare it for execution
        var command = new MySqlCommand();
        PrepareCommand(command, (MySqlConnection)connection, (MySqlTransaction)transaction, commandType, commandText, commandParameters,
            commandTimeout, out var mustCloseConnection);

        try
        {
            // create the DataAdapter & DataSet
            using (var dataAdapter = new MySqlDataAdapter(command))
            {
                // Add the table mappings specified by the user
                if (tableNames?.Length > 0)
                {
                    // Default adapter source tables are named "Table", "Table1", "Table2" and so on,
                    // so the first name maps to "Table" and each later one to "Table" followed by its
                    // zero-based position plus one; three names map Table, Table1 and Table2.
                    var tableName = "Table";
                    for (var index = 0; index < tableNames.Length; index++)
                    {
                        // A null or empty entry stops the fill before any data is read, because a
                        // mapping to an empty name cannot be added.
                        if ((tableNames[index] == null) || (tableNames[index].Length == 0))
                        {
                            throw new ArgumentException(Properties.Resources.TableNameMissingInArray, "tableNames");
                        }
                        dataAdapter.TableMappings.Add(tableName, tableNames[index]);
                        // The suffix is formatted with the invariant culture so the generated source
                        // table names do not depend on the thread culture.
                        tableName = "Table" + (index + 1).ToString(provider);
                    }
                }

                // Fill the DataSet using default values for DataTable names, etc.
                dataAdapter.Fill(dataSet);

                // detach the SqlParameters from the command object, so they can be used again
                command.Parameters.Clear();
            }
        }
        finally
        {
            // Closes the connection only if PrepareCommand opened it, also when the fill fails; the
            // transaction overload passes its own connection, which must already be open.
            if (mustCloseConnection)
            {
                connection.Close();
            }
        }
    }
    #endregion

    #region SqlCommand Creation

    /// <summary>
    /// Utility method used to create a <see cref="MySqlCommand"/>.
    /// </summary>
    /// <param name="command">The command to create.</param>
    /// <param name="connection">The SQL connection.</param>
    /// <param name="transaction">The transaction to use for the query.</param>
    /// <param name="commandType">The command type.</param>
    /// <param name="commandText">The commands text.</param>
    /// <param name="commandParameters">An array of SqlParamters used to execute the command.</param>
    /// <param name="commandTimeout">The command timeout.</param>
    /// <param name="mustCloseConnection">Specifies if the connection must be closed after, separated to handle external connections and transactions.</param>
    private void PrepareCommand(MySqlCommand command,
                                MySqlConnection connection,
                                MySqlTransaction transaction,
                                CommandType commandType,
                                string commandText,
                                DbParameter[] commandParameters,
                                int commandTimeout,
                                out bool mustCloseConnection)
    {
        Debug.Assert(command != null, Properties.Resources.CommandIsNull);
        Debug.Assert(!string.IsNullOrEmpty(commandText), Properties.Resources.CommandTextIsNull);
        // Open sql connection if required
        if (connection.State != ConnectionState.Open)
        {
            // The flag tells the caller that this call opened the connection and must close it; an
            // already open connection is left open for its owner.
            mustCloseConnection = true;
            connection.Open();
        }
        else
        {
            mustCloseConnection = false;
        }
        
        // associate the connection with the command
        command.Connection = connection;
        // set the command text (stored procedure name or SQL statement)
        command.CommandText = commandText;

        // A positive timeout overrides the command default, zero leaves the provider default
        // untouched, and any negative value is turned into zero, which means no time limit.
        if (commandTimeout > 0)
        {
            command.CommandTimeout = commandTimeout;
        }
        else if (commandTimeout < 0)
        {
            command.CommandTimeout = 0;
        }

        // if we were provided a transaction, assign it
        if (transaction != null)
        {
            // A transaction with no connection has already been committed or rolled back, so it
            // cannot be attached to a command.
            if (transaction.Connection == null)
            {
                throw new ArgumentException(Properties.Resources.TransactionCommited, "transaction");
            }
            command.Transaction = transaction;
        }
        // set the command type
        command.CommandType = commandType;
        // attach the command parameters if they are provided
        if (commandParameters != null)
        {
            AttachParameters(command, commandParameters);
        }
    }
    #endregion

    #region UpdateDataset
    /// <summary>
    /// Executes the respective command for each inserted, updated, or deleted row in the <see cref="DataSet"/>.
    /// </summary>
    /// <param name="insertCommand">An active <see cref="MySqlCommand"/> used during <see cref="MySqlDataAdapter.Update(DataSet)"/>.</param>
    /// <param name="deleteCommand">An active <see cref="MySqlCommand"/> used during <see cref="MySqlDataAdapter.Update(DataSet)"/>.</param>
    /// <param name="updateCommand">An active <see cref="MySqlCommand"/> used during <see cref="MySqlDataAdapter.Update(DataSet)"/>.</param>
    /// <param name="dataSet">The <see cref="DataSet"/> used to update the datasource.</param>
    /// <param name="tableName">The DataTable used to update the datasource.</param>
    public void UpdateDataset(DbCommand insertCommand,
                              DbCommand deleteCommand,
                              DbCommand updateCommand,
                              DataSet dataSet,
                              string tableName)
    {
        Debug.Assert(insertCommand != null, Properties.Resources.InserCommandIsNull);
        Debug.Assert(deleteCommand != null, Properties.Resources.DeleteCommandIsNull);
        Debug.Assert(updateCommand != null, Properties.Resources.UpdateCommandIsNull);
        Debug.Assert(!string.IsNullOrEmpty(tableName), Properties.Resources.TableNameMissing);
        // Create a SqlDataAdapter, and dispose of it after we are done    
        using (var dataAdapter = new MySqlDataAdapter())
        {
            //Set the data adapter commands
            dataAdapter.UpdateCommand = updateCommand as MySqlCommand;
            dataAdapter.InsertCommand = insertCommand as MySqlCommand;
            dataAdapter.DeleteCommand = deleteCommand as MySqlCommand;

            // Update the dataset changes in the data source
            dataAdapter.Update(dataSet, tableName);

            // Commit all the changes made to the DataSet
            dataSet.AcceptChanges();
        }
    }
    #endregion
}
}
