using System;
using System.Data.Common;
using Telnotra.Configuration;

namespace Telnotra.Data.Wrappers
{
	/// <summary>
	/// Holds a connection, and the transaction that its caller sets; frees on Dispose only the
	/// connection that it opened itself.
	/// </summary>
	public class ConnectionWrapper : ISqlWrapper, IDisposable
	{
		private readonly bool _ownsConnection;

		/// <summary>
		/// Opens the default connection through the configured provider.
		/// </summary>
		public ConnectionWrapper()
		{
			Connection = TelnotraDataSectionHandler.Current.Provider.CreateConnection();
			_ownsConnection = true;
		}

		/// <summary>
		/// Opens the connection named <paramref name="connectionStringName"/> through the configured provider.
		/// </summary>
		public ConnectionWrapper(string connectionStringName)
		{
			Connection = TelnotraDataSectionHandler.Current.Provider.CreateConnection(connectionStringName);
			_ownsConnection = true;
		}

		/// <summary>
		/// Wraps a connection that the caller owns.
		/// </summary>
		public ConnectionWrapper(DbConnection connection)
		{
			Connection = connection;
		}

		/// <summary>
		/// The connection.
		/// </summary>
		public DbConnection Connection { get; private set; }

		/// <summary>
		/// The transaction that the commands run in, or null.
		/// </summary>
		public DbTransaction Transaction { get; set; }

		/// <summary>
		/// Frees, through the provider, the connection that this wrapper opened.
		/// </summary>
		public void Dispose()
		{
			if (_ownsConnection)
			{
				TelnotraDataSectionHandler.Current.Provider.FreeConnection(Connection, true);
			}
		}
	}
}
