// Stand-in for DOTween's Tweener (DG.Tweening): a tween that animates one value (see TweenerCore).
namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
    }
}
