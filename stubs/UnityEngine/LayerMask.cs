// Stand-in for UnityEngine.LayerMask (Unity engine): a bit mask of layers and the layer names of the project.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        // Unity's built-in layers; the project's own layers (its settings are not here) take
        // the free user slots from 8 up as they are first named.
        private static readonly string[] _names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };
        private static readonly System.Collections.Generic.List<string> _userNames = new System.Collections.Generic.List<string>();

        private int _mask;

        public int value
        {
            get { return _mask; }
            set { _mask = value; }
        }

        public static int NameToLayer(string layerName)
        {
            int index = Array.IndexOf(_names, layerName);
            if (index >= 0 || string.IsNullOrEmpty(layerName))
            {
                return string.IsNullOrEmpty(layerName) ? -1 : index;
            }
            lock (_userNames)
            {
                index = _userNames.IndexOf(layerName);
                if (index < 0 && _userNames.Count < 24)
                {
                    _userNames.Add(layerName);
                    index = _userNames.Count - 1;
                }
                return index < 0 ? -1 : index + 8;
            }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask._mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask = new LayerMask();
            mask._mask = intVal;
            return mask;
        }
    }
}
