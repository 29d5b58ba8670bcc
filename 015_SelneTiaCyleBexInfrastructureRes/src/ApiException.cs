/*
 * Turns an error response body into a typed error object and stores it on both this class and the
 * base exception.
 */
using CodeTitans.JSon;
using System;

namespace SelneTia.CyleBex.Infrastructure.Rest {
    public class ApiException<TError> : ApiException
        where TError : class, IJSonReadable, new() {

        public TError   ErrorContent { get; private set; }

        public ApiException(int errorCode, string message, string content) : base(errorCode, message) {
            try {
                ErrorContent    = JSon.ToObject<TError>(new JSonReader().ReadAsJSonObject(content));
                base.ErrorContent = ErrorContent;
            } catch(Exception) {
                // On any parse failure, the typed ErrorContent stays null and the base gets the
                // raw body behind a marker.
                base.ErrorContent = "Invalid Json: " + content;
            }
        }
    }
}
