/*
 * Serializable per-device record of a model name with its chosen bundle variant and shader tier;
 * the static BundleVariantVersion lists the bundle variant names in lowercase.
 */
using System;
using UnityEngine;

namespace SelneTia.JalraTo.Utilities
{
    [Serializable]
    public class CustomDeviceSpecification
    {
        public enum BundleVariantVersionEnum
        {
            HD, // low configurations (LOW) or (MEDIUM in high resolution screen mode)
            XD // high configurations
        }

        public enum ShaderVersionEnum
        {
          HD,
          MD,
          SD // Extreme Low
        }

        private static string[] _bundleVariantVersion;
        /// <summary>
        /// Built once on first read from the enum names in declaration order, then lowercased, so
        /// it holds hd then xd; the same array instance is returned every time, so all callers
        /// share it.
        /// </summary>
        public static string[] BundleVariantVersion
        {
            get
            {
                if(_bundleVariantVersion == null)
                {
                    _bundleVariantVersion = Enum.GetNames(typeof(BundleVariantVersionEnum));

                    for (int i = 0; i < _bundleVariantVersion.Length; i++)
                    {
                        _bundleVariantVersion[i] = _bundleVariantVersion[i].ToLower();
                    }
                }
                return _bundleVariantVersion;
            }
        }

        public string              ModelName;
        public string              DevNote;
        public BundleVariantVersionEnum  VariantVersion;
        public ShaderVersionEnum ShaderVariantVersion;

        /// <summary>
        /// True only for the HD bundle paired with the SD shader tier.
        /// </summary>
        public bool IsDeviceQualifiedForLowSettings
        {
            get { return VariantVersion == BundleVariantVersionEnum.HD && ShaderVariantVersion == ShaderVersionEnum.SD; }
        }
    }
}
