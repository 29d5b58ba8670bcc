/*
 * Holds the settings and the helper objects that CrmManager.OnConfiguration copies into the
 * manager. The constructor sets an interval of 1, a queue limit of 30 and enabled to true.
 */
using SelneTia.CyleBex.Domains.Crm.Impl;

namespace SelneTia.CyleBex.Domains.Crm
{
    public class CrmConfiguration
    {
        private const int DefaultInterval = 1;
        private const int DefaultQueueLimit = 30;

        public int Interval { get; set; }

        public int QueueLimit { get; set; }

        public bool IsEnabled { get; set; }

        /// <summary>
        /// Optional. When set, OnConfiguration writes it into the static CrmItem.DefaultExpiration,
        /// which every CrmItem shares.
        /// </summary>
        public int? AvailableFor { get; set; }

        public ICrmAssetsDownloader AssetDownloader { get; set; }

        public ICrmAdsLoader AdsLoader { get; set; }

        public ICrmIframeLoader IframeLoader { get; set; }

        public ICrmActionLogger ActionLogger { get; set; }

        public ICrmDeferredCall DeferredCall { get; set; }

        public CrmConfiguration()
        {
            Interval = DefaultInterval;
            QueueLimit = DefaultQueueLimit;
            IsEnabled = true;
        }
    }
}
