/*
 * Exceptions for failed Atlas responses that map the numeric code onto AtlasError, with undefined
 * codes becoming UnknownError.
 */
using System;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;

namespace SelneTia.CyleBex.Integration.Atlas
{
    public class AtlasResponseException<TData> : AtlasResponseException where TData : IErrorableData
    {
        /// <summary>
        /// The type name is appended before reaching the base, so ErrorMessage also carries the " :
        /// " suffix.
        /// </summary>
        public AtlasResponseException(string message, int code)
            : base(message + " : " + typeof(TData), code)
        {
        }
    }

    public class AtlasResponseException : Exception
    {
        public readonly string ErrorMessage;
        public readonly AtlasError Error;

        /// <summary>
        /// The exception text is the code and message joined without a separator: 404 and "Not
        /// found" give "404Not found".
        /// </summary>
        public AtlasResponseException(string message, int code)
            : base(code + message)
        {
            this.Error = Enum.IsDefined(typeof(AtlasError), code) ? (AtlasError)code : AtlasError.UnknownError;
            this.ErrorMessage = message;
        }
    }
}
