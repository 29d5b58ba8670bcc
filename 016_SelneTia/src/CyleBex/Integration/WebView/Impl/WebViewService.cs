/*
 * Provides an IWebViewService whose members do no work. The constructor ignores its argument,
 * Preload and Show return a new promise on each call, and Close and the scheme and page-property
 * methods have empty bodies. WebViewServiceMessage is a plain holder for a message's path,
 * arguments, scheme and raw text.
 */
namespace SelneTia.CyleBex.Integration.WebView.Impl
{
    using System.Collections.Generic;
    using Core.Promises;
    using Core.Types;

    internal class WebViewService : IWebViewService
    {
        public WebViewService(object webView)
        {

        }

        /// <summary>
        /// Keeps its default value, since nothing in this class sets it.
        /// </summary>
        public WebViewServiceState ServiceState { get; private set; }
        public bool IsCloseOnClickEnabled { get; set; }
        
        public IPromise Preload(string url)
        {
            return new Promise();
        }

        public IPromise<IWebViewServiceMessage> Show(string url = null, IRect frame = null)
        {
            return new Promise<IWebViewServiceMessage>();
        }

        public void Close()
        {

        }

        public void AddUrlScheme(string scheme)
        {
            
        }

        public void RemoveUrlScheme(string scheme)
        {

        }


        public void SetPageProperty(string key, object value)
        {
            
        }
    }

    internal class WebViewServiceMessage : IWebViewServiceMessage
    {
        public WebViewServiceMessage()
        {
        }

        public string Path { get; set; }
        public Dictionary<string, string> Arguments { get; set; }
        public string Scheme { get; set; }
        public string RawMessage { get; set; }
    }
}
