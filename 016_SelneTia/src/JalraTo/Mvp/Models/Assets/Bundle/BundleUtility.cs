/*
 * Answers build questions about bundles. Both app-slicing properties are constant false. The
 * enterprise check lowercases the Unity application identifier and looks for the substring
 * "enterprise", so an identifier ending in ".Enterprise" matches.
 */
using SelneTia.JalraTo.Assets;
using SelneTia.JalraTo.DataStrutures;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.CyleBex.Core.Logging;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    public class BundleUtility
    {
        private static string IOSBundleEnterpriseIdentifierKey = "enterprise";

        public BundleUtility()
        {
        }

        private static bool ContainTheiOSEnterpiseKey(string identifier)
        {
            return identifier.ToLower().Contains(IOSBundleEnterpriseIdentifierKey);
        }

        private static bool IsAnEnterpriseBuild
        {
            // Evaluated on every read, never cached.
            get { return ContainTheiOSEnterpiseKey(UnityEngine.Application.identifier); }
        }

        public static bool IsAppSlicingEnabled
        {
            get { return false; }
        }

        public static bool IsRuntimeAppSlicingEnabled
        {
            get { return false; }
        }
    }
}
