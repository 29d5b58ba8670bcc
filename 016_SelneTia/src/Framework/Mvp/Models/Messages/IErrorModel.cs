/*
 * Declares a queue-like store of posted Error messages, read through Any, Peek and Pop. It also
 * has enable switches, display and dismiss notifications, and events for subscribers and clearing.
 */
using System;

namespace SelneTia.Framework.Mvp.Models.Messages
{
    public interface IErrorModel : IModel
    {
        event System.Action Subscribers;
        event System.Action Cleared;

        BindableProperty<bool> IsDisplayingError { get; }

        bool IsEnable { get; }

		void NotifyErrorDisplayed();

		void NotifyErrorDismissed();

		void Enable();

		void Disable();

		void Post(Error message);

        void Post(Error message, Action callback);

        bool Any();

        Error Pop();

        Error Peek();

        void ClearSubscribers();
    }
}
