/*
 * An exception carrying a message and inner cause that only this assembly can construct.
 */
namespace SelneTia.CyleBex.Core
{
    using System;

    public class OperationAbortedException : Exception
    {
        internal OperationAbortedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
