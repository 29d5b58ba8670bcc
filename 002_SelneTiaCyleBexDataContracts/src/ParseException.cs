using System;

namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// This exception is thrown in case of parsing error when some data contract is parsed.
    /// For example, if there's no required parameter, etc.
    /// </summary>
    public class ParseException : Exception
    {
        public readonly string Type;
        public readonly string Json;
        private string msg;

        /// <summary>
        /// Keeps the contract type name and raw JSON so a failure can be traced to its input.
        /// </summary>
        public ParseException(Exception ex, string type, string json)
            : base("Unable to parse data contract", ex)
        {
            Type = type;
            Json = json;
        }

        /// <summary>
        /// Builds the message once and caches it. Reading it requires a non-null inner exception,
        /// since its message is appended.
        /// </summary>
        public override string Message
        {
            get
            {
                if (msg == null)
                    msg = base.Message + " of type: " + Type + " with " + InnerException.Message;
                return msg;
            }
        }
    }
}
