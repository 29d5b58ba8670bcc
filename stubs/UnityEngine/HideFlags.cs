// Stand-in for UnityEngine.HideFlags (Unity engine): editor visibility flags of an object, kept as plain values.
using System;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        DontSave = 52
    }
}
