/*
 * Records a download state per bundle name without variant, in a list that is searched linearly.
 * Only InDownload creates an entry. Completed and Aborted change an existing entry and do nothing
 * for an unknown name, and Remove deletes the first matching entry.
 */
using System.Collections.Generic;
using System.Linq;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    public class AssetBundleDownloadTracker
    {
        private List<BundleDownloadStateInfo> _bundleDownloadInfo = new List<BundleDownloadStateInfo>();

        /// <summary>
        /// States other than Completed, InDownload and Aborted, such as Undefined, are ignored.
        /// </summary>
        public void SetState(string bundleNameNoVariant, AssetBundleDownloadState state)
        {
            switch (state)
            {
                case AssetBundleDownloadState.Completed:
                    SetCompleted(bundleNameNoVariant);
                    break;
                case AssetBundleDownloadState.InDownload:
                    AddInProgress(bundleNameNoVariant);
                    break;
                case AssetBundleDownloadState.Aborted:
                    SetAborted(bundleNameNoVariant);
                    break;
            }
        }

        public void Clear()
        {
            _bundleDownloadInfo.Clear();
        }

        public BundleDownloadStateInfo GetInfo(string bundleNameNoVariant)
        {
            var state = _bundleDownloadInfo.FirstOrDefault(info => info.BundleNameNoVariant == bundleNameNoVariant);
            return state;
        }

        void SetCompleted(string bundleNameNoVariant)
        {
            var info = GetInfo(bundleNameNoVariant);

            if (info != null)
            {
                info.State = AssetBundleDownloadState.Completed;
            }
        }

        /// <summary>
        /// An existing entry is left unchanged. A name already Completed or Aborted therefore keeps
        /// that state instead of going back to InDownload.
        /// </summary>
        void AddInProgress(string bundleNameNoVariant)
        {
            var info = GetInfo(bundleNameNoVariant);
            if (info == null)
            {
                info = new BundleDownloadStateInfo(bundleNameNoVariant);
                info.State = AssetBundleDownloadState.InDownload;
                _bundleDownloadInfo.Add(info);
            }
        }

        void SetAborted(string bundleNameNoVariant)
        {
            var info = GetInfo(bundleNameNoVariant);

            if (info != null)
            {
                info.State = AssetBundleDownloadState.Aborted;
            }
        }

        /// <summary>
        /// Does nothing when the name has no entry.
        /// </summary>
        public void Remove(string bundleNameNoVariant)
        {
            var info = GetInfo(bundleNameNoVariant);

            if (info != null && _bundleDownloadInfo.Contains(info))
                _bundleDownloadInfo.Remove(info);
        }
    }
}
