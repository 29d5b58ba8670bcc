// Stand-in for DOTween's Ease (DG.Tweening): the easing curves the callers choose from.
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutQuad,
        InOutCubic,
        OutQuart,
        OutExpo,
        InBack,
        OutBack,
        OutBounce
    }
}
