namespace Telnotra.Data.Queries
{
	/// <summary>
	/// Text sort options.
	/// </summary>
	public enum SqlSortOptions
	{
	}
}
