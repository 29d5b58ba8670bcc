// Stands in for UnityEngine.Video.VideoPlayer: callers import UnityEngine.Video without calling into it, so the player is an empty component that plays nothing.
namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
    }
}
