/*
 * Pairs an animator index with an animator state name; the constructor sets both public fields.
 */
using SelneTia.JalraTo.Mvp.Presenters;
using UnityEngine;

namespace SelneTia.JalraTo.Fx
{
	public class QueuedAnimation
	{
		public int animatorIndex;
		public string animatorStateName;

		public QueuedAnimation(int animatorIndex, string animatorStateName)
		{
			this.animatorIndex = animatorIndex;
			this.animatorStateName = animatorStateName;
		}
	}
}
