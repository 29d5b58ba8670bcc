/*
 * Serializable entry that names a material, the queue group it belongs to and an offset added to
 * that group's base render queue value.
 */
using System;
using UnityEngine;

namespace SelneTia.JalraTo.Utility
{
    [Serializable]
    public class MaterialProperty
    {
        public enum MaterialQueueType
        {
            background,
            geometry,
            alphaTest,
            transparent,
            overlay
        }

        public MaterialQueueType order;

        public int orderOffset;

        public Material material;
    }
}
