/*
 * Lets callers add and remove handlers for values of type T, or remove all of them at once.
 */
using System;

namespace SelneTia.CyleBex.Infrastructure.Routing
{
    public interface IDataSubscriber<T>
    {
        void Subscribe(Action<T> action);
        void Unsubscribe(Action<T> action);
        void UnsubscribeAll();
    }
}
