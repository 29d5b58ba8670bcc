/*
 * Hands out callback wrappers that each drop out of this collection after their first call. Create
 * wraps the callback, keeps the wrapper in a list and returns the wrapper's invoke delegate, which
 * the wrapper itself holds only weakly. Purge drops wrappers whose delegate the caller has let go.
 * Dispose clears every wrapper's callback and empties the list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace SelneTia.Framework.Utilities.Lambda
{
    public class LambdaCollection : IDisposable
    {
        private readonly List<ILambdaWrapper> _lambdas = new List<ILambdaWrapper>();

        public LambdaCollection()
        {
            
        }

        public Action Create(Action callback)
        {
            var lambda = new LambdaWrapper(callback);
            var invoke = lambda.Invoke;
            lambda.Invoked += RemoveLambda;
            _lambdas.Add(lambda);

            // The purge runs after the add. The returned delegate is read beforehand and held
            // strongly, so it cannot be collected in between.
            Purge();
            return invoke;
        }

        public Action<T> Create<T>(Action<T> callback)
        {
            var lambda = new LambdaWrapper<T>(callback);
            var invoke = lambda.Invoke;
            lambda.Invoked += RemoveLambda;
            _lambdas.Add(lambda);

            Purge();
            return invoke;
        }

        private void RemoveLambda(ILambdaWrapper lambdaWrapper)
        {
            // Unhooked first, so later calls of the same delegate still run the callback but no
            // longer touch this list.
            lambdaWrapper.Invoked -= RemoveLambda;
            _lambdas.Remove(lambdaWrapper);
            Purge();
        }

        public void Purge()
        {
            _lambdas.RemoveAll(lambda => !lambda.IsAlive());
        }

        public void Dispose()
        {
            // After this the handed-out delegates skip the callback, because each wrapper's
            // callback is now null.
            _lambdas.ForEach(disposable => disposable.Dispose());
            _lambdas.Clear();
        }
    }
}
