/*
 * Signals failed receipt verification, carrying either a numeric error code or a wrapped exception
 * whose message it reuses.
 */
using System;

namespace SelneTia.CyleBex.Infrastructure.Payments {
	
	public class ReceiptVerificationException : Exception
	{
		public ReceiptVerificationException(string message, UInt32 errorCode) : base(message) {
			ErrorCode = errorCode;
		}

		/// <summary>
		/// ErrorCode is never set here, so it stays zero.
		/// </summary>
		public ReceiptVerificationException(Exception innerException) : base(innerException.Message, innerException) {}
	
		public UInt32 ErrorCode { get; private set; }
	}
}
