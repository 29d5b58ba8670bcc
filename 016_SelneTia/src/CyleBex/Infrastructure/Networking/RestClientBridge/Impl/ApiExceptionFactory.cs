/*
 * Turns a failed request's exception into an API error. Anything that is not an HttpException
 * carrying a response is returned unchanged. A 422 status becomes a typed ApiException<TError>
 * holding the response's raw data, and any other status becomes a plain ApiException with the
 * status code and URL.
 */
using System;
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;
using CodeTitans.JSon;
using SelneTia.CyleBex.Infrastructure.Rest;

namespace SelneTia.CyleBex.Infrastructure.Networking.RestClientBridge.Impl
{
    static class ApiExceptionFactory
    {
        public static Exception Create<TError>(Exception ex)
            where TError : class, IJSonReadable, new()
        {
            if (!(ex is HttpException e) || e.Response == null)
            {
                return ex;
            }

            Exception exception;
            if (e.Response.HttpStatus == 422) // HttpStatusCode.UnprocessableEntity
            {
                exception = new ApiException<TError>((int) e.Response.HttpStatus,
                    "Validation Error: " + e.Response.Url + " when creating: " + typeof(TError),
                    e.Response.RawData);
            }
            else
            {
                exception = new ApiException((int) e.Response.HttpStatus,
                    "Http Error: " + e.Response.Url);
            }

            return exception;
        }
    }
}
