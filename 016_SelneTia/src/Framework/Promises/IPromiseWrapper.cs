using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.Framework.Promises
{
	/// <summary>
	/// A disposable promise that completes or fails with the promise it wraps.
	/// </summary>
	public interface IPromiseWrapper : IDisposablePromise
	{
		IDisposablePromise Wrap(IPromise promise);
	}

	public interface IPromiseWrapper<T> : IDisposablePromise
	{
		IDisposablePromise Wrap(IPromise<T> promise);
	}

	public interface IPromiseWrapper<T, U> : IDisposablePromise
	{
		IDisposablePromise Wrap(IPromise<T, U> promise);
	}

	public interface IPromiseWrapper<T, U, V> : IDisposablePromise
	{
		IDisposablePromise Wrap(IPromise<T, U, V> promise);
	}

	public interface IPromiseWrapper<T, U, V, W> : IDisposablePromise
	{
		IDisposablePromise Wrap(IPromise<T, U, V, W> promise);
	}
}
