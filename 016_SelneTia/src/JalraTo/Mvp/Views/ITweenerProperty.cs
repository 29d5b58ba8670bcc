/*
 * A value that can jump or tween to a target using DOTween TweenCallback delegates, with an OnKill
 * hook.
 */
using DG.Tweening;

namespace SelneTia.JalraTo.Mvp.Views
{
    public interface ITweenerProperty<T>
    {
        T Value { get; }

        T JumpTo(T targetValue);

        void TweenTo(T targetValue, float tweenTime, TweenCallback start, TweenCallback onUpdate, TweenCallback onComplete);

        void OnKill();
    }
}
