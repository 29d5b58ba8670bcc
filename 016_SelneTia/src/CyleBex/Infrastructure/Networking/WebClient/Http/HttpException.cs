using System;

namespace SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http
{
    /// <summary>
    /// A request that failed: no answer, an error status, or a body that could not be used. The
    /// response holds what is known of the answer.
    /// </summary>
    public class HttpException : Exception
    {
        public HttpException(HttpResponse response, string message) : base(message)
        {
            Response = response;
            IsTransient = true;
        }

        /// <summary>
        /// isTransient false marks a failure that sending the same request again cannot mend, such
        /// as a body that does not parse.
        /// </summary>
        public HttpException(HttpResponse response, Exception innerException, bool isTransient = true)
            : base(innerException == null ? null : innerException.Message, innerException)
        {
            Response = response;
            IsTransient = isTransient;
        }

        public HttpResponse Response { get; private set; }

        public bool IsTransient { get; private set; }
    }
}
