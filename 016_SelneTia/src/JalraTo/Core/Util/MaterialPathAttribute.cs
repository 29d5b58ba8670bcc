/*
 * Field-only PropertyAttribute that stores a display label, defaulting to "Material Path". It
 * carries no other data.
 */
using System;
using UnityEngine;

namespace SelneTia.JalraTo.Core.Util
{

    [AttributeUsage(AttributeTargets.Field)]
    public class MaterialPathAttribute : PropertyAttribute
    {
        public readonly string Label;

        public MaterialPathAttribute(string label = "Material Path")
        {
            Label = label;
        }
    }
}
