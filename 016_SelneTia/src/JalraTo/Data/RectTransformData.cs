/*
 * Extends TransformData with RectTransform layout values so that a UI element's placement can be
 * stored and reapplied. GetInformation copies rotation, scale, anchors, pivot and size from a
 * RectTransform and marks the data initialized. SetInformation writes the stored values back.
 * Rotation is kept as Euler angles and turned back into a quaternion when applied.
 */
using System;
using UnityEngine;
namespace SelneTia.JalraTo.Data
{
    [Serializable]
    public class RectTransformData: TransformData
    {
        public Vector2 AnchoredPosition = Vector2.zero;
        
        public Vector3 AnchoredPosition3D = Vector3.zero;

        public Vector2 AnchorMax = Vector2.zero;
        
        public Vector2 AnchorMin = Vector2.zero;
        
        public Vector2 Pivot = Vector2.zero;
        
        public Vector2 SizeDelta = Vector2.one;

        public void GetInformation(RectTransform source)
        {
            LocalRotation = source.localRotation.eulerAngles;
            LocalScale = source.localScale;
            AnchoredPosition = source.anchoredPosition;
            AnchoredPosition3D = source.anchoredPosition3D;
            AnchorMax = source.anchorMax;
            AnchorMin = source.anchorMin;
            Pivot = source.pivot;
            SizeDelta = source.sizeDelta;
            IsInitialized = true;
        }

        public void SetInformation(RectTransform source)
        {

            source.localRotation = Quaternion.Euler(LocalRotation);
            source.localScale = LocalScale;
            source.anchoredPosition = AnchoredPosition;
            // anchoredPosition3D also sets the x and y of anchoredPosition, so this later
            // assignment decides the final x and y.
            source.anchoredPosition3D = AnchoredPosition3D;
            source.anchorMax = AnchorMax;
            source.anchorMin = AnchorMin;
            source.pivot = Pivot;
            source.sizeDelta = SizeDelta;
        }
    }
}
