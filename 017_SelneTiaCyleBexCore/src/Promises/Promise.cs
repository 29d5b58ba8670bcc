/*
 * Implements the promise interfaces for zero to four values on top of BasePromise's listener and
 * state handling. Each Then wraps the typed callback in a parameterless closure that reads the
 * stored value fields when it runs. Each Dispatch does nothing unless the state is still Pending;
 * otherwise it stores the values and then calls SetResolved. Every listener call returns this, so
 * a chain registers everything on the one promise.
 */
namespace SelneTia.CyleBex.Core.Promises
{
    using System;

    /// <summary>
    /// Resolves with no value.
    /// </summary>
    public class Promise : BasePromise, IPromise
    {
        /// <summary>
        /// The callback needs no values, so it goes to AddThen without a wrapping closure.
        /// </summary>
        public IPromise Then(Action callback)
        {
            AddThen(callback);
            return this;
        }

        public IPromise Fail(Action<Exception> callback)
        {
            AddFail(callback);
            return this;
        }

        public IPromise Progress(Action<float> callback)
        {
            AddProgress(callback);
            return this;
        }

        public IPromise Finally(Action callback)
        {
            AddFinally(callback);
            return this;
        }

        public void Dispatch()
        {
            // Only the first Dispatch while Pending counts; later calls return without effect.
            if (State != PromiseState.Pending)
            {
                return;
            }

            SetResolved();
        }
    }

    /// <summary>
    /// Resolves with one value, handed to each Then listener.
    /// </summary>
    public class Promise<T> : BasePromise, IPromise<T>
    {
        /// <summary>
        /// Written only by Dispatch and read by the Then closures; it holds default(T) until then.
        /// </summary>
        private T _p1;

        public IPromise<T> Then(Action<T> callback)
        {
            // The closure reads _p1 when it runs, not when it is added, so it sees the value given
            // to Dispatch. Only this arity also hands the original callback to AddThen. It is also
            // the only class with RemoveListener, which passes that same callback to Remove.
            AddThen(() => callback(_p1), callback);
            return this;
        }

        public void RemoveListener(Action<T> callback)
        {
            Remove(callback);
        }

        /// <summary>
        /// Fail and progress removal go through the same Remove as Then removal, each passing the
        /// delegate that was given to Fail or Progress.
        /// </summary>
        public void RemoveFailListener(Action<Exception> callback)
        {
            Remove(callback);
        }

        public void RemoveProgressListener(Action<float> callback)
        {
            Remove(callback);
        }

        public IPromise<T> Fail(Action<Exception> callback)
        {
            AddFail(callback);
            return this;
        }

        public IPromise<T> Progress(Action<float> callback)
        {
            AddProgress(callback);
            return this;
        }

        public IPromise<T> Finally(Action callback)
        {
            AddFinally(callback);
            return this;
        }

        public void Dispatch(T p1)
        {
            if (State != PromiseState.Pending)
            {
                return;
            }

            // The value is stored before SetResolved, so a Then closure run from then on reads it
            // instead of default(T). For example, Dispatch(5) makes Then(x => ...) get 5, and a
            // later Dispatch(7) stops at the Pending check and leaves 5.
            _p1 = p1;
            SetResolved();
        }
    }

    /// <summary>
    /// Resolves with two values.
    /// </summary>
    public class Promise<T, U> : BasePromise, IPromise<T, U>
    {
        private T _p1;
        private U _p2;

        public IPromise<T, U> Then(Action<T, U> callback)
        {
            // Only the closure is passed, and this class offers no way to remove a two-value
            // listener.
            AddThen(() => callback(_p1, _p2));
            return this;
        }

        public IPromise<T, U> Fail(Action<Exception> callback)
        {
            AddFail(callback);
            return this;
        }

        public IPromise<T, U> Progress(Action<float> callback)
        {
            AddProgress(callback);
            return this;
        }

        public IPromise<T, U> Finally(Action callback)
        {
            AddFinally(callback);
            return this;
        }

        public void Dispatch(T p1, U p2)
        {
            if (State != PromiseState.Pending)
            {
                return;
            }

            // Both values are set before SetResolved, so listeners get the pair together. For
            // example, Dispatch("a", 2) gives Then((s, n) => ...) s "a" and n 2.
            _p1 = p1;
            _p2 = p2;
            SetResolved();
        }
    }

    /// <summary>
    /// Resolves with three values.
    /// </summary>
    public class Promise<T, U, V> : BasePromise, IPromise<T, U, V>
    {
        private T _p1;
        private U _p2;
        private V _p3;

        public IPromise<T, U, V> Then(Action<T, U, V> callback)
        {
            // Follows the same pattern as the two-value form: the closure reads the three fields
            // when it runs.
            AddThen(() => callback(_p1, _p2, _p3));
            return this;
        }

        public IPromise<T, U, V> Fail(Action<Exception> callback)
        {
            AddFail(callback);
            return this;
        }

        public IPromise<T, U, V> Progress(Action<float> callback)
        {
            AddProgress(callback);
            return this;
        }

        public IPromise<T, U, V> Finally(Action callback)
        {
            AddFinally(callback);
            return this;
        }

        public void Dispatch(T p1, U p2, V p3)
        {
            if (State != PromiseState.Pending)
            {
                return;
            }

            _p1 = p1;
            _p2 = p2;
            _p3 = p3;
            SetResolved();
        }
    }

    /// <summary>
    /// Resolves with four values.
    /// </summary>
    public class Promise<T, U, V, W> : BasePromise, IPromise<T, U, V, W>
    {
        private T _p1;
        private U _p2;
        private V _p3;
        private W _p4;

        public IPromise<T, U, V, W> Then(Action<T, U, V, W> callback)
        {
            // The closure reads all four fields when it runs, so it sees the values from the first
            // Dispatch.
            AddThen(() => callback(_p1, _p2, _p3, _p4));
            return this;
        }

        public IPromise<T, U, V, W> Fail(Action<Exception> callback)
        {
            AddFail(callback);
            return this;
        }

        public IPromise<T, U, V, W> Progress(Action<float> callback)
        {
            AddProgress(callback);
            return this;
        }

        public IPromise<T, U, V, W> Finally(Action callback)
        {
            AddFinally(callback);
            return this;
        }

        public void Dispatch(T p1, U p2, V p3, W p4)
        {
            if (State != PromiseState.Pending)
            {
                return;
            }

            // All four fields are set before SetResolved, and a later Dispatch leaves them as they
            // are.
            _p1 = p1;
            _p2 = p2;
            _p3 = p3;
            _p4 = p4;
            SetResolved();
        }
    }
}
