/*
 * Stops the preloader music when the curtain view is enabled, and plays the curtain sound when its
 * animation event fires.
 */
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.Framework.Audio;

namespace SelneTia.JalraTo.Views
{
    public class LobbyCurtainOpenView : BaseViewAnimation
    {
        public void OnEnable()
        {
            StopClip("Preloader Music");
        }

        public void AnimationEventTrigger()
        {
            // Runs the base class's trigger handling before the curtain sound starts.
            OnTriggerAnimation();
           PlayClip("Curtains Opening", 0f, false, AudioGroups.Sounds);
        }
    }
}
