/*
 * Binds an offer to the manager's queue. It joins the queue during construction, so it may be
 * shown before its constructor returns. It follows the queue's enable switch, and when closed it
 * leaves the queue and disposes itself.
 */
using System;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.Crm.Impl.Collections;

namespace SelneTia.CyleBex.Domain.Crm.Impl.Items
{
    internal class CrmQueuedItem : CrmItem
    {
        private readonly ICrmCollection _queue;

        public CrmQueuedItem(ICrm crm, CrmManager manager, Type deliveryMethodType, Type targetType, bool topPriority)
            : base(crm, manager, deliveryMethodType, targetType, topPriority)
        {
            _queue = manager.Store.Queue;
            _queue.Add(this);
        }

        protected override bool IsEnabled { get { return _queue.IsEnabled; } }

        protected override void Suspend()
        {
            _queue.Suspend(this);
        }

        protected override void Remove()
        {
            _queue.Remove(this);
            Dispose();
        }
    }
}
