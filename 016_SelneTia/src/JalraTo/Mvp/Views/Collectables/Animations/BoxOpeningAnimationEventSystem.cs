/*
 * Animation event system for box-opening triggers; all of its behaviour comes from the generic
 * base.
 */
using SelneTia.JalraTo.Mvp.Views.Animations;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Collectables.Animations
{
    public class BoxOpeningAnimationEventSystem : AbstractAnimationEventSystem<BoxOpeningTriggers>
    {
    }
}
