/*
 * Behaviour asset that tweens a UI graphic's color toward the serialized start, in and out colors
 * using DOTween's color plugin.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.UI
{
	[CreateAssetMenu(fileName = "GraphicColorInterpolatorBehaviour", menuName = "JalraTo/InterpolatorBehaviours/GraphicColorInterpolator", order = 1)]
	public class GraphicColorInOutInterpolatorBehaviourBase : AbstractGenericInOutInterpolatorBehaviourBase<MaskableGraphic, Color, ColorOptions>
	{
        protected override DOGetter<Color> PropertyGetter(MaskableGraphic target)
        {
	        return delegate() { return target.color; };
        }

        protected override DOSetter<Color> PropertySetter(MaskableGraphic target)
        {
	        // Writing color replaces all four channels at once, so alpha is animated along with
	        // RGB.
	        return delegate(Color x) { target.color = x; };
        }

        protected override ABSTweenPlugin<Color, Color, ColorOptions> Plugin
        {
	        get
	        {
		        // The plugin is built once per asset and cached for later tweens.
		        if (_plugin == null)
		        {
			        _plugin = new ColorPlugin();
		        }

		        return _plugin;
	        }
        }
    }
}
