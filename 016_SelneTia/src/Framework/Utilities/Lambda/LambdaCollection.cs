using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace SelneTia.Framework.Utilities.Lambda
{
    /// <summary>
    /// Holds the wrappers strongly, while callers hold the returned delegates. Each entry leaves
    /// after its first call or once its delegate has been collected.
    /// </summary>
    public class LambdaCollection : IDisposable
    {
        private readonly List<ILambdaWrapper> _lambdas = new List<ILambdaWrapper>();

        public LambdaCollection()
        {
            
        }

        public Action Create(Action callback)
        {
            var lambda = new LambdaWrapper(callback);
            lambda.Invoked += RemoveLambda;
            _lambdas.Add(lambda);

            // The purge runs after the add. The returned delegate is read afterwards and could
            // already be null if it was collected.
            Purge();
            return lambda.Invoke;
        }

        public Action<T> Create<T>(Action<T> callback)
        {
            var lambda = new LambdaWrapper<T>(callback);
            lambda.Invoked += RemoveLambda;
            _lambdas.Add(lambda);

            Purge();
            return lambda.Invoke;
        }

        private void RemoveLambda(ILambdaWrapper lambdaWrapper)
        {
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
            _lambdas.ForEach(disposable => disposable.Dispose());
            _lambdas.Clear();
        }
    }
}
