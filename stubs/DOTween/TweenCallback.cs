// Stand-in for DOTween's TweenCallback (DG.Tweening): the callback a tween calls on start, update, completion and kill.
namespace DG.Tweening
{
    public delegate void TweenCallback();
}
