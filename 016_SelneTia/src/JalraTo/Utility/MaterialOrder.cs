/*
 * Sets the render queue of each listed material once, at Start, from a queue group's base value
 * plus the entry's offset. The constants equal Unity's built-in queue values for Background,
 * Geometry, AlphaTest, Transparent and Overlay.
 */
using UnityEngine;

namespace SelneTia.JalraTo.Utility
{
    public class MaterialOrder : MonoBehaviour
    {
        public const int background = 1000;
        public const int geometry = 2000;
        public const int alphaTest = 2450;
        public const int transparent = 3000;
        public const int overlay = 4000;

        public MaterialProperty[] materialsProperty;

        private void Start()
        {
            for (int i = 0; i < materialsProperty.Length; i++)
            {
                MaterialProperty materialMaterialProperty = materialsProperty[i];

                // Any enum value outside the five named groups falls back to the background base.
                int order = background;
                switch (materialMaterialProperty.order)
                {
                    case MaterialProperty.MaterialQueueType.background:
                        order = background;
                        break;
                    case MaterialProperty.MaterialQueueType.geometry:
                        order = geometry;
                        break;
                    case MaterialProperty.MaterialQueueType.alphaTest:
                        order = alphaTest;
                        break;
                    case MaterialProperty.MaterialQueueType.transparent:
                        order = transparent;
                        break;
                    case MaterialProperty.MaterialQueueType.overlay:
                        order = overlay;
                        break;
                    default:
                        order = background;
                        break;
                }

                // For example, transparent with offset 10 gives 3010, and a negative offset lowers
                // the queue below the group base.
                order += materialMaterialProperty.orderOffset;

                // Entries without a material are skipped, and every renderer sharing an assigned
                // material sees the new queue.
                if (materialMaterialProperty.material != null)
                {
                    materialMaterialProperty.material.renderQueue = order;
                }
            }
        }
    }
}
