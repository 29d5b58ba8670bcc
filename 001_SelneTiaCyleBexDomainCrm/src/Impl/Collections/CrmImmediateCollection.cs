/*
 * Implements the shared show-or-suspend logic for collections that display CRMs without queuing.
 * Add waits out the CRM's delay through the deferred-call service, then shows the item if the
 * collection is enabled, or hands it to SuspendFromAdd if not. Re-enabling replays the suspended
 * items and expires those past their expiration time. Subclasses supply the suspended storage,
 * Suspend and Remove, and may override Show and SuspendFromAdd.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Domain.Crm.Impl.Items;

namespace SelneTia.CyleBex.Domain.Crm.Impl.Collections
{
    internal abstract class CrmImmediateCollection : ICrmCollection
    {
        private readonly ICrmDeferredCall _deferredCall;
        private bool _isEnabled;
        protected abstract ICollection<CrmItem> SuspendedItems { get; }
        public abstract void Remove(CrmItem item);
        public abstract void Suspend(CrmItem item);

        protected CrmImmediateCollection(bool isEnabled, ICrmDeferredCall deferredCall)
        {
            _isEnabled = isEnabled;
            _deferredCall = deferredCall;
        }

        public void Add(CrmItem item)
        {
            if (item.DeliveryMethod == null)
            {
                return;
            }

            var crm = item.Crm;

            if (crm.Delay > 0)
            {
                // A delay that reaches or passes the expiration would leave the item stale on
                // arrival, so it expires at once: Delay 5 with Expiration 3 expires now, while
                // Delay 5 with Expiration 10 or 0 shows after 5 seconds.
                if (crm.Expiration == 0 || crm.Delay < crm.Expiration)
                {
                    // The enabled check runs when the timer fires, not at the time of the call.
                    _deferredCall.Execute(TimeSpan.FromSeconds(crm.Delay), () => ShowIfEnabled(item));
                }
                else
                {
                    item.Expire();
                }
            }
            else
            {
                ShowIfEnabled(item);
            }
        }

        private void ShowIfEnabled(CrmItem item)
        {
            if (_isEnabled)
            {
                Show(item);
            }
            else
            {
                SuspendFromAdd(item);
            }
        }

        protected virtual void Show(CrmItem item)
        {
            item.Show();
        }

        protected virtual void SuspendFromAdd(CrmItem item)
        {
            Suspend(item);
        }

        public virtual bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;

                if (!_isEnabled || SuspendedItems.Count == 0)
                {
                    return;
                }

                var currentTime = DateTime.UtcNow;

                // Works on a snapshot, so the loop survives Show or Expire changing the suspended
                // collection.
                foreach (var item in new List<CrmItem>(SuspendedItems))
                {
                    if (currentTime > item.ExpirationTime)
                    {
                        item.Expire();
                    }
                    else
                    {
                        Show(item);
                    }
                }
            }
        }

        public bool HasSuspendedItems
        {
            get { return SuspendedItems.Count > 0; }
        }
    }
}
