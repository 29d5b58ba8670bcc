// Stand-in for UnityEngine.SceneManagement.Scene (Unity engine): a handle on a loaded scene of the Player.
using System;

namespace UnityEngine.SceneManagement
{
    // What the engine knows of one scene while it is loaded.
    internal sealed class SceneData
    {
        public string Name;
        public int BuildIndex;
        public bool IsLoaded;
    }

    [Serializable]
    public struct Scene
    {
        internal readonly SceneData _data;

        internal Scene(SceneData data)
        {
            _data = data;
        }

        public string name
        {
            get { return _data == null ? null : _data.Name; }
        }

        public bool isLoaded
        {
            get { return _data != null && _data.IsLoaded; }
        }

        public bool IsValid()
        {
            return _data != null;
        }
    }

    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }
}
