using System;
using Telnotra.Data.Wrappers;
using System.Data.Common;
using MySql.Data.MySqlClient;

namespace Telnotra.Data.MySql
{
	public class MySqlSequence : ISequence
	{
		/// <summary>
		/// Armazena o nome da tablela da sequência.
		/// </summary>
		private String _sequenceName;
        /// <summary>
        /// Armazena o campo da taela da sequencia usada nessa instancia.
        /// </summary>
        private String _fieldName;
        /// <summary>
        /// Armazena o tipo de sequencia usada nessa instancia.
        /// </summary>
        private SequenceType _type;

		/// <summary>
		/// MYSQL calls a stored procedure by sequence name; COMPUTED increments a column in place.
		/// </summary>
		private enum SequenceType
		{
			MYSQL = 0,
            COMPUTED = 1
		}

		/// <summary>
		/// Construtor.
		/// </summary>
		/// <param name="name">Nome da tabela da sequência.</param>
		public MySqlSequence(String name)
		{
			_sequenceName = name;
			_type = SequenceType.MYSQL;
		}
        /// <summary>
        /// Construtor.
        /// </summary>
        /// <param name="tableName">Nome da tabela da sequência.</param>
        /// <param name="fieldName">Nome do campo da tabela da sequência.</param>
        public MySqlSequence(String tableName, String fieldName)
        {
            _sequenceName = tableName;
            _fieldName = fieldName;
            _type = SequenceType.COMPUTED;
        }

		/// <summary>
		/// Implementação de <see cref="ISequence.GetNextValue()"/>
		/// </summary>
		/// <remarks>Chama o método <see cref="ISequence.GetNextValue(System.Data.Common.DbConnection)"/>.</remarks>
		public Int64 GetNextValue()
		{
            Int64 currValue = 0;
			// Uses the wrapper's default connection; the wrapper is disposed when the value is
			// returned.
			using (ConnectionWrapper dbWrapper = new ConnectionWrapper())
			{
				currValue = GetNextValue(dbWrapper.Connection);
			}
			return currValue;
		}

        /// <summary>
        /// Implementação de <see cref="ISequence.GetNextValue(string)"/>
        /// </summary>
        /// <remarks>Chama o método <see cref="ISequence.GetNextValue(System.Data.Common.DbConnection)"/>.</remarks>
        public Int64 GetNextValue(string connStringName)
        {
            Int64 currValue = 0;
            using (ConnectionWrapper dbWrapper = new ConnectionWrapper(connStringName))
            {
                currValue = GetNextValue(dbWrapper.Connection);
            }
            return currValue;
        }

        /// <summary>
		/// Implementação de <see cref="ISequence.GetNextValue(ISqlWrapper)"/>
		/// </summary>
		public Int64 GetNextValue(ISqlWrapper wrapper)
		{
			return GetNextValue( wrapper.Connection);
		}

		/// <summary>
		/// Implementação de <see cref="ISequence.GetNextValue(System.Data.Common.DbConnection)"/>
		/// </summary>
		public Int64 GetNextValue(System.Data.Common.DbConnection connection)
		{
			String commandText;
			Int64 newValue = 0;
			// This wrapper is disposed in the finally block below, whatever connection the caller
			// passed in.
			ConnectionWrapper connWrapper = new ConnectionWrapper(connection);
			try
			{
				switch (_type)
				{
					case SequenceType.MYSQL:
						commandText = "CALL proc_SEQ_NextValue(@sequenceName);";
						break;
					default:
						// The user variable captures the old value while UPDATE stores old+1, so a
						// field holding 41 becomes 42 and 41 is returned. Every row of the table
						// is incremented.
						commandText = string.Format("SET @NEXT=0; UPDATE `{0}` SET `{1}` = (@NEXT := `{1}`) + 1; SELECT @NEXT;", EscapeIdentifier(this._sequenceName), EscapeIdentifier(this._fieldName));
						break;
				}
				// The as-cast yields null for a non-MySQL connection.
				using (MySqlCommand cmd = new MySqlCommand(commandText, connWrapper.Connection as MySqlConnection))
				{
					if (_type == SequenceType.MYSQL)
					{
						cmd.Parameters.AddWithValue("@sequenceName", this._sequenceName);
					}
					// The unboxing cast needs the scalar to be exactly a boxed Int64; null or
					// another numeric type throws.
					newValue = (long)cmd.ExecuteScalar();
				}
			}
			finally
			{
				if (connWrapper != null) connWrapper.Dispose();
			}

			return newValue;
		}

		/// <summary>
		/// Protege um nome de tabela ou campo para uso entre crases.
		/// </summary>
		private static String EscapeIdentifier(String identifier)
		{
			// Doubling a backtick keeps the name inside its quoting, so a`b becomes a``b.
			return identifier == null ? null : identifier.Replace("`", "``");
		}

	}
}
