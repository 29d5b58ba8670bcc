/*
 * Builds a `UnityWebRequest` that carries the JSON text from `GetData` as a UTF-8 body labelled
 * application/json. A GET is built by the base class unchanged.
 */
using System.Text;
using UnityEngine.Networking;

namespace SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http
{
    /// <summary>
    /// Request whose body is the JSON text that GetData gives; a GET sends no body.
    /// </summary>
    public abstract class HttpJsonRequest : HttpRequest
    {
        private const string JsonContentType = "application/json";

        public abstract string GetData();

        public override UnityWebRequest Execute(string url, string method, bool isNoCache)
        {
            // GET goes through the base build, so `GetData` is not called at all for it.
            if (method == HttpVerbs.Get)
            {
                return base.Execute(url, method, isNoCache);
            }

            // A null from `GetData` becomes an empty body rather than an error.
            var body = new UploadHandlerRaw(Encoding.UTF8.GetBytes(GetData() ?? string.Empty));
            body.contentType = JsonContentType;
            var request = new UnityWebRequest(url, method, new DownloadHandlerBuffer(), body);
            request.SetRequestHeader("Content-Type", JsonContentType);
            // The base class's `Prepare` finishes the request with the no-cache flag.
            return Prepare(request, isNoCache);
        }
    }
}
