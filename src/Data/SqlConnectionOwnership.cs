namespace Telnotra.Data
{
	/// <summary>
	/// Who closes a reader's connection: the reader itself (Internal) or the caller that passed it (External).
	/// </summary>
	public enum SqlConnectionOwnership
	{
		Internal,
		External
	}
}
