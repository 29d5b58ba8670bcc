/*
 * Component specialisation that animates a UI graphic's color through a color behaviour asset.
 */
using UnityEngine.UI;

namespace SelneTia.JalraTo.UI
{
    public class AnimationGraphicColorInterpolatorComponent:AnimationGenericInterpolatorComponent<MaskableGraphic, GraphicColorInOutInterpolatorBehaviourBase>
    {
        
    }
}
