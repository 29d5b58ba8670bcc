using System;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Animations
{
	/// <summary>
	/// Sits on the animator's GameObject, where the clips' animation events land, and hands each
	/// event to the receiver on this object or above it (the animation event system).
	/// </summary>
	[DisallowMultipleComponent]
	public abstract class AbstractAnimationEventSystemCallback<TTriggers> : MonoBehaviour
		where TTriggers : struct, IFormattable, IConvertible, IComparable
	{
		private IAnimationCallbackReceiver<TTriggers> _receiver;

		public void AnimationEventCallBack(TTriggers trigger)
		{
			if (_receiver == null)
			{
				_receiver = GetComponentInParent<IAnimationCallbackReceiver<TTriggers>>();
			}

			if (_receiver == null)
			{
				UnityEngine.Debug.LogWarning("No animation callback receiver found for " + trigger);
				return;
			}

			_receiver.AnimationEventCallBack(trigger);
		}
	}
}
