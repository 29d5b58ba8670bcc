/*
 * Component specialisation that animates a transform's position through a position behaviour
 * asset.
 */
using UnityEngine;

namespace SelneTia.JalraTo.UI
{
    public class AnimationPositionInterpolatorComponent : AnimationGenericInterpolatorComponent<Transform, TransformPositionInOutInterpolatorBehaviourBase>
    {
        
    }
}
