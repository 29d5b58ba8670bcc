/*
 * Runs an action later by attaching a temporary DeferredCall component to a GameObject and driving
 * a coroutine on it. The action can fire after some seconds of UTC clock time, once a condition
 * polled every frame turns true, or when a Unity YieldInstruction completes; in that last case the
 * instruction goes to an action or a promise. The Core variants attach to the GameObject of the
 * scene's Core, which is cached in a static field. Timed and conditional calls store their
 * coroutine so that Abort can stop it and remove the component.
 */
using UnityEngine;
using System.Collections;
using SelneTia.Framework.VisualStateMachine;
using SelneTia.CyleBex.Core.Promises;
using System;

namespace SelneTia.Framework.Utilities
{
	public class DeferredCall : MonoBehaviour
	{
		private static GameObject _main;
		private static GameObject Main
		{
			get
			{
				if (_main == null)
				{
					// Unity's == treats a destroyed object as null, so a lost Core is looked up
					// again.
					var vsm = GameObject.FindObjectOfType<Core>();
					_main = vsm.gameObject;
				}

				return _main;
			}
		}

		public static DeferredCall WhenConditionIsTrue(GameObject obj, System.Action action, System.Func<bool> checkCondition)
		{
			var delay = obj.AddComponent<DeferredCall>();
			delay.InternalWhenConditionIsTrue(action, checkCondition);

			return delay;
		}

		public static DeferredCall AfterSeconds(GameObject obj, float seconds, System.Action action)
		{
			var delay = obj.AddComponent<DeferredCall>();
			delay.InternalAfterSeconds(seconds, action);

			return delay;
		}

		public static DeferredCall CoreCallAfterSeconds(float seconds, System.Action action)
		{
			var delay = Main.AddComponent<DeferredCall>();
			delay.InternalAfterSeconds(seconds, action);

			return delay;
		}

		public static DeferredCall CoreCallAfterYieldInstructionWait<T>(T yieldInstruction, System.Action<T> action) where T : YieldInstruction
		{
			var delay		= Main.AddComponent<DeferredCall>();
			delay.InternalAfterYield<T>(yieldInstruction, action);

			return delay;
		}

		public static DeferredCall CoreCallAfterYieldInstructionWait<T>(T yieldInstruction, IPromise<T> promise) where T : YieldInstruction
		{
			var delay		= Main.AddComponent<DeferredCall>();
			delay.InternalAfterYield<T>(yieldInstruction, promise);

			return delay;
		}

		private void OnDestroy()
		{
			Abort();
		}

		/// <summary>
		/// By default this stops every coroutine on this component, including a pending deferred
		/// call.
		/// </summary>
		public Coroutine ExecuteCoroutine(IEnumerator coroutine, bool stopOtherCoroutine = true)
		{
			if(stopOtherCoroutine)
				StopAllCoroutines();

			return StartCoroutine(coroutine);
		}

		#region Base YieldInstruction
		/// <summary>
		/// These coroutines are not stored in _coroutine, so Abort neither stops them nor removes
		/// the component.
		/// </summary>
		private void InternalAfterYield<T>(T yieldInstruction, Action<T> action) where T:YieldInstruction
		{
			StartCoroutine(MakeRequest(yieldInstruction, action));
		}
		
		private IEnumerator MakeRequest<T>(T request, Action<T> action) where T:YieldInstruction
		{
			yield return request;
			if (action != null)
				action(request);
		}
		
		private void InternalAfterYield<T>(T yieldInstruction, IPromise<T> promise) where T:YieldInstruction
		{
			StartCoroutine(MakeRequest(yieldInstruction, promise));
		}
		
		private IEnumerator MakeRequest<T>(T request, IPromise<T> promise) where T:YieldInstruction
		{
			yield return request;
			if (promise != null)
				promise.Dispatch(request);
		}
		#endregion
		
		#region Value Condition
		private void InternalWhenConditionIsTrue(Action action, System.Func<bool> checkCondition)
		{
			_action			= action;
			_coroutine		= StartCoroutine(CheckCondition(checkCondition));
		}
		
		private IEnumerator CheckCondition(System.Func<bool> checkCondition)
		{
			// The condition is evaluated once per frame until it returns true.
			while (!checkCondition())
			{
				yield return null;
			}
			
			_action();
			Abort();
		}
		#endregion
		
		#region Seconds
		private void InternalAfterSeconds(float seconds, Action action)
		{
			// UtcNow is real clock time, unaffected by Unity's time scale. For example, seconds =
			// 0.5 fires on the first frame at least half a second later.
			_expireDate			= DateTime.UtcNow.AddSeconds(seconds);
			_action				= action;
			_coroutine			= StartCoroutine(CheckTime(action));
		}
		
		private IEnumerator CheckTime(Action action)
		{
			while (DateTime.UtcNow < _expireDate)
			{
				yield return null;
			}
			
			// This runs the action captured as a parameter, not the _action field.
			action();
			Abort();
		}
		#endregion
		
		public void Abort()
		{
			// _coroutine is cleared before Destroy, so the Abort that OnDestroy triggers finds
			// nothing and does nothing.
			if (_coroutine != null)
			{
				StopCoroutine(_coroutine);
				_coroutine			= null;
				Destroy(this);
			}
		}
		
		private Coroutine 	_coroutine;
		private Action 		_action;
		private DateTime	_expireDate = DateTime.MinValue;
	}
}
