/*
 * Field-only PropertyAttribute that stores a display label, defaulting to "Animator Path". It
 * carries no other data.
 */
using System;
using UnityEngine;

namespace SelneTia.JalraTo.Core.Util
{

    [AttributeUsage(AttributeTargets.Field)]
    public class AnimatorPathAttribute : PropertyAttribute
    {
        public readonly string Label;

        public AnimatorPathAttribute(string label = "Animator Path")
        {
            Label = label;
        }
    }
}
