using System.Data;
using System.Data.Common;
using Telnotra.Configuration;
using Telnotra.Data.Wrappers;

namespace Telnotra.Data
{
	/// <summary>
	/// Hands calls to the helper of the configured provider.
	/// </summary>
	public static class SqlHelper
	{
		/// <summary>
		/// See <see cref="ISqlHelper.ExecuteReader(ISqlWrapper, CommandType, string, int, DbParameter[])"/>.
		/// </summary>
		public static DbDataReader ExecuteReader(ISqlWrapper wrapper,
		                                         CommandType commandType,
		                                         string commandText,
		                                         int commandTimeout = 0,
		                                         params DbParameter[] commandParameters)
		{
			ISqlHelper helper = TelnotraDataSectionHandler.Current.Provider.CreateHelper();
			return helper.ExecuteReader(wrapper, commandType, commandText, commandTimeout, commandParameters);
		}
	}
}
