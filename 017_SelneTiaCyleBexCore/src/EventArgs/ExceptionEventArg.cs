using System;

namespace SelneTia.CyleBex.Core.EventArgs
{
	/// <summary>
	/// Event arguments for when a control encounters an error while operating
	/// </summary>
	public class ExceptionEventArg : System.EventArgs
	{
		/// <summary>
		/// The error that triggered the event; it may be null if none was passed.
		/// </summary>
		public readonly Exception Exception;

		public ExceptionEventArg(Exception exception)
		{
			Exception = exception;
		}
	}
}
