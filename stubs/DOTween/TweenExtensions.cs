// Stand-in for DOTween's TweenExtensions (DG.Tweening): controls and queries on a running tween.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        /// <summary>
        /// Stops the tween for good. With `complete` it first jumps to its end and calls its
        /// completion; otherwise no completion is called. A tween never made (null) is let be, as
        /// the callers kill a tween field before its first tween.
        /// </summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null)
            {
                t.DoKill(complete);
            }
        }

        public static T Play<T>(this T t) where T : Tween
        {
            t.isPlaying = true;
            return t;
        }

        /// <summary>Seconds played, without the delay; with `includeLoops` the finished loops count too.</summary>
        public static float Elapsed(this Tween t, bool includeLoops = true)
        {
            return t.ElapsedTime(includeLoops);
        }
    }
}
