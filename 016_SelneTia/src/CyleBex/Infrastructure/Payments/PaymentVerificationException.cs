/*
 * Exception for a failed payment check, carrying a numeric code and the transaction it concerns.
 */
using System;

namespace SelneTia.CyleBex.Infrastructure.Payments
{
	public class PaymentVerificationException : Exception
	{
		public uint ErrorCode { get; private set; }
		public string TransactionId { get; private set; }

		public PaymentVerificationException(string message, uint errorCode, string transactionId)
			: base(message)
		{
			ErrorCode = errorCode;
			TransactionId = transactionId;
		}

		/// <summary>
		/// Reuses the inner exception's message and leaves ErrorCode at 0.
		/// </summary>
		public PaymentVerificationException(Exception innerException, string transactionId)
			: base(innerException.Message, innerException)
		{
			TransactionId = transactionId;
		}
	}
}
