/*
 * Serializable interpolator pairing a RectTransform target with a TransformAnchor behaviour; all
 * logic is inherited.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace SelneTia.JalraTo.UI
{
    [Serializable]
    public class AnimationAnchorInterpolator : AnimationInterpolator<RectTransform, TransformAnchor>
    {
    }
}
