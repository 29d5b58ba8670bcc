/*
 * Owns the three CRM collections (queue, banners and tiles) and the master enabled flag. All three
 * start with the configuration's IsEnabled value and share one deferred-call service, and setting
 * IsEnabled here pushes the same value to each of them.
 */
using System;

namespace SelneTia.CyleBex.Domain.Crm.Impl.Collections
{
    internal class CrmStore
    {
        private bool _isEnabled;

        public CrmStore(CrmConfiguration configuration)
        {
            if (configuration.DeferredCall == null)
            {
                throw new ArgumentException("Crm deferred call can't be null.");
            }

            _isEnabled = configuration.IsEnabled;
            Queue = new CrmQueue(configuration.QueueLimit, configuration.Interval, _isEnabled, configuration.DeferredCall);
            BannersCollection = new CrmBannersCollection(_isEnabled, configuration.DeferredCall);
            TilesCollection = new CrmTilesCollection(_isEnabled, configuration.DeferredCall);
        }

        public ICrmCollection Queue { get; private set; }
        public CrmBannersCollection BannersCollection { get; private set; }
        public ICrmCollection TilesCollection { get; private set; }

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                // The collections are updated one after another, queue first; banners and tiles
                // show or expire their suspended items during their own setter call.
                _isEnabled = value;
                Queue.IsEnabled = _isEnabled;
                BannersCollection.IsEnabled = _isEnabled;
                TilesCollection.IsEnabled = _isEnabled;
            }
        }
    }
}
