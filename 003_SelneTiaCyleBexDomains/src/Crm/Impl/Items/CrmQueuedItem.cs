/*
 * A CRM item kept in the store's shared queue. It joins the queue on construction, follows the
 * queue's enabled flag and suspension, and on removal leaves the queue and disposes itself. Unlike
 * banner and tile items, it receives the top-priority flag, renames no actions, and closes when
 * clicked.
 */
using System;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Crm.Impl.Collections;

namespace SelneTia.CyleBex.Domains.Crm.Impl.Items
{
    internal class CrmQueuedItem : CrmItem
    {
        private readonly ICrmCollection _queue;

        public CrmQueuedItem(ICrm crm, CrmManager manager, Type deliveryMethodType, Type targetType, ITime time, bool topPriority)
            : base(crm, manager, deliveryMethodType, targetType, time, topPriority)
        {
            _queue = manager.Store.Queue;
            _queue.Add(this);
        }

        protected override bool IsEnabled
        {
            get { return _queue.IsEnabled; }
        }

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
