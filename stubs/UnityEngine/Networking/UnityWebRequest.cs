// Stand-in for UnityEngine.Networking.UnityWebRequest (Unity engine): real HTTP through HttpClient (and local files for file:// URLs),
// sent in the background and finished on the main thread: when the frame loop polls, or when the caller asks isDone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        private sealed class Response
        {
            public long Code;
            public string Error;
            public bool NetworkError;
            public byte[] Body;
            public Dictionary<string, string> Headers;
        }

        private static readonly HttpClient _client = new HttpClient(new HttpClientHandler { AutomaticDecompression = DecompressionMethods.All });
        private static readonly List<UnityWebRequest> _inFlight = new List<UnityWebRequest>();

        private readonly Dictionary<string, string> _requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<string, string> _responseHeaders;
        private Task<Response> _task;
        private CancellationTokenSource _cancel;
        private AsyncOperation _operation;
        private bool _isDone;
        private bool _isNetworkError;
        private string _error;
        private long _responseCode;
        private long _received;
        private long _expected = -1;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
            : this(url, method)
        {
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }

        public string method { get; set; }

        // Seconds; 0 for none.
        public int timeout { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        public UploadHandler uploadHandler { get; set; }

        #region Requests

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null);
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            UnityWebRequest request = new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(formData.data));
            foreach (KeyValuePair<string, string> header in formData.headers)
            {
                request.SetRequestHeader(header.Key, header.Value);
            }
            return request;
        }

        public static UnityWebRequest GetAssetBundle(string uri)
        {
            return GetAssetBundle(uri, 0u);
        }

        public static UnityWebRequest GetAssetBundle(string uri, uint crc)
        {
            return new UnityWebRequest(uri, "GET", new DownloadHandlerAssetBundle(uri, crc), null);
        }

        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash)
        {
            return GetAssetBundle(uri, hash, 0u);
        }

        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc)
        {
            return new UnityWebRequest(uri, "GET", new DownloadHandlerAssetBundle(uri, hash, crc), null);
        }

        public static UnityWebRequest GetAssetBundle(string uri, CachedAssetBundle cachedAssetBundle, uint crc)
        {
            return new UnityWebRequest(uri, "GET", new DownloadHandlerAssetBundle(uri, cachedAssetBundle, crc), null);
        }

        #endregion

        #region Headers

        public void SetRequestHeader(string name, string value)
        {
            _requestHeaders[name] = value;
        }

        /// <summary>
        /// Response headers are set only when the request is finished after its whole body has
        /// arrived, and this method does not poll. It gives null until then, whereas Unity makes
        /// headers readable once they are received.
        /// </summary>
        public string GetResponseHeader(string name)
        {
            string value;
            return _responseHeaders != null && _responseHeaders.TryGetValue(name, out value) ? value : null;
        }

        public Dictionary<string, string> GetResponseHeaders()
        {
            Poll();
            return _responseHeaders;
        }

        #endregion

        #region Sending

        public AsyncOperation Send()
        {
            if (_operation != null)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be altered");
            }
            _operation = new AsyncOperation();
            // A download handler that answers from the cache needs no request.
            DownloadHandlerAssetBundle bundleHandler = downloadHandler as DownloadHandlerAssetBundle;
            if (bundleHandler != null && bundleHandler.TryLoadFromCache())
            {
                _responseCode = 200;
                Finish(null);
                return _operation;
            }
            _cancel = new CancellationTokenSource();
            if (timeout > 0)
            {
                _cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            }
            HttpRequestMessage message = Compose();
            string target = url;
            CancellationToken token = _cancel.Token;
            _task = Task.Run(() => Run(target, message, token));
            _inFlight.Add(this);
            return _operation;
        }

        private HttpRequestMessage Compose()
        {
            if (IsLocal(url))
            {
                return null;
            }
            HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), url);
            byte[] body = uploadHandler == null ? null : uploadHandler.data;
            if (body != null)
            {
                message.Content = new ByteArrayContent(body);
                if (!string.IsNullOrEmpty(uploadHandler.contentType))
                {
                    message.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
                }
            }
            foreach (KeyValuePair<string, string> header in _requestHeaders)
            {
                if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value))
                {
                    if (message.Content == null)
                    {
                        message.Content = new ByteArrayContent(new byte[0]);
                    }
                    message.Content.Headers.Remove(header.Key);
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            return message;
        }

        private static bool IsLocal(string address)
        {
            return address.StartsWith("file://", StringComparison.OrdinalIgnoreCase) || address.StartsWith("jar:file://", StringComparison.OrdinalIgnoreCase) || Path.IsPathRooted(address);
        }

        // The file a local address names. An Android package address, jar:file://PACKAGE!/ENTRY,
        // reads the entry from the package unpacked in a folder; the player's own package
        // (Application.dataPath) keeps its assets/ entries in Application.streamingAssetsPath.
        private static string LocalPath(string address)
        {
            if (address.StartsWith("jar:file://", StringComparison.OrdinalIgnoreCase))
            {
                string inner = address.Substring("jar:".Length);
                int separator = inner.IndexOf("!/", StringComparison.Ordinal);
                string package = new Uri(separator < 0 ? inner : inner.Substring(0, separator)).LocalPath;
                string entry = separator < 0 ? string.Empty : inner.Substring(separator + 2);
                if (Path.GetFullPath(package).TrimEnd('/', '\\') == Path.GetFullPath(Application.dataPath).TrimEnd('/', '\\') && entry.StartsWith("assets/", StringComparison.Ordinal))
                {
                    return Path.Combine(Application.streamingAssetsPath, entry.Substring("assets/".Length));
                }
                return Path.Combine(package, entry);
            }
            return address.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(address).LocalPath : address;
        }

        private async Task<Response> Run(string address, HttpRequestMessage message, CancellationToken token)
        {
            Response response = new Response();
            response.Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            try
            {
                if (message == null)
                {
                    response.Body = await File.ReadAllBytesAsync(LocalPath(address), token);
                    response.Code = 200;
                    return response;
                }
                using (HttpResponseMessage reply = await _client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, token))
                {
                    response.Code = (long)reply.StatusCode;
                    foreach (KeyValuePair<string, IEnumerable<string>> header in reply.Headers)
                    {
                        response.Headers[header.Key] = string.Join(", ", header.Value);
                    }
                    foreach (KeyValuePair<string, IEnumerable<string>> header in reply.Content.Headers)
                    {
                        response.Headers[header.Key] = string.Join(", ", header.Value);
                    }
                    Interlocked.Exchange(ref _expected, reply.Content.Headers.ContentLength ?? -1);
                    using (Stream stream = await reply.Content.ReadAsStreamAsync(token))
                    using (MemoryStream body = new MemoryStream())
                    {
                        byte[] buffer = new byte[81920];
                        int read;
                        while ((read = await stream.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
                        {
                            body.Write(buffer, 0, read);
                            Interlocked.Add(ref _received, read);
                        }
                        response.Body = body.ToArray();
                    }
                    if (response.Code >= 400)
                    {
                        response.Error = string.Format("HTTP/{0} {1} {2}", reply.Version, response.Code, reply.ReasonPhrase);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                response.NetworkError = true;
                response.Error = timeout > 0 && !_aborted ? "Request timeout" : "Request aborted";
            }
            catch (Exception e)
            {
                response.NetworkError = true;
                response.Error = e is FileNotFoundException || e is DirectoryNotFoundException ? "Cannot resolve destination host" : "Cannot connect to destination host: " + e.Message;
            }
            return response;
        }

        private volatile bool _aborted;

        public void Abort()
        {
            if (_cancel != null && !_isDone)
            {
                _aborted = true;
                _cancel.Cancel();
            }
        }

        // Called by Engine.Reset: a request still in flight is aborted and never finishes.
        internal static void Reset()
        {
            foreach (UnityWebRequest request in _inFlight.ToArray())
            {
                request.Abort();
            }
            _inFlight.Clear();
        }

        // Called by the frame loop: finishes the requests whose answer has come.
        internal static void PollAll()
        {
            foreach (UnityWebRequest request in _inFlight.ToArray())
            {
                request.Poll();
            }
        }

        private void Poll()
        {
            if (_isDone || _task == null || !_task.IsCompleted)
            {
                return;
            }
            Finish(_task.Result);
        }

        private void Finish(Response response)
        {
            _isDone = true;
            _inFlight.Remove(this);
            if (response != null)
            {
                _responseCode = response.Code;
                _error = response.Error;
                _isNetworkError = response.NetworkError;
                _responseHeaders = response.Headers;
                // An error page is no bundle.
                bool bundleError = downloadHandler is DownloadHandlerAssetBundle && response.Code >= 400;
                if (downloadHandler != null && response.Body != null && !bundleError)
                {
                    downloadHandler.Deliver(response.Body, url);
                }
            }
            _operation.Complete();
        }

        #endregion

        #region State

        public bool isDone
        {
            get
            {
                Poll();
                return _isDone;
            }
        }

        public bool isNetworkError
        {
            get
            {
                Poll();
                return _isNetworkError;
            }
        }

        // The older name of isNetworkError.
        public bool isError
        {
            get { return isNetworkError; }
        }

        public string error
        {
            get
            {
                Poll();
                return _error;
            }
        }

        /// <summary>
        /// The code stays 0 until the whole body has arrived and a poll finishes the request,
        /// whereas Unity reports the status as soon as the response headers come in.
        /// </summary>
        public long responseCode
        {
            get
            {
                Poll();
                return _responseCode;
            }
        }

        public float downloadProgress
        {
            get
            {
                if (isDone)
                {
                    return 1f;
                }
                long expected = Interlocked.Read(ref _expected);
                return expected > 0 ? Mathf.Clamp01((float)Interlocked.Read(ref _received) / expected) : 0f;
            }
        }

        public void Dispose()
        {
            Abort();
            _inFlight.Remove(this);
            if (downloadHandler != null)
            {
                downloadHandler.Dispose();
            }
            if (uploadHandler != null)
            {
                uploadHandler.Dispose();
            }
        }

        #endregion
    }
}
