using System;

namespace SelneTia.CyleBex.Infrastructure.Rest {
    /// <summary>
    /// A failed REST call: the HTTP status (or the code the caller chose, such as 400 for a missing
    /// parameter) and, once set, whatever error content came with it.
    /// </summary>
    public class ApiException : Exception {

        public int      ErrorCode { get; private set; }

        public object   ErrorContent { get; protected set; }

        public ApiException(int errorCode, string message) : base(message) {
            ErrorCode   = errorCode;
        }
    }
}
