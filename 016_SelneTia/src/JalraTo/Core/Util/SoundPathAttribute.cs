/*
 * Field-only marker PropertyAttribute with no data. Its presence alone carries meaning.
 */
using System;
using UnityEngine;

namespace SelneTia.JalraTo.Core.Util {
    [AttributeUsage(AttributeTargets.Field)]
    public class SoundPathAttribute : PropertyAttribute
    {
    }
}
