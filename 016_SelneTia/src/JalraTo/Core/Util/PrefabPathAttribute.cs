/*
 * Field-only PropertyAttribute that stores a display label, defaulting to "Prefab Path". It holds
 * nothing else.
 */
using System;
using UnityEngine;

namespace SelneTia.JalraTo.Core.Util
{

    [AttributeUsage(AttributeTargets.Field)]
    public class PrefabPathAttribute : PropertyAttribute
    {
        public readonly string Label;

        public PrefabPathAttribute(string label = "Prefab Path")
        {
            Label = label;
        }
    }
}
