/*
 * Declares promises that resolve with zero to four values. Each arity has its own Then listener
 * type and a Dispatch that supplies the values. Each interface redeclares Fail, Progress and
 * Finally with new, so a chain keeps the arity's own type instead of falling back to IBasePromise.
 * For example, p.Fail(f).Then(g) still accepts a typed g.
 */
namespace SelneTia.CyleBex.Core.Promises
{
    using System;

    /// <summary>
    /// A promise that resolves with no value. Then, Fail, Progress and Finally return the promise
    /// itself, so listeners can be chained.
    /// </summary>
    public interface IPromise : IBasePromise
    {
        IPromise Then(Action callback);

        /// <summary>
        /// new hides the like-named IBasePromise member, so calls made through an IBasePromise
        /// reference reach that member rather than this one.
        /// </summary>
        new IPromise Fail(Action<Exception> callback);

        new IPromise Progress(Action<float> callback);

        new IPromise Finally(Action callback);

        void Dispatch();
    }

    public interface IPromise<T> : IBasePromise
    {
        IPromise<T> Then(Action<T> callback);

        new IPromise<T> Fail(Action<Exception> callback);

        new IPromise<T> Progress(Action<float> callback);

        new IPromise<T> Finally(Action callback);

        /// <summary>
        /// Dispatch's parameters match the arity and are the values handed to each Then listener.
        /// </summary>
        void Dispatch(T p1);

        /// <summary>
        /// Only the one-value form declares removal of Then, Fail and Progress listeners; the other
        /// arities declare no way to remove one.
        /// </summary>
        void RemoveListener(Action<T> callback);

        void RemoveFailListener(Action<Exception> callback);

        void RemoveProgressListener(Action<float> callback);
    }

    public interface IPromise<T, U> : IBasePromise
    {
        IPromise<T, U> Then(Action<T, U> callback);

        new IPromise<T, U> Fail(Action<Exception> callback);

        new IPromise<T, U> Progress(Action<float> callback);

        new IPromise<T, U> Finally(Action callback);

        void Dispatch(T p1, U p2);
    }

    public interface IPromise<T, U, V> : IBasePromise
    {
        IPromise<T, U, V> Then(Action<T, U, V> callback);

        new IPromise<T, U, V> Fail(Action<Exception> callback);

        new IPromise<T, U, V> Progress(Action<float> callback);

        new IPromise<T, U, V> Finally(Action callback);

        void Dispatch(T p1, U p2, V p3);
    }

    public interface IPromise<T, U, V, W> : IBasePromise
    {
        IPromise<T, U, V, W> Then(Action<T, U, V, W> callback);

        new IPromise<T, U, V, W> Fail(Action<Exception> callback);

        new IPromise<T, U, V, W> Progress(Action<float> callback);

        new IPromise<T, U, V, W> Finally(Action callback);

        void Dispatch(T p1, U p2, V p3, W p4);
    }
}
