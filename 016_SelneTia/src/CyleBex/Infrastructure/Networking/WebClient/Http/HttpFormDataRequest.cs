using UnityEngine.Networking;

namespace SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http
{
    /// <summary>
    /// Request whose parameters are the fields of FormData: posted as a form, or added to the
    /// query string of a GET.
    /// </summary>
    public class HttpFormDataRequest : HttpRequest
    {
        private readonly UrlVariables _formData = new UrlVariables();

        public UrlVariables FormData
        {
            get { return _formData; }
        }

        public override UnityWebRequest Execute(string url, string method, bool isNoCache)
        {
            if (method == HttpVerbs.Get)
            {
                // Fields go after any query the URL already has, e.g. "/a?x=1" gives "/a?x=1&b=2".
                var query = FormData.ToString();
                if (query.Length > 0)
                {
                    url += (url.Contains("?") ? "&" : "?") + query;
                }
                return base.Execute(url, method, isNoCache);
            }

            var request = UnityWebRequest.Post(url, FormData.ToWWWForm());
            request.method = method;
            return Prepare(request, isNoCache);
        }
    }
}
