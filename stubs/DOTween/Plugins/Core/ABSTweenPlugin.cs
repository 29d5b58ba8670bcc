// Stand-in for DOTween's ABSTweenPlugin<T1,T2,TPlugOptions> (DG.Tweening.Plugins.Core): the arithmetic a tween uses for one value type.
namespace DG.Tweening.Plugins.Core
{
    /// <summary>
    /// T1 is the type read and written through the getter and setter, T2 the type the start,
    /// end and change are kept in.
    /// </summary>
    public abstract class ABSTweenPlugin<T1, T2, TPlugOptions> where TPlugOptions : struct, IPlugOptions
    {
        /// <summary>The start, from the value the getter read when the tween began.</summary>
        public abstract T2 ConvertToStartValue(T1 value);

        /// <summary>How far the tween moves: end less start.</summary>
        public abstract T2 GetChangeValue(T2 startValue, T2 endValue);

        /// <summary>
        /// The value at `easedPosition` (0 is the start, 1 the end; an ease may go past either).
        /// </summary>
        public abstract T1 Evaluate(TPlugOptions options, T2 startValue, T2 changeValue, float easedPosition);
    }
}
