/*
 * Contract for a scheduler that holds asset bundles in a queue and reports each download's start,
 * completion, abort or failure through events carrying a string. Callers add or remove bundles,
 * reset the scheduler, and change priority or pause state for queued bundles. The two Debug
 * methods return the queue's priorities and contents as text.
 */
using System.Collections.Generic;
using SelneTia.JalraTo.DataStrutures;
using SelneTia.Framework.Mvp.Models.Assets.Bundle;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    public interface IAssetScheduler
    {
        event System.Action<string> OnDownloadStarted;
        event System.Action<string> OnDownloadCompleted;
        event System.Action<string> OnDownloadAborted;
        event System.Action<string> OnDownloadFailed;

        void AddBundle(IAssetBundle bundle);
        void RemoveBundle(IAssetBundle assetBundle);
        void Reset();
        /// <summary>
        /// Priority and pause changes each come in three forms: bundle objects, bundle name
        /// strings, or a whole AssetBundleCategory; restartImmediate defaults to false in every
        /// overload.
        /// </summary>
        void SetPriorityOrder(PriorityOrderEnum order, IEnumerable<IAssetBundle> bundles, bool restartImmediate = false);
        void SetPriorityOrder(PriorityOrderEnum order, IEnumerable<string> bundles, bool restartImmediate = false);
        void SetPriorityOrder(PriorityOrderEnum order, AssetBundleCategory bundleCategory, bool restartImmediate = false);
        void SetPaused(bool value, AssetBundleCategory bundleType, bool restartImmediate = false);
        void SetPaused(bool value, IEnumerable<IAssetBundle> bundles, bool restartImmediate = false);
        void SetPaused(bool value, IEnumerable<string> bundles, bool restartImmediate = false);
        string DebugGetPrioritiesInQueue();
        string DebugGetQueueContent();
    }
    /// <summary>
    /// A separate single-method contract; it does not extend IAssetScheduler.
    /// </summary>
    public interface ICheckProgress
    {
        void CheckProgress();
    }
}
