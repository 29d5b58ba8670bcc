/*
 * Kills a DOTween tweener when the reference is not null.
 */
using DG.Tweening;

namespace SelneTia.JalraTo.Util
{
	public static class DOTweenExtensions
	{
		public static void SafeKill(this Tweener tween)
		{
			if (tween != null) {
				tween.Kill ();
				tween = null;
			}
		}
	}
}
