/*
 * Defines an exception that carries a PaymentError value along with its message and optional inner
 * exception.
 */
using System;

namespace SelneTia.CyleBex.Integration.Payments
{
    public class PaymentException : Exception
    {
        public PaymentException(PaymentError error, string message, Exception inner = null)
            : base(message, inner)
        {
            Error = error;
        }

        /// <summary>
        /// Assigned only by the constructor.
        /// </summary>
        public PaymentError Error { get; private set; }
    }
}
