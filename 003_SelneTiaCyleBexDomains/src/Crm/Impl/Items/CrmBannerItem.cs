/*
 * A multi-action CRM item kept in the store's banner collection. It registers itself there on
 * construction, takes its enabled flag and its suspension from that collection, and logs the shown
 * and clicked actions under banner-specific names. Removal takes it out of the collection, removes
 * it from the manager if it was shown, logs a removed event when a logger exists, and disposes it.
 */
using System;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Crm.Impl.Collections;

namespace SelneTia.CyleBex.Domains.Crm.Impl.Items
{
    internal class CrmBannerItem : MultiActionCrmItem
    {
        private readonly ICrmCollection _bannersCollection;
        private const string BannerClickedAction = "banner_clicked";
        private const string BannerShownAction = "banner_shown";

        public CrmBannerItem(ICrm crm, CrmManager manager, Type deliveryMethodType, Type targetType, ITime time, DateTime? shownTime) 
            : base(crm, manager, deliveryMethodType, targetType, time, false, shownTime)
        {
            _bannersCollection = manager.Store.BannersCollection;
            // Registration happens in the constructor, so the banner is in the collection before
            // any caller can reach it.
            _bannersCollection.Add(this);
        }

        protected override bool IsEnabled
        {
            get
            {
                return _bannersCollection.IsEnabled;
            }
        }

        protected override void Suspend()
        {
            _bannersCollection.Suspend(this);
        }

        protected override void Remove()
        {
            _bannersCollection.Remove(this);
            // A banner that was never shown is not passed to Manager.Remove.
            if(IsShown)
            {
                Manager.Remove(this);
            }

            if (Manager.ActionLogger != null)
            {
                Manager.ActionLogger.LogEvent(RemovedAction, OfferId);
            }

            // Dispose frees any downloaded assets. Its Closed transition is rejected because Apply
            // has already closed the item, so that call has no further effect.
            Dispose();
        }

        /// <summary>
        /// For example, clicked is logged as banner_clicked, while closed or expired pass through
        /// unchanged.
        /// </summary>
        protected override string ModifyActionName(string actionName)
        {
            switch (actionName)
            {
                case ShownAction:
                    return BannerShownAction;
                case ClickedAction:
                    return BannerClickedAction;
                default: 
                    return actionName;
            }
        }
    }
}
