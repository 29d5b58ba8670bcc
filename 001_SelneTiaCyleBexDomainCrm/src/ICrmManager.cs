/*
 * Contract for routing offers to listeners keyed by delivery-method and target interface types,
 * both when items arrive and when they are removed. Offers enter through Add, optionally as top
 * priority. Switches turn the whole system, the queue, and the banner and tile collections on or
 * off. Three flags report whether the queue, banners and tiles have a pending offer.
 */
using System;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domain.Crm
{
    public interface ICrmManager
    {
        void Subscribe<TDeliveryMethod, TTarget>(Action<ICrmItem> listener)
            where TDeliveryMethod : ICrmDeliveryMethod
            where TTarget : ICrmTarget;

        /// <summary>
        /// Overloads drop listeners by delivery-method type alone, by listener alone, or by
        /// listener for one type pair.
        /// </summary>
        void Unsubscribe<TDeliveryMethod>() where TDeliveryMethod : ICrmDeliveryMethod;
        void Unsubscribe(Action<ICrmItem> listener);
        void Unsubscribe<TDeliveryMethod, TTarget>(Action<ICrmItem> listener)
            where TDeliveryMethod : ICrmDeliveryMethod
            where TTarget : ICrmTarget;

        void SubscribeToRemoving<TDeliveryMethod, TTarget>(Action<ICrmItem> listener) 
            where TDeliveryMethod : ICrmDeliveryMethod
            where TTarget : ICrmTarget;

        void UnsubscribeFromRemoving<TDeliveryMethod>() where TDeliveryMethod : ICrmDeliveryMethod;
        void UnsubscribeFromRemoving(Action<ICrmItem> listener);
        void UnsubscribeFromRemoving<TDeliveryMethod, TTarget>(Action<ICrmItem> listener) 
            where TDeliveryMethod : ICrmDeliveryMethod
            where TTarget : ICrmTarget;

        bool IsEnabled { get;  set; }
        bool IsQueueEnabled { get;  set; }
        bool IsBannersCollectionEnabled { get; set; }
        bool IsTilesCollectionEnabled { get; set; }

        void Add(ICrm crm, bool topPriority = false);

        bool IsQueuedCrmPending { get; }
        bool IsBannerCrmPending { get; }
        bool IsTileCrmPending { get; }
    }
}
