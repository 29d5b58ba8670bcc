/*
 * Component form of the generic interpolator, pairing an Image target with its fill behaviour.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace SelneTia.JalraTo.UI
{
    public class AnimationFillImageInterpolatorComponent : AnimationGenericInterpolatorComponent<Image, FillImageInOutInterpolatorBehaviourBase>
    {
    }  
}
