/*
 * Routes data by type: callbacks subscribe per type and Publish sends a value to them. TryPublish
 * takes an input type and a class output type and reports success.
 */
using System;

namespace SelneTia.CyleBex.Integration.Routing
{
    /// <summary>
    /// DataRouter API
    /// </summary>
    public interface IDataRouterService
    {
        void Subscribe<TType>(Action<TType> action);

        void Unsubscribe<TType>(Action<TType> action);

        void Publish<TType>(TType data);

        bool TryPublish<TInput, TOutput>(TInput data) where TOutput : class;
    }
}
