// Stands in for CodeTitans.JSon (JSON library): the exception for JSON text that cannot be read.
using System;

namespace CodeTitans.JSon
{
	/// <summary>
	/// Thrown for malformed JSON text, and by readers for a value they do not accept.
	/// </summary>
	public class JSonException : Exception
	{
		public JSonException(string message) : base(message)
		{
		}

		public JSonException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
