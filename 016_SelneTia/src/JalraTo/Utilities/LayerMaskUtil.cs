using UnityEngine;

namespace SelneTia.JalraTo.Utilities
{
    /// <summary>
    /// Sets or clears the bit of a named layer in a layer mask.
    /// </summary>
    public static class LayerMaskUtil
    {
        public static int AddToMask(int mask, string layerName)
        {
            return mask | (1 << LayerMask.NameToLayer(layerName));
        }

        public static int RemoveFromMask(int mask, string layerName)
        {
            return mask & ~(1 << LayerMask.NameToLayer(layerName));
        }
    }
}
