/*
 * HTTP method names as constants, one for each verb of the REST connection factory.
 */
namespace SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http
{
    internal static class HttpVerbs
    {
        public const string Get = "GET";
        public const string Post = "POST";
        public const string Create = "CREATE";
        public const string Put = "PUT";
        public const string Delete = "DELETE";
    }
}
