// Stand-in for DOTween's NoOptions (DG.Tweening.Plugins.Options): the options of a long or double tween (none are set by the callers).
using DG.Tweening.Plugins.Core;

namespace DG.Tweening.Plugins.Options
{
    public struct NoOptions : IPlugOptions
    {
    }
}
