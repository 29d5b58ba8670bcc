/*
 * Exception for an alias that names an unknown anchor; each constructor only passes its arguments
 * on to YamlException.
 */
using System;

namespace YamlDotNet.Core
{
	/// <summary>
	/// The exception that is thrown when aliasing an anchor that doesn't exist.
	/// </summary>
	/// <remarks>
	/// If this exception is serializable, it should contain the information necessary to satisfy the serialization requirements (section 8.2 of the CLI standard).
	/// </remarks>
	[Serializable]
	public class AnchorNotFoundException : YamlException
	{
		public AnchorNotFoundException()
		{
		}

		public AnchorNotFoundException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// The two Mark values record where the failing alias starts and ends in the input.
		/// </summary>
		public AnchorNotFoundException(Mark start, Mark end, string message)
			: base(start, end, message)
		{
		}

		public AnchorNotFoundException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
