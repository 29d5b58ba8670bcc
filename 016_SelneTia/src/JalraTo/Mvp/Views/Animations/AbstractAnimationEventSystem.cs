using System;
using System.Collections.Generic;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Animations
{
	/// <summary>
	/// Sets triggers and bools on the animator and keeps one callback per trigger, run when the
	/// animation event of that trigger comes back (through AbstractAnimationEventSystemCallback).
	/// </summary>
	public abstract class AbstractAnimationEventSystem<TTriggers> : MonoBehaviour, IAnimationEventSystem<TTriggers>
		where TTriggers : struct, IFormattable, IConvertible, IComparable
	{
		private readonly Dictionary<TTriggers, Action> _events = new Dictionary<TTriggers, Action>();
		private Animator _animator;

		protected Animator Animator
		{
			get
			{
				if (_animator == null)
				{
					_animator = GetComponentInChildren<Animator>();
				}
				return _animator;
			}
		}

		public void SetAnimationTriggerAndEventCallback(TTriggers trigger, Action animationEventCallback = null, bool resetAnimator = false)
		{
			if (resetAnimator)
			{
				ResetAnimator(false);
			}

			_events[trigger] = animationEventCallback;
			Animator.SetTrigger(trigger.ToString());
		}

		public void SetAnimationBoolAndEventCallback(TTriggers boolName, bool value, Action animationEventCallback, bool resetAnimator = false)
		{
			if (resetAnimator)
			{
				ResetAnimator(false);
			}

			_events[boolName] = animationEventCallback;
			Animator.SetBool(boolName.ToString(), value);
		}

		/// <summary>
		/// Clears the pending triggers; with rebind the animator also goes back to its default
		/// state and the callbacks still waiting are dropped, since their events will not come.
		/// </summary>
		public void ResetAnimator(bool rebind)
		{
			foreach (TTriggers trigger in Enum.GetValues(typeof(TTriggers)))
			{
				Animator.ResetTrigger(trigger.ToString());
			}

			if (rebind)
			{
				_events.Clear();
				Animator.Rebind();
			}
		}

		public void AnimationEventCallBack(TTriggers trigger)
		{
			Action callback;
			if (_events.TryGetValue(trigger, out callback) && callback != null)
			{
				// Each callback runs once: it is taken out before it runs, so it may set the next one.
				_events[trigger] = null;
				callback();
			}
		}
	}
}
