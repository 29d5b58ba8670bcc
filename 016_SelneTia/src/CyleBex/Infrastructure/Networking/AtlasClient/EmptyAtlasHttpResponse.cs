/*
 * Atlas responses with no body to parse. Only the error headers are checked, and any body is
 * treated as valid.
 */
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient
{
    public class EmptyAtlasHttpResponse : AtlasHttpResponse
    {
        public override void Validate()
        {
            Validate(this, Headers);
        }

        public override void Read(string data)
        {
            IsValid = true;
        }
    }

    /// <summary>
    /// Adds only a type parameter, so each request type gets its own closed RestConnection type and
    /// its own URL in RegisterUrls.
    /// </summary>
    public class EmptyAtlasHttpResponse<TRequest> : EmptyAtlasHttpResponse where TRequest : HttpRequest
    {
    }
}
