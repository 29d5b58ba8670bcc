namespace SelneTia.CyleBex.Integration.Crm
{
    using System;
    using SelneTia.CyleBex.Domains.Crm;
    using SelneTia.CyleBex.DataContracts;

    // Crm subscriptions: subscribtions must happen in order AFTER CRM but depending on the the type of subscription there can exisit subscriptions 
    // to the same target. Why we need seperate, but identical subscriptions is still unclear.
    // Current solution is a bit weak and should be reworked in the event where we need a subscription for the same target and type, but for 
    // different purposes. Then it's no longer possible to subscribe like this.
    // But currently we are fine in regards of the LO-amount, the crm-focus isn't that high, so no need to spend effort here now.
    // The impact of changing this has to be reworked in a backend-change aswell, since the identification is cached in backend.
    // We could add some sort of type of subscription to be safe, but a change in crm-id would help us not worry about the cache.
    // In depth versioning of crm is too much for now i think - the usecase we have now will not happen very often and doesn't deserve it.

    public interface ICrmService
    {
        /// <summary>
        /// Raised when a subscriber throws while being invoked, so one failing listener does not
        /// stop the others from being called.
        /// </summary>
        event Action<Exception> InvocationError;

        /// <summary>
        /// Subscriptions are keyed by delivery method and target type; per the note above they must
        /// be made after CRM is set up, and identical keys used for different purposes would
        /// collide.
        /// </summary>
        void Subscribe<TDeliveryMethod, TTarget>(Action<ICrmItem> listener)
          where TDeliveryMethod : ICrmDeliveryMethod
          where TTarget : ICrmTarget;

        /// <summary>
        /// Removes every listener for this delivery method, whatever its target.
        /// </summary>
        void Unsubscribe<TDeliveryMethod>()
          where TDeliveryMethod : ICrmDeliveryMethod;

        /// <summary>
        /// Removes this listener from every delivery method and target it was subscribed to.
        /// </summary>
        void Unsubscribe(Action<ICrmItem> listener);

        void Unsubscribe<TDeliveryMethod, TTarget>(Action<ICrmItem> listener)
          where TDeliveryMethod : ICrmDeliveryMethod
          where TTarget : ICrmTarget;

        /// <summary>
        /// Same keying as Subscribe, but the listener fires when an item is removed rather than
        /// added.
        /// </summary>
        void SubscribeToRemoving<TDeliveryMethod, TTarget>(Action<ICrmItem> listener)
          where TDeliveryMethod : ICrmDeliveryMethod
          where TTarget : ICrmTarget;

        void UnsubscribeFromRemoving<TDeliveryMethod>()
          where TDeliveryMethod : ICrmDeliveryMethod;

        void UnsubscribeFromRemoving(Action<ICrmItem> listener);

        void UnsubscribeFromRemoving<TDeliveryMethod, TTarget>(Action<ICrmItem> listener)
          where TDeliveryMethod : ICrmDeliveryMethod
          where TTarget : ICrmTarget;

        /// <summary>
        /// Master switch for the service; the collection flags below only apply while this is on.
        /// </summary>
        bool IsEnabled { get; set; }
        /// <summary>
        /// Controls the queued collection, the third of the collections that has a pending flag
        /// below.
        /// </summary>
        bool IsQueueEnabled { get; set; }

        // Each of the three types of collections has a flag
        // to allow it to be turned off in context of a game.
        bool IsBannersCollectionEnabled { get; set; }
        bool IsTilesCollectionEnabled { get; set; }

        /// <summary>
        /// When topPriority is true the item is placed ahead of items already waiting.
        /// </summary>
        void Add(ICrm crm, bool topPriority = false);

        // Each of the three types of collections has information
        // if an aggregated identification is pending.
        bool IsQueuedCrmPending { get; }
        /// <summary>
        /// True while a banner identification is still waiting for a server answer.
        /// </summary>
        bool IsBannerCrmPending { get; }
        bool IsTileCrmPending { get; }
    }
}
