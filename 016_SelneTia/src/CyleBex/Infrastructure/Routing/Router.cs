/*
 * Routes published values to callbacks by type: each Router<T> wraps a multicast event for one
 * type, and RouterCollection keeps one router per exact type argument, creating it on the first
 * subscribe or publish.
 */
using System;

namespace SelneTia.CyleBex.Infrastructure.Routing
{
    public class Router<T> : IDataSubscriber<T>
    {
        private event Action<T> Actions;

        public void Subscribe(Action<T> action)
        {
            // Subscribing the same delegate twice makes it run twice per publish, and one
            // Unsubscribe removes only one of those instances.
            Actions += action;
        }

        public void Unsubscribe(Action<T> action)
        {
            Actions -= action;
        }

        public void UnsubscribeAll()
        {
            Actions = null;
        }

        public void Publish(T data)
        {
            // Callbacks run synchronously in subscription order; when nothing is subscribed the
            // call does nothing.
            if (Actions != null)
                Actions(data);   
        }
    }

    public class RouterCollection
    {
        private readonly System.Collections.Generic.Dictionary<Type,object> _collection = new System.Collections.Generic.Dictionary<Type, object>();
        
        public void Subscribe<T>(Action<T> action)
        {
            var collection = GetOrCreateRouter<T>();
            collection.Subscribe(action);
        }

        public void Unsubscribe<T>(Action<T> action)
        {
            // Unlike Subscribe and Publish, this never creates a router, so a type that has no
            // router is a no-op.
            var type = typeof (T);
            if (_collection.ContainsKey(type))
            {
                var collection = _collection[type] as Router<T>;
                collection.Unsubscribe(action);
            }
        }

        public void UnsubscribeAll<T>()
        {
            var type = typeof (T);
            if (_collection.ContainsKey(type))
            {
                var collection = _collection[type] as Router<T>;
                collection.UnsubscribeAll();
            }
        }

        public void Publish<T>(T data)
        {
            var collection = GetOrCreateRouter<T>();
            collection.Publish(data);
        }

        public void Clear()
        {
            _collection.Clear();
        }

        private Router<T> GetOrCreateRouter<T>()
        {
            var type = typeof(T);
            // Keys are the exact type, so publishing as a base type does not reach subscribers
            // registered for a derived type.
            if(!_collection.ContainsKey(type))
                _collection[type] = new Router<T>();

            return _collection[type] as Router<T>;
        }

    }
}
