/*
 * Base for CRM items with more than one action. The primary action uses CrmItem's own show and
 * click handling, while other actions are logged as shown or clicked events. Expiration counts
 * from an optional shown time, or now, plus the per-user expiry, falling back to the general
 * expiration. Only items with a per-user expiry report ShouldCache.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Crm.Impl.Items
{
    internal abstract class MultiActionCrmItem : CrmItem
    {
        private readonly DateTime? _shownTime;

        protected MultiActionCrmItem(ICrm crm, CrmManager manager, Type deliveryMethodType, Type targetType, ITime time, bool topPriority = false, DateTime? shownTime = null)
            : base(crm, manager, deliveryMethodType, targetType, time, topPriority)
        {
            _shownTime = shownTime;
        }

        public override IPromise Shown(CrmAction action = CrmAction.Primary)
        {
            // base.Shown() takes its default action, so only Primary reaches the base path.
            return (action == CrmAction.Primary) ? base.Shown() : DispatchLog(ShownAction);
        }

        public override IPromise Clicked(IDictionary<string, string> data = null, CrmAction action = CrmAction.Primary)
        {
            return (action == CrmAction.Primary) ? base.Clicked(data) : DispatchLog(ClickedAction, data);
        }

        protected override void SetExpirationTime()
        {
            // A shown time T with ExpiryInPerUser 3600 expires at T plus one hour. The per-user
            // value wins over Expiration, and with neither set the item expires at its start time.
            ExpirationTime = _shownTime ?? Time.Now;
            if (Crm.ExpiryInPerUser != null)
            {
                ExpirationTime += TimeSpan.FromSeconds(Crm.ExpiryInPerUser.Value);
            }
            else if (Crm.Expiration != null)
            {
                ExpirationTime += TimeSpan.FromSeconds(Crm.Expiration.Value);
            }
        }

        public override bool ShouldCache
        {
            get { return Crm != null && Crm.ExpiryInPerUser != null; }
        }

        /// <summary>
        /// Closing the primary action does nothing but return an already-dispatched promise; other
        /// actions log a closed event for this offer when an action logger is configured.
        /// </summary>
        public override IPromise Closed(CrmAction action = CrmAction.Primary)
        {
            if (action == CrmAction.Primary || Manager.ActionLogger == null)
            {
                var source = new Promise();
                source.Dispatch();
                return source;
            }
            
            return Manager.ActionLogger.LogEvent(ClosedAction, OfferId);
        }
    }
}
