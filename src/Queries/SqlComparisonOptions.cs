using System;

namespace Telnotra.Data.Queries
{
	/// <summary>
	/// Text comparison options; they can be combined.
	/// </summary>
	[Flags]
	public enum SqlComparisonOptions
	{
		Case_Sensitive = 1,
		Accent_Sensitive = 2
	}
}
