// Stands in for UnityEngine.Rendering.ShadowCastingMode: callers import UnityEngine.Rendering without calling into it, and nothing casts shadows here.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1
    }
}
