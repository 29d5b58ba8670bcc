// Stand-in for DOTween's FloatOptions (DG.Tweening.Plugins.Options): the options of a float tween (none are set by the callers).
using DG.Tweening.Plugins.Core;

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions : IPlugOptions
    {
    }
}
