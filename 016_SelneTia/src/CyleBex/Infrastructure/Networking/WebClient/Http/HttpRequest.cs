using UnityEngine.Networking;

namespace SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http
{
    /// <summary>
    /// Base of every request: builds the UnityWebRequest that a connection sends. Subclasses give
    /// the body (form fields or JSON); the timeout and the tracking object are shared settings.
    /// </summary>
    public abstract class HttpRequest
    {
        /// <summary>
        /// Makes the object that follows one request from send to answer, such as a New Relic
        /// timer; the connection hands it back on the response as CustomTrackingObject.
        /// </summary>
        public delegate object AttachCustomTrackingObject();

        /// <summary>
        /// Null attaches nothing.
        /// </summary>
        public static AttachCustomTrackingObject CreateTrackingObject;

        /// <summary>
        /// Seconds before any request is given up; 0 waits for ever.
        /// </summary>
        public static int GlobalTimeoutSeconds = 15;

        /// <summary>
        /// A post sends the body; otherwise a GET is built.
        /// </summary>
        public virtual UnityWebRequest Execute(string url, bool isPost, bool isNoCache)
        {
            return Execute(url, isPost ? HttpVerbs.Post : HttpVerbs.Get, isNoCache);
        }

        /// <summary>
        /// A request with no body; subclasses that carry one build their own.
        /// </summary>
        public virtual UnityWebRequest Execute(string url, string method, bool isNoCache)
        {
            return Prepare(new UnityWebRequest(url, method, new DownloadHandlerBuffer(), null), isNoCache);
        }

        /// <summary>
        /// Applies the shared timeout, and asks every cache on the way to let the request through
        /// when isNoCache is set.
        /// </summary>
        protected static UnityWebRequest Prepare(UnityWebRequest request, bool isNoCache)
        {
            request.timeout = GlobalTimeoutSeconds;
            if (isNoCache)
            {
                request.SetRequestHeader("Cache-Control", "no-cache");
            }
            return request;
        }
    }
}
