namespace SelneTia.CyleBex.Integration.Routing.Impl
{
    using System;
    using Infrastructure.Routing;

    /// <summary>
    /// A data router aggregates services up for interlinking
    /// </summary>
    internal class DataRouterService : IDataRouterService
    {
        #region Fields

        /// <summary>
        /// Static, so every DataRouterService instance shares one subscriber table for the whole
        /// process.
        /// </summary>
        private static readonly RouterCollection Routers =new RouterCollection();

        #endregion

        #region Operations
        
        /// <summary>
        /// Adds a method to the subscribed list of callbacks
        /// </summary>
        /// <param name="action"></param>
        /// <typeparam name="TType"></typeparam>
        public void Subscribe<TType>(Action<TType> action)
        {
            Routers.Subscribe(action);
        }

        /// <summary>
        /// Removes a method from the subscribed list of callbacks
        /// </summary>
        /// <param name="action"></param>
        /// <typeparam name="TType"></typeparam>
        public void Unsubscribe<TType>(Action<TType> action)
        {
            Routers.Unsubscribe(action);
        }

        /// <summary>
        /// Publishes the data to all methods subscribed to its type
        /// </summary>
        /// <param name="data"></param>
        /// <typeparam name="TType"></typeparam>
        public void Publish<TType>(TType data)
        {
            Routers.Publish(data);
        }

        /// <summary>
        /// This is an attempt to protect from the future, supporting a very
        /// generic type cast. If The input data is actually of
        /// TOutput type, the type cast succeeds, and the data is published to
        /// all methods subscribed to the output type.
        /// 
        /// Example
        /// Let Derived : IInitData. 
        /// Given init data is a derived instance of <see cref="DataContracts.IInitData"/>
        /// </summary>
        /// <param name="data"></param>
        /// <typeparam name="TInput"></typeparam>
        /// <typeparam name="TOutput"></typeparam>
        /// <returns>True if a cast was successful</returns>
        public bool TryPublish<TInput, TOutput>(TInput data) where TOutput : class
        {
            // With a null data, "is" is false, so nothing is published and false is returned.
            // Subscribers to TOutput receive the value typed as TOutput, not as TInput.
            if (data is TOutput)
            {
                Routers.Publish<TOutput>(data as TOutput);
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Will remove all subscribers of a certain output type
        /// </summary>
        public void UnsubscribeAll<TType>()
        {
            Routers.UnsubscribeAll<TType>();
        }

        /// <summary>
        /// Will remove all subscribers of all output types
        /// </summary>
        public void UnsubscribeAll()
        {
            // Removes subscribers of every type, including those other services registered in
            // their constructors.
            Routers.Clear();
        }

        #endregion
    }
}
