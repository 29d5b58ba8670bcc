/*
 * Holds the settings that CrmManager and CrmStore read once, when they are built: queue size and
 * interval, the initial enabled flag, an optional expiration and the collaborators items call.
 */
namespace SelneTia.CyleBex.Domain.Crm
{
    public class CrmConfiguration
    {
        private const int DefaultInterval = 1;
        private const int DefaultQueueLimit = 30;

        public CrmConfiguration()
        {
            Interval = DefaultInterval;
            QueueLimit = DefaultQueueLimit;
            IsEnabled = true;
        }

        public int Interval { get; set; }
        public int QueueLimit { get; set; }
        public bool IsEnabled { get; set; }
        /// <summary>
        /// When set, the manager copies it into the static CrmItem.DefaultExpiration; when null,
        /// that default stays unchanged.
        /// </summary>
        public int? AvailableFor { get; set; }
        public ICrmAssetsDownloader AssetDownloader { get; set; }
        public ICrmActionLogger ActionLogger { get; set; }
        public ICrmDeferredCall DeferredCall { get; set; }
    }
}
