using System.Data.Common;

namespace Telnotra.Data.Wrappers
{
	/// <summary>
	/// A connection and, when there is one, the transaction that commands run in.
	/// </summary>
	public interface ISqlWrapper
	{
		/// <summary>
		/// The connection.
		/// </summary>
		DbConnection Connection { get; }

		/// <summary>
		/// The transaction, or null.
		/// </summary>
		DbTransaction Transaction { get; }
	}
}
