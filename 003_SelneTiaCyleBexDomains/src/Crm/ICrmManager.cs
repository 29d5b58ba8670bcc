/*
 * Declares the CRM manager's surface: configuration, plus listeners selected by delivery method
 * and target type for items being delivered and items being removed. It also has switches for the
 * whole manager, the queue, and the banner and tile collections. Entries can be added, optionally
 * at top priority, and the manager reports pending state per channel. Exceptions surface through
 * the InvocationError event.
 */
namespace SelneTia.CyleBex.Domains.Crm
{
    using System;
    using DataContracts;

    public interface ICrmManager
    {
        event Action<Exception> InvocationError;

        void OnConfiguration(CrmConfiguration config);

        /// <summary>
        /// Both type parameters together select which items reach the listener. The removing
        /// methods below mirror the same three subscribe and unsubscribe shapes.
        /// </summary>
        void Subscribe<TDeliveryMethod, TTarget>(Action<ICrmItem> listener)
            where TDeliveryMethod : ICrmDeliveryMethod
            where TTarget : ICrmTarget;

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

        bool IsConfigured { get; }

        bool IsEnabled { get; set; }

        bool IsQueueEnabled { get; set; }

        bool IsBannersCollectionEnabled { get; set; }

        bool IsTilesCollectionEnabled { get; set; }

        void Add(ICrm crm, bool topPriority = false);

        bool IsQueuedCrmPending { get; }

        bool IsBannerCrmPending { get; }

        bool IsTileCrmPending { get; }
    }
}
