/*
 * Untyped base for Atlas responses. Its static Validate turns server error headers into an
 * AtlasException, while its own Validate and Read overrides do nothing.
 */
using System;
using System.Collections.Generic;
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Networking.RestClient;
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient
{
    public class AtlasHttpResponse : JsonResponse
    {
        private const string ErrorCodeHeaderName = "PM_ERROR_CODE";
        private const string ErrorMessageHeaderName = "PM_ERROR_MESSAGE";

        public AtlasHttpResponse(){}

        /// <summary>
        /// Throws only when both error headers are present. The code goes through Convert.ToInt32,
        /// so a header value of "4" becomes AtlasError 4. A message that is not a string becomes
        /// null.
        /// </summary>
        internal static void Validate(HttpResponse response, IDictionary<string, object> headers)
        {
            if (headers.ContainsKey(ErrorCodeHeaderName) && headers.ContainsKey(ErrorMessageHeaderName))
            {
                throw new AtlasException(response, headers[ErrorMessageHeaderName] as string, (AtlasError)Convert.ToInt32(headers[ErrorCodeHeaderName]));
            }
        }

        public override void Validate() {}
        public override void Read(string data) {}
    }
}
