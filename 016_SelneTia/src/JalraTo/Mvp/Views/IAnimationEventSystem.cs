using System;

namespace SelneTia.JalraTo.Mvp.Views
{
	/// <summary>
	/// Default animation receiver. Needs to be implemented in other systems if other callback methods are expected.
	/// </summary>
	public interface IAnimationCallbackReceiver<TTriggers>
    {

		/// <summary>
		/// Called back with the trigger whose animation event fired.
		/// </summary>
		void AnimationEventCallBack(TTriggers trigger);

    }

	/// <summary>
	/// Sets an animator trigger or bool and remembers a callback to run when the matching animation
	/// event comes back.
	/// </summary>
	public interface IAnimationEventSystem<TTriggers> : IAnimationCallbackReceiver<TTriggers>
	{

		/// <summary>
		/// The callback is optional here; resetAnimator defaults to false, so by default the
		/// animator is not reset before the trigger is set.
		/// </summary>
		void SetAnimationTriggerAndEventCallback(TTriggers trigger, Action animationEventCallback = null, bool resetAnimator = false);
		/// <summary>
		/// Unlike the trigger overload, the callback has no default here, so every caller must pass
		/// one, even if it is null.
		/// </summary>
		void SetAnimationBoolAndEventCallback(TTriggers boolName, bool value, Action animationEventCallback, bool resetAnimator = false);

	}
}
