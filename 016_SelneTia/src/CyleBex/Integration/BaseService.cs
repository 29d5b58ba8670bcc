/*
 * Base classes for services that hold the shared Atlas client and data router and follow the
 * dispose pattern; the generic variant adds a model fixed at construction.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;
using SelneTia.CyleBex.Integration.Routing;

namespace SelneTia.CyleBex.Integration
{
    internal abstract class BaseService : IDisposable
    {
        public readonly IAtlas Atlas;
        public readonly IDataRouterService Router;

        private bool _disposed;
        protected readonly IDictionary<Type,string> SubscriberNames = new Dictionary<Type, string>();

        public BaseService(IAtlas atlas, IDataRouterService router)
        {
            this.Atlas = atlas; 
            this.Router = router;
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeat calls here return quietly; only the public Dispose throws on a second call.
            if(this._disposed)
            {
                return;
            }

            this._disposed = true;
        }

        public void Dispose()
        {
            // Relies on _disposed, which is set in the base Dispose(bool): an override that skips
            // the base call leaves it false, and a second Dispose will not throw.
            if(this._disposed)
            {
                throw new ObjectDisposedException("Service already disposed!");
            }

            Dispose(true);

            GC.SuppressFinalize(this);
        }
    }

    internal abstract class BaseService<T> : BaseService
    {
        /// <summary>
        /// Assigned once in the constructor and never replaced, though the object it refers to may
        /// change.
        /// </summary>
        public readonly T Model;

        public BaseService(T model, IAtlas atlas, IDataRouterService router) : base(atlas,router)
        {
            this.Model = model;
        }
    }
}
