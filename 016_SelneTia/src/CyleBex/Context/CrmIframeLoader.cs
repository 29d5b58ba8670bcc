/*
 * Preloads a CRM item's iframe popup URL through the web view service and returns its promise; the
 * delivery method is cast, so any other delivery type throws InvalidCastException.
 */
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Crm;
using SelneTia.CyleBex.Integration.WebView;

namespace SelneTia.CyleBex.Context {
    internal class CrmIframeLoader : ICrmIframeLoader {
        private readonly IWebViewService _webViewService;
        public CrmIframeLoader(IWebViewService webViewService) {
            _webViewService = webViewService;
        }

        public IPromise Load(ICrm crm) {
            var pms = (ICrmIframePopupDeliveryMethod)crm.DeliveryMethod;
            return _webViewService.Preload(pms.Url);
        }
    }
}
