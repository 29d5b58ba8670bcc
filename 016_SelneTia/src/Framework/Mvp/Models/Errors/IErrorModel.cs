/*
 * Contract for a model that queues Error values, each with an optional callback, and tracks
 * whether an error or network-loss screen is showing through bindable flags. Enable and Disable
 * gate it, and the Subscribers and Cleared events report changes.
 */
using System;

namespace SelneTia.Framework.Mvp.Models.Errors
{
    public interface IErrorModel : IModel
    {
        BindableProperty<bool> IsDisplayingError { get; }
        BindableProperty<bool> IsDisplayingNetworkLoss { get; }

        bool IsEnable { get; }

        void NotifyErrorDisplayed();
        void NotifyErrorDismissed();

        void NotifyNetworkLossDisplayed();
        void NotifyNetworkLossDismissed();

        event Action Subscribers;

        event Action Cleared;

        void Enable();
        void Disable();

        void Post(Error message);
        void Post(Error message, Action callback);

        bool Any();

        Error Pop();

        Error Peek();

        void Clear();

        void ClearSubscribers();
    }
}
