/*
 * Promises whose outcome a condition callback can decide, plus wrappers that complete an untyped
 * promise from a typed one the same way. A condition gets the values and the promise; if it leaves
 * the state Failed, an UnfulfilledPromiseException is reported too. Every DisposablePromise
 * variant joins one static list when built and leaves it on Dispose, so DisposeAll can release all
 * live promises.
 */
using System;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.Framework.Promises.Impl
{
	/// <summary>
	/// Failure reported when a condition leaves its promise in the Failed state.
	/// </summary>
	public class UnfulfilledPromiseException : Exception
	{
		public UnfulfilledPromiseException() : base("Condition did not fulfill promise") {}
	}

	public class ConditionalPromise<T> : DisposablePromise<T>, IConditionalPromise<T>
	{
		private Action<T, IPromise<T>> _condition = null;
		/// <summary>
		/// Cleared before the condition first runs, so the condition runs at most once and every
		/// later Dispatch goes straight to the base.
		/// </summary>
		private bool _isPending = true;

		public ConditionalPromise() {}

		public IConditionalPromise<T> Condition(Action<T, IPromise<T>> condition)
		{
			_condition = condition;

			return this;
		}

		/// <summary>
		/// Hides rather than overrides the base method, so calls through a Promise&lt;T&gt; or
		/// DisposablePromise&lt;T&gt; reference skip the condition; with a condition set, the base
		/// dispatch is skipped.
		/// </summary>
		public new void Dispatch(T t)
		{
			if (_isPending && _condition != null)
			{
				_isPending = false;
				_condition(t, this);

				if (State == PromiseState.Failed)
				{
					ReportFail(new UnfulfilledPromiseException());
				}
			}
			else
			{
				base.Dispatch(t);
			}
		}
	}

	public class ConditionalPromise<T, U> : DisposablePromise<T, U>, IConditionalPromise<T, U>
	{
		private Action<T, U, IPromise<T, U>> _condition = null;

		public ConditionalPromise() {}

		public IConditionalPromise<T, U> Condition(Action<T, U, IPromise<T, U>> condition)
		{
			_condition = condition;

			return this;
		}

		public new void Dispatch(T t, U u)
		{
			// Unlike the one-argument version there is no pending flag: the condition runs on
			// every call until the state is Failed, after which calls go to the base.
			if (State != PromiseState.Failed && _condition != null)
			{
				_condition(t, u, this);

				if (State == PromiseState.Failed)
				{
					ReportFail(new UnfulfilledPromiseException());
				}
			}
			else
			{
				base.Dispatch(t, u);
			}
		}
	}

	public class ConditionalPromise<T, U, V> : DisposablePromise<T, U, V>, IConditionalPromise<T, U, V>
	{
		private Action<T, U, V, IPromise<T, U, V>> _condition = null;

		public ConditionalPromise() {}

		public IConditionalPromise<T, U, V> Condition(Action<T, U, V, IPromise<T, U, V>> condition)
		{
			_condition = condition;

			return this;
		}

		public new void Dispatch(T t, U u, V v)
		{
			// Same rule as the two-argument version: the condition runs on each Dispatch while the
			// state is not Failed.
			if (State != PromiseState.Failed && _condition != null)
			{
				_condition(t, u, v, this);

				if (State == PromiseState.Failed)
				{
					ReportFail(new UnfulfilledPromiseException());
				}
			}
			else
			{
				base.Dispatch(t, u, v);
			}
		}
	}

	/// <summary>
	/// Listens to a typed promise and completes this untyped one from its result, passing progress
	/// and failure straight through.
	/// </summary>
	public class ConditionalPromiseWrapper<T> : DisposablePromise, IConditionalPromiseWrapper<T>
	{
		private Action<T, IPromise> _condition = null;

		public ConditionalPromiseWrapper(IPromise<T> promise)
		{
			Wrap(promise);
		}

		public IConditionalPromiseWrapper<T> Condition(Action<T, IPromise> condition)
		{
			_condition = condition;

			return this;
		}

		/// <summary>
		/// Public, so further source promises can be attached; each call adds another set of
		/// listeners.
		/// </summary>
		public IDisposablePromise Wrap(IPromise<T> promise)
		{
			promise.Then(ReportComplete).Progress(ReportProgress).Fail(ReportFail);

			return this;
		}

		/// <summary>
		/// Without a condition the values are dropped and this promise simply completes; with one,
		/// the condition alone decides, since Dispatch is not called on that path.
		/// </summary>
		private void ReportComplete(T t)
		{
			if (_condition != null)
			{
				_condition(t, this);

				if (State == PromiseState.Failed)
				{
					ReportFail(new UnfulfilledPromiseException());
				}
			}
			else
			{
				Dispatch();
			}
		}
	}

	public class ConditionalPromiseWrapper<T, U> : DisposablePromise, IConditionalPromiseWrapper<T, U>
	{
		private Action<T, U, IPromise> _condition = null;

		public ConditionalPromiseWrapper(IPromise<T, U> promise)
		{
			Wrap(promise);
		}

		public IConditionalPromiseWrapper<T,  U> Condition(Action<T, U, IPromise> condition)
		{
			_condition = condition;

			return this;
		}

		public IDisposablePromise Wrap(IPromise<T, U> promise)
		{
			promise.Then(ReportComplete).Progress(ReportProgress).Fail(ReportFail);

			return this;
		}

		private void ReportComplete(T t, U u)
		{
			if (_condition != null)
			{
				_condition(t, u, this);

				if (State == PromiseState.Failed)
				{
					ReportFail(new UnfulfilledPromiseException());
				}
			}
			else
			{
				Dispatch();
			}
		}
	}

	public class ConditionalPromiseWrapper<T, U, V> : DisposablePromise, IConditionalPromiseWrapper<T, U, V>
	{
		private Action<T, U, V, IPromise> _condition = null;

		public ConditionalPromiseWrapper(IPromise<T, U, V> promise)
		{
			Wrap(promise);
		}

		public IConditionalPromiseWrapper<T,  U, V> Condition(Action<T, U, V, IPromise> condition)
		{
			_condition = condition;

			return this;
		}

		public IDisposablePromise Wrap(IPromise<T, U, V> promise)
		{
			promise.Then(ReportComplete).Progress(ReportProgress).Fail(ReportFail);

			return this;
		}

		private void ReportComplete(T t, U u, V v)
		{
			if (_condition != null)
			{
				_condition(t, u, v, this);

				if (State == PromiseState.Failed)
				{
					ReportFail(new UnfulfilledPromiseException());
				}
			}
			else
			{
				Dispatch();
			}
		}
	}

	public class DisposablePromiseWrapper
	{
		/// <summary>
		/// One list shared by every DisposablePromise variant; each constructed promise stays
		/// referenced here until disposed.
		/// </summary>
		private static System.Collections.Generic.List<IDisposablePromise> _register =
			new System.Collections.Generic.List<IDisposablePromise>();

		public static void Register(IDisposablePromise promise)
		{
			_register.Add(promise);
		}

		public static void Dispose(IDisposablePromise promise)
		{
			_register.Remove(promise);
		}

		public static void DisposeAll()
		{
			// The loop relies on each Dispose removing its promise from the list; otherwise index
			// 0 never changes.
			while (_register.Count > 0)
			{
				var p = _register[0];
				p.Dispose();
			}
		}
	}

	public class DisposablePromise : Promise, IDisposablePromise
	{
		public DisposablePromise()
		{
			DisposablePromiseWrapper.Register(this);
		}

		public static void DisposeAll()
		{
			DisposablePromiseWrapper.DisposeAll();
		}

		/// <summary>
		/// List.Remove does nothing when the promise is already gone, so a second Dispose leaves
		/// the list unchanged.
		/// </summary>
		public virtual void Dispose()
		{
			DisposablePromiseWrapper.Dispose(this);
			RemoveAllListeners();
		}
	}

	public class DisposablePromise<T> : Promise<T>, IDisposablePromise
	{
		public DisposablePromise()
		{
			DisposablePromiseWrapper.Register(this);
		}

		public static void DisposeAll()
		{
			DisposablePromiseWrapper.DisposeAll();
		}

		public virtual void Dispose()
		{
			DisposablePromiseWrapper.Dispose(this);
			RemoveAllListeners();
		}
	}

	public class DisposablePromise<T, U> : Promise<T, U>, IDisposablePromise
	{
		public DisposablePromise()
		{
			DisposablePromiseWrapper.Register(this);
		}

		/// <summary>
		/// Forwards to the shared register, so it disposes promises of every kind, not just this
		/// type.
		/// </summary>
		public static void DisposeAll()
		{
			DisposablePromiseWrapper.DisposeAll();
		}

		public virtual void Dispose()
		{
			DisposablePromiseWrapper.Dispose(this);
			RemoveAllListeners();
		}
	}
}
