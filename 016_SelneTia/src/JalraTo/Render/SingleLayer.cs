/*
 * Holds one serialized layer index and exposes it both as the index and as a one-bit mask.
 */
using System;
using UnityEngine;

namespace SelneTia.JalraTo.Render
{
    [Serializable]
    public class SingleLayer
    {
        [SerializeField]
        private int _layerIndex;

        public int LayerIndex
        {
            get
            {
                return _layerIndex;
            }
        }

        public void Set(int layerIndex)
        {
            // Only 0 to 31 is accepted; anything else leaves the value unchanged.
            if (layerIndex >= 0 && layerIndex < 32)
            {
                _layerIndex = layerIndex;
            }
        }

        public int MaskValue
        {
            get
            {
                // Layer 5 gives 1 << 5 = 32, the bit form that layer masks such as a camera's
                // culling mask use.
                return 1 << _layerIndex;
            }
        }
    }
}
