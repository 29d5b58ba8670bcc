/*
 * Keeps a map from offer ID to the CRM item that is waiting for that offer to be consumed.
 * WaitForConsumption registers an item under its offer ID, ConsumeOffer takes it out and
 * force-closes it, and CancelWaiting takes it out without closing it. Every read and write of the
 * map happens under a lock on the map itself. The single-ID ConsumeOffer calls ForcedClosed after
 * releasing the lock, while the overload by type calls it while still holding the lock.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Crm.Impl.Items;

// ReSharper disable once CheckNamespace
namespace SelneTia.CyleBex.Domains.Crm
{
    public class CrmOfferConsumerExtension
    {
        private readonly Dictionary<string, ICrmItem> _waitActions = new Dictionary<string, ICrmItem>(); 

        /// <summary>
        /// A null, empty or unknown ID does nothing. A waiting item that is not a CrmItem is
        /// removed but not closed.
        /// </summary>
        public void ConsumeOffer(string offerId)
        {
            if (string.IsNullOrEmpty(offerId))
            {
                return;
            }
            ICrmItem crm = null;

            lock (_waitActions)
            {
                if (_waitActions.TryGetValue(offerId, out crm))
                {
                    _waitActions.Remove(offerId);   
                }
            }

            if (crm is CrmItem)
            {
                ((CrmItem)crm).ForcedClosed();
            }
        }

        /// <summary>
        /// Force-closes every waiting item of the given delivery type. Keys are collected first
        /// because the dictionary cannot change while it is being enumerated. Only the promise of
        /// the last CrmItem closed, in enumeration order, is returned, and null is returned when
        /// nothing matched.
        /// </summary>
        public IPromise ConsumeOffer(CrmDeliveryType type)
        {
            IPromise promise = null;
            lock (_waitActions)
            {
                var removes = new List<string>();
                foreach (var pair in _waitActions)
                {
                    if (pair.Value.DeliveryMethod.Type == type)
                    {
                        removes.Add(pair.Key);
                    }
                }

                foreach (var offerId in removes)
                {
                    var item = _waitActions[offerId] as CrmItem;
                    if (item != null)
                    {
                        promise = item.ForcedClosed();
                    }
                    _waitActions.Remove(offerId);
                }
                
            }
            return promise;
        }

        [Obsolete("This method will be removed shortly as the offer id is within the item")]
        public void WaitForConsumption(string offerId, ICrmItem item)
        {
            WaitForConsumption(item);
        }

        /// <summary>
        /// Items with a null or empty OfferId are ignored.
        /// </summary>
        public void WaitForConsumption(ICrmItem item)
        {
            if (string.IsNullOrEmpty(item.OfferId))
            {
                return;
            }
            lock (_waitActions)
            {
                // Overwrites any item already waiting for the same offer, so only the newest one
                // will be closed.
                _waitActions[item.OfferId] = item;  
            }
        }

        public void CancelWaiting(string offerId)
        {
            if (string.IsNullOrEmpty(offerId))
            {
                return;
            }
            lock (_waitActions)
            {
                _waitActions.Remove(offerId);
            }
        }

        /// <summary>
        /// Selects items the same way as ConsumeOffer by type, but drops them without closing them.
        /// </summary>
        public void CancelWaiting(CrmDeliveryType type)
        {
            lock (_waitActions)
            {
                var removes = new List<string>();
                foreach (var pair in _waitActions)
                {
                    if (pair.Value.DeliveryMethod.Type == type)
                    {
                        removes.Add(pair.Key);
                    }
                }

                foreach (var offerId in removes)
                {
                    _waitActions.Remove(offerId);
                }
                
            }
        }
    }
}
