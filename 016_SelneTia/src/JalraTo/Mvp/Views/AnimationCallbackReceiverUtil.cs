using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views
{
	/// <summary>
	/// Finds the animation callback receiver that a relay forwards to, above or below it.
	/// </summary>
	public static class AnimationCallbackReceiverUtil
	{
		public enum ComponentSearchLocation
		{
			Parent,
			Child
		}

		/// <summary>
		/// The search leaves out the transform's own GameObject: Parent looks from the parent up,
		/// Child looks through the children and their descendants.
		/// </summary>
		public static bool IsValid<TTriggers>(Transform transform, ComponentSearchLocation location, out IAnimationCallbackReceiver<TTriggers> receiver)
		{
			receiver = null;
			if (location == ComponentSearchLocation.Parent)
			{
				if (transform.parent != null)
				{
					receiver = transform.parent.GetComponentInParent<IAnimationCallbackReceiver<TTriggers>>();
				}
			}
			else
			{
				for (int i = 0; i < transform.childCount && receiver == null; i++)
				{
					receiver = transform.GetChild(i).GetComponentInChildren<IAnimationCallbackReceiver<TTriggers>>();
				}
			}

			return receiver != null;
		}
	}
}
