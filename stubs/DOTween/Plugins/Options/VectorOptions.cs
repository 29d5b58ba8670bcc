// Stand-in for DOTween's VectorOptions (DG.Tweening.Plugins.Options): the options of a vector tween (none are set by the callers).
using DG.Tweening.Plugins.Core;

namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions : IPlugOptions
    {
    }
}
