/*
 * Serializable interpolator pairing an Image target with its fill behaviour; logic inherited.
 */
using System;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace SelneTia.JalraTo.UI
{
    [Serializable]
    public class AnimationFillImageInterpolator : AnimationInterpolator<Image, FillImageInOutInterpolatorBehaviourBase>
    {
    }
}
