/*
 * Builds the queue, banner and tile collections from one configuration, sharing its deferred call
 * and enabled flag. IsEnabled and CheckItemsWithoutListeners fan out to all three collections.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Domains.Crm.Impl.Items;

namespace SelneTia.CyleBex.Domains.Crm.Impl.Collections
{
    internal class CrmStore
    {
        public ICrmCollection Queue { get; private set; }

        public CrmBannersCollection BannersCollection { get; private set; }

        public ICrmCollection TilesCollection { get; private set; }

        private bool _isEnabled;

        public CrmStore(CrmConfiguration configuration)
        {
            // Checked before any collection is built, since all three schedule through it.
            if (configuration.DeferredCall == null)
            {
                throw new ArgumentException("Crm deferred call can't be null.");
            }
            
            _isEnabled = configuration.IsEnabled;

            Queue = new CrmQueue(configuration.QueueLimit,
                                 configuration.Interval,
                                 _isEnabled,
                                 configuration.DeferredCall);

            BannersCollection = new CrmBannersCollection(_isEnabled, configuration.DeferredCall);
            TilesCollection = new CrmTilesCollection(_isEnabled, configuration.DeferredCall);
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                // Each collection reacts on enabling by showing or expiring its pending items, in
                // the order queue, banners, then tiles.
                _isEnabled = value;
                Queue.IsEnabled = _isEnabled;
                BannersCollection.IsEnabled = _isEnabled;
                TilesCollection.IsEnabled = _isEnabled;
            }
        }

        public void CheckItemsWithoutListeners()
        {
            Queue.CheckItemsWithoutListeners();
            BannersCollection.CheckItemsWithoutListeners();
            TilesCollection.CheckItemsWithoutListeners();
        }
    }
}
