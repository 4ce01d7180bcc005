using System;
using System.Data.Common;
using Telnotra.Data.Wrappers;

namespace Telnotra.Data
{
	/// <summary>
	/// A sequence of values kept by the database.
	/// </summary>
	public interface ISequence
	{
		/// <summary>
		/// The next value, on the default connection.
		/// </summary>
		Int64 GetNextValue();

		/// <summary>
		/// The next value, on the connection string named <paramref name="connStringName"/>.
		/// </summary>
		Int64 GetNextValue(string connStringName);

		/// <summary>
		/// The next value, on the wrapper's connection.
		/// </summary>
		Int64 GetNextValue(ISqlWrapper wrapper);

		/// <summary>
		/// The next value, on the given connection.
		/// </summary>
		Int64 GetNextValue(DbConnection connection);
	}
}
