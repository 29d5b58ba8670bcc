// Stand-in for DOTween's ColorOptions (DG.Tweening.Plugins.Options): the options of a colour tween (none are set by the callers).
using DG.Tweening.Plugins.Core;

namespace DG.Tweening.Plugins.Options
{
    public struct ColorOptions : IPlugOptions
    {
    }
}
