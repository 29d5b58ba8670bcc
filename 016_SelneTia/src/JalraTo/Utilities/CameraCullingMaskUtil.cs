/*
 * Turns rendering of one named layer on or off for a camera by rewriting its culling mask through
 * LayerMaskUtil's add and remove helpers.
 */
using UnityEngine;

namespace SelneTia.JalraTo.Utilities
{
    public static class CameraCullingMaskUtil
    {
        public static void AddToCullingMask(Camera camera, string layerName)
        {
            camera.cullingMask = LayerMaskUtil.AddToMask(camera.cullingMask, layerName);
        }

        public static void RemoveFromCullingMask(Camera camera, string layerName)
        {
            camera.cullingMask = LayerMaskUtil.RemoveFromMask(camera.cullingMask, layerName);
        }
    }
}
