using System;

namespace SelneTia.JalraTo.Core.Animations
{
    /// <summary>
    /// An animation started with Go that raises AnimationCompletedAction once it has finished.
    /// </summary>
    public interface INotifyAnimationComplete
    {
        event Action AnimationCompletedAction;

        void Go();
    }
}
