/*
 * Serializable interpolator pairing a MaskableGraphic with its color behaviour; logic inherited.
 */
using System;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace SelneTia.JalraTo.UI
{
    [Serializable]
    public class AnimationGraphicColorInterpolator : AnimationInterpolator<MaskableGraphic,GraphicColorInOutInterpolatorBehaviourBase>
    {
    }
}
