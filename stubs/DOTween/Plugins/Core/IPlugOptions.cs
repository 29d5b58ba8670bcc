// Stand-in for DOTween's IPlugOptions (DG.Tweening.Plugins.Core): the mark of a plugin's options type.
namespace DG.Tweening.Plugins.Core
{
    public interface IPlugOptions
    {
    }
}
