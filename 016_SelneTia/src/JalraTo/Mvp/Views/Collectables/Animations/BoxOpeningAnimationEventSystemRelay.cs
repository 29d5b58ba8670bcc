/*
 * Relay for box-opening triggers; DisallowMultipleComponent limits each GameObject to one.
 */
using SelneTia.JalraTo.Mvp.Views.Animations;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Collectables.Animations
{
    [DisallowMultipleComponent]
    public class BoxOpeningAnimationEventSystemRelay : AbstractAnimationEventSystemRelay<BoxOpeningTriggers>
    {

    }
}
