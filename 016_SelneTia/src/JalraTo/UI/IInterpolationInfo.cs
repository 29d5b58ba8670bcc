/*
 * Handle returned by interpolators, used for completion notice and forced update.
 */
namespace SelneTia.JalraTo.UI
{
    public interface IInterpolationInfo
    {
        void AnimationCompleted();
        void ForceUpdate();
    }
}
