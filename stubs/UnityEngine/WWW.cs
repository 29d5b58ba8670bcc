// Stand-in for UnityEngine.WWW (Unity engine): a download through UnityWebRequest; a coroutine yielding it waits until it is done.
using System;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace UnityEngine
{
    /// <summary>
    /// Unity's WWW can also post a WWWForm or raw data with headers, and offers texture and url.
    /// This stub only sends a GET for a URL, or an asset bundle request through
    /// LoadFromCacheOrDownload, so nothing here can post a WWWForm.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly UnityWebRequest _request;

        public WWW(string url)
        {
            _request = UnityWebRequest.Get(url);
            _request.Send();
        }

        private WWW(UnityWebRequest request)
        {
            _request = request;
            _request.Send();
        }

        // From the cache when that version is there, else downloaded into it.
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash)
        {
            return new WWW(UnityWebRequest.GetAssetBundle(url, hash, 0u));
        }

        public static string UnEscapeURL(string s)
        {
            return Uri.UnescapeDataString(s.Replace('+', ' '));
        }

        public override bool keepWaiting
        {
            get { return !_request.isDone; }
        }

        public bool isDone
        {
            get { return _request.isDone; }
        }

        public float progress
        {
            get { return _request.downloadProgress; }
        }

        // Null when the download went well; an HTTP error status counts as an error, as in Unity.
        public string error
        {
            get
            {
                if (!_request.isDone)
                {
                    return null;
                }
                return string.IsNullOrEmpty(_request.error) ? null : _request.error;
            }
        }

        public byte[] bytes
        {
            get
            {
                DownloadHandler handler = _request.downloadHandler;
                return _request.isDone && handler != null ? handler.data : new byte[0];
            }
        }

        public string text
        {
            get
            {
                DownloadHandler handler = _request.downloadHandler;
                return _request.isDone && handler != null ? handler.text ?? string.Empty : string.Empty;
            }
        }

        public AssetBundle assetBundle
        {
            get
            {
                DownloadHandlerAssetBundle handler = _request.downloadHandler as DownloadHandlerAssetBundle;
                if (handler != null)
                {
                    return handler.assetBundle;
                }
                byte[] data = bytes;
                return data.Length > 0 ? AssetBundle.Open(Caching.BundleName(_request.url), data) : null;
            }
        }

        // Includes "STATUS", the status line, as Unity's does.
        public Dictionary<string, string> responseHeaders
        {
            get
            {
                Dictionary<string, string> headers = new Dictionary<string, string>();
                if (!_request.isDone)
                {
                    return headers;
                }
                Dictionary<string, string> received = _request.GetResponseHeaders();
                if (received != null)
                {
                    foreach (KeyValuePair<string, string> header in received)
                    {
                        headers[header.Key.ToUpperInvariant()] = header.Value;
                    }
                }
                if (_request.responseCode > 0)
                {
                    headers["STATUS"] = "HTTP/1.1 " + _request.responseCode;
                }
                return headers;
            }
        }

        public void Dispose()
        {
            _request.Dispose();
        }
    }
}
