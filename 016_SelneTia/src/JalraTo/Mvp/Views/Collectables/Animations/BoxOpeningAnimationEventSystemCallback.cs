/*
 * Callback component for box-opening triggers; all of its behaviour comes from the generic base.
 */
using SelneTia.JalraTo.Mvp.Views.Animations;

namespace SelneTia.JalraTo.Mvp.Views.Collectables.Animations
{

    public class BoxOpeningAnimationEventSystemCallback : AbstractAnimationEventSystemCallback<BoxOpeningTriggers>
    {
    }
}
