/*
 * Web view control: preload a URL, show it in an optional frame, or close it. Showing resolves
 * with a message split into path, arguments, scheme and raw text, and page properties and
 * close-on-click are set separately.
 */
namespace SelneTia.CyleBex.Integration.WebView
{
    using System.Collections.Generic;
    using SelneTia.CyleBex.Core.Promises;
    using SelneTia.CyleBex.Core.Types;
    using SelneTia.CyleBex.DataContracts;

    public interface IWebViewService
    {
        IPromise Preload(string url);
        IPromise<IWebViewServiceMessage> Show(string url = null, IRect frame = null);
        void Close();
        void SetPageProperty(string key, object value);
        bool IsCloseOnClickEnabled { get; set; }
    }

    public interface IWebViewServiceMessage
    {
        string Path { get; }
        Dictionary<string, string> Arguments { get; }
        string Scheme { get; }
        string RawMessage { get; }
    }
}
