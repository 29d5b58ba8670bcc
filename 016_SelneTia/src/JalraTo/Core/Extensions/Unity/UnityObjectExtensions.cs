using UnityEngine;

namespace SelneTia.JalraTo.Core.Extensions.Unity
{
    /// <summary>
    /// Helpers on engine objects.
    /// </summary>
    public static class UnityObjectExtensions
    {
    }
}
