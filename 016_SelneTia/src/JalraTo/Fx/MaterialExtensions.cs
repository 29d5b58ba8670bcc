using UnityEngine;

namespace SelneTia.JalraTo.Fx
{
    public static class MaterialExtensions
    {
        /// <summary>
        /// A new material with the source's shader and properties, owned by the caller.
        /// </summary>
        public static Material Clone(this Material material)
        {
            return new Material(material);
        }
    }
}
