using System;
using System.Data;
using System.Data.Common;
using MySql.Data.MySqlClient;
using Telnotra.Exceptions;
using Telnotra.Data.Queries;
using Telnotra.Data.MySql;
using Telnotra.Data.Commands;

namespace Telnotra.Data.MySql
{
	/// <summary>
	/// Implementação de <see cref="ISqlProvider"/>.
	/// </summary>
	public class MySqlProvider : ISqlProvider
	{
		/// <summary>
		/// Armazena as configurações que este provedor implementa.
		/// </summary>
		MySqlSettings _settings;

        /// <summary>
        /// Static, so the count and the single-connection limit cover every MySqlProvider instance
        /// in the process.
        /// </summary>
        static object _syncOpenedConnections = new object();
		static int _openedConnectionsCount = 0;

		/// <summary>
        /// Retorna a quantidade de conexões abertas no momento, por objectos que usam o MySqlProvider.
        /// Útil para parar a execução do comando <see cref="Close()"/>, caso essa propriedade ainda continue maior que 0 (zero).
		/// </summary>
		public static int OpenedConnections{
			get{
				Int32 ret = 0;
				lock (_syncOpenedConnections){
					ret = _openedConnectionsCount;
				}
				return ret;
			}
            // ++ and -- through this property are one step only inside a lock on _syncOpenedConnections,
            // as CreateConnection and FreeConnection take it.
            set
            {
                lock (_syncOpenedConnections)
                {
                    _openedConnectionsCount = value;
                }
            }
		}

		/// <summary>
        /// Construtor do MySqlProvider.
		/// </summary>
		/// <param name="_params">Especifica as configurações desejadas. Veja <see cref="MySqlSettings"/>.</param>
		public MySqlProvider(String _params)
		{
			_settings = new MySqlSettings(_params);
		}

		/// <summary>
        /// Obriga a classe MySqlProvider a criar um objeto de conexão com o banco de dados.
		/// </summary>
		/// <remarks>O objeto de conexão é criado com base na variável de configuração ConnectionString do usuário.</remarks>
		/// <exception cref="TelnotraException">Caso a propriedade <see cref="MySqlSettings.AllowOpenMultipleConnections"/> seja false e <see cref="OpenedConnections"/> maior que 0.</exception>
		/// <exception cref="System.ApplicationException">Quando o valor de ConnectionString (na classe <see cref="App"/>) estiver nulo ou vazio.</exception>
        public DbConnection CreateConnection()
		{
			// The check, the Open and the increment are one locked step, so no two threads both pass
			// while the count is 0.
			lock (_syncOpenedConnections)
			{
				if (!_settings.AllowOpenMultipleConnections && OpenedConnections > 0)
				{
					throw new TelnotraException(Telnotra.Data.MySql.Properties.Resources.CanNotOpenAnotherConnection);
				}

				String connectionString = ConnectionStringFactory.GetDefaultConnectionString();
				if (string.IsNullOrEmpty(connectionString))
				{
					throw new System.ApplicationException(Telnotra.Data.MySql.Properties.Resources.NoConnectionStrings);
				}

				MySqlConnection connection = new MySqlConnection(connectionString);
				// The count rises only after Open succeeds; a failed Open leaves it unchanged.
				connection.Open();
				OpenedConnections++;
				return connection;
			}
		}

        /// <summary>
        /// Obriga a classe MySqlProvider a criar um objeto de conexão com o banco de dados.
        /// </summary>
        /// <remarks>O objeto de conexão é criado com base na variável de configuração ConnectionString do usuário.</remarks>
        /// <exception cref="TelnotraException">Caso a propriedade <see cref="MySqlSettings.AllowOpenMultipleConnections"/> seja false e <see cref="OpenedConnections"/> maior que 0.</exception>
        /// <exception cref="System.ArgumentException">Quando o connStringName não estiver registrado na seção connectionStrings do arquivo de configuração.</exception>
        public DbConnection CreateConnection(string connStringName)
        {
            // Same limit and lock as the default overload, shared through the static counter.
            lock (_syncOpenedConnections)
            {
                if (!_settings.AllowOpenMultipleConnections && OpenedConnections > 0)
                {
                    throw new TelnotraException(Telnotra.Data.MySql.Properties.Resources.CanNotOpenAnotherConnection);
                }

                String connectionString = ConnectionStringFactory.GetConnectionString(connStringName);
                if (string.IsNullOrEmpty(connectionString))
                {
                    // A name with no registered connection string surfaces as ArgumentException here,
                    // not ApplicationException.
                    throw new ArgumentException(String.Format(Properties.Resources.ConnectionStringNameNotDefined, connStringName), "connStringName");
                }

                MySqlConnection connection = new MySqlConnection(connectionString);
                connection.Open();
                OpenedConnections++;
                return connection;
            }
        }

		/// <summary>
		/// Implementação de <see cref="ISqlProvider.CreateHelper"/>.
		/// </summary>
		public ISqlHelper CreateHelper()
		{
			return new MySqlHelper();
		}

		/// <summary>
		/// Implementação de <see cref="ISqlProvider.CreateParameter"/>.
		/// </summary>
		public DbParameter CreateParameter()
		{
			return new MySqlParameter();
		}

		/// <summary>
		/// Implementação de <see cref="ISqlProvider.CreateParameter"/>.
		/// </summary>
		public DbParameter CreateParameter(String name)
		{
			return new MySqlParameter() {ParameterName = name};
		}

		/// <summary>
		/// Implementação de <see cref="ISqlProvider.CreateParameter"/>.
		/// </summary>
		public DbParameter CreateParameter(String name, object value)
		{
			return new MySqlParameter(name, value);
		}

		/// <summary>
		/// Implementação de <see cref="ISqlProvider.CreateSequence"/>.
		/// </summary>
		public ISequence CreateSequence(String name)
		{
			return new MySqlSequence(name);
		}
        /// <summary>
        /// Implementação de <see cref="ISqlProvider.CreateSequence"/>.
        /// </summary>
        public ISequence CreateSequence(string tableName, string fieldName)
        {
            return new MySqlSequence(tableName, fieldName);
        }
		
		/// <summary>
		/// Implementação de <see cref="ISqlProvider.FreeConnection"/>.
        /// Esse método também informa a Connection para Close() e decrementa <see cref="OpenedConnections"/>.
		/// </summary>
        public void FreeConnection(DbConnection connection, bool alsoDispose)
        {
            if (connection != null)
            {
                // Decrements only when this call closes an open connection. A connection closed
                // elsewhere, or never opened by this provider, does not change the count.
                lock (_syncOpenedConnections)
                {
                    if (connection.State != ConnectionState.Closed)
                    {
                        connection.Close();
                        OpenedConnections--;
                    }
                }
                // Closing and disposing are separate, so a caller can close and later reuse the
                // connection object.
                if (alsoDispose)
                {
                    connection.Dispose();
                }
            }
        }

        /// <summary>
        /// Implementação de <see cref="ISqlProvider.SetComparisonOption"/>.
        /// <list type="bullet">
        /// <listheader>
        /// <description>Método que não é suportado pelo <see cref="MySqlProvider"/> específico.</description>
        /// </listheader>
        /// </list>
        /// </summary>
        /// <param name="connection">Objeto de conexão necessário para o comando.</param>
        /// <param name="option">Opção de comparação desejada. Pode ser <see cref="SqlComparisonOptions.Case_Sensitive"/>, <see cref="SqlComparisonOptions.Accent_Sensitive"/>, ou ambos.</param>
        public void SetComparisonOption(DbConnection connection, SqlComparisonOptions option)
        {
            //Não faz nada.
        }


        /// <summary>
        /// Does nothing; a sort option has no effect with this provider.
        /// </summary>
        public void SetSortOption(DbConnection connection, SqlSortOptions option)
        {
            //Não faz nada.
        }
    }
}
