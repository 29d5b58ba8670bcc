/*
 * Pairs a variant-free bundle name with its current download state, which the State property reads
 * and writes with no checks or notifications.
 */
namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    /// <summary>
    /// Bundle download state info.
    /// </summary>
    public class BundleDownloadStateInfo
    {
        public string BundleNameNoVariant;

        /// <summary>
        /// Holds the enum's default value until State is set.
        /// </summary>
        private AssetBundleDownloadState _state;

        public BundleDownloadStateInfo(string bundleNameNoVariant)
        {
            BundleNameNoVariant = bundleNameNoVariant;
        }

        public AssetBundleDownloadState State
        {
            get
            {
                return _state;
            }

            set
            {
                _state = value;
            }
        }
    }
}
