/*
 * Declares a wrapper for each arity of IPromise. Wrap takes the promise to follow and returns a
 * disposable handle.
 */
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.Framework.Promises
{
	/// <summary>
	/// A disposable promise that completes or fails with the promise it wraps.
	/// </summary>
	public interface IPromiseWrapper : IPromise, IDisposablePromise
	{
		IDisposablePromise Wrap(IPromise promise);
	}

	/// <summary>
	/// Even the generic forms derive from the non-generic IPromise, so listeners on the wrapper
	/// itself get no values, only completion, failure, progress and finally.
	/// </summary>
	public interface IPromiseWrapper<T> : IPromise, IDisposablePromise
	{
		IDisposablePromise Wrap(IPromise<T> promise);
	}

	public interface IPromiseWrapper<T, U> : IPromise, IDisposablePromise
	{
		IDisposablePromise Wrap(IPromise<T, U> promise);
	}

	public interface IPromiseWrapper<T, U, V> : IPromise, IDisposablePromise
	{
		IDisposablePromise Wrap(IPromise<T, U, V> promise);
	}

	public interface IPromiseWrapper<T, U, V, W> : IPromise, IDisposablePromise
	{
		IDisposablePromise Wrap(IPromise<T, U, V, W> promise);
	}
}
