using System;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.Framework.Promises
{
	/// <summary>
	/// A promise whose dispatch first passes through a condition, which may fail it instead.
	/// </summary>
	public interface IConditionalPromise<T> : IPromise<T>, IDisposablePromise
	{
		IConditionalPromise<T> Condition(Action<T, IPromise<T>> condition);
	}

	public interface IConditionalPromise<T, U> : IPromise<T, U>, IDisposablePromise
	{
		IConditionalPromise<T, U> Condition(Action<T, U, IPromise<T, U>> condition);
	}

	public interface IConditionalPromise<T, U, V> : IPromise<T, U, V>, IDisposablePromise
	{
		IConditionalPromise<T, U, V> Condition(Action<T, U, V, IPromise<T, U, V>> condition);
	}

	/// <summary>
	/// Wraps a promise with values and completes without them once the condition lets it.
	/// </summary>
	public interface IConditionalPromiseWrapper<T> : IPromise, IDisposablePromise
	{
		IConditionalPromiseWrapper<T> Condition(Action<T, IPromise> condition);

		IDisposablePromise Wrap(IPromise<T> promise);
	}

	public interface IConditionalPromiseWrapper<T, U> : IPromise, IDisposablePromise
	{
		IConditionalPromiseWrapper<T, U> Condition(Action<T, U, IPromise> condition);

		IDisposablePromise Wrap(IPromise<T, U> promise);
	}

	public interface IConditionalPromiseWrapper<T, U, V> : IPromise, IDisposablePromise
	{
		IConditionalPromiseWrapper<T, U, V> Condition(Action<T, U, V, IPromise> condition);

		IDisposablePromise Wrap(IPromise<T, U, V> promise);
	}
}
