/*
 * Serializable interpolator pairing a Transform target with its position behaviour; logic is
 * inherited.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace SelneTia.JalraTo.UI
{
    [Serializable]
    public class AnimationPositionInterpolator : AnimationInterpolator<Transform,TransformPositionInOutInterpolatorBehaviourBase>
    {
    }
}
