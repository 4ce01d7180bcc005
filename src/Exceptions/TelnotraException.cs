using System;

namespace Telnotra.Exceptions
{
	/// <summary>
	/// An error of the Telnotra framework.
	/// </summary>
	public class TelnotraException : Exception
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="message">The error message.</param>
		public TelnotraException(string message) : base(message)
		{
		}
	}
}
