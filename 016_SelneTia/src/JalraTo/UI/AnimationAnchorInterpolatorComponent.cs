/*
 * Component form of the generic interpolator, for RectTransform targets with TransformAnchor.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace SelneTia.JalraTo.UI
{
    public class AnimationAnchorInterpolatorComponent : AnimationGenericInterpolatorComponent<RectTransform, TransformAnchor>
    {
    }  
}
