/*
 * Gates one asset bundle scheduler behind a mask of permission flags and passes everything else
 * through to it. The constructor builds the scheduler through the factory and fills the mask with
 * the default flags. After AddBundle, any SetFlag or ClearFlag, or an unpause with queued work,
 * EvaluateOperation calls Start when the mask Has those defaults and Stop otherwise. Download
 * events, bundle removal, priority changes and debug output go straight to the scheduler without
 * touching the mask. Reset restores the default mask but leaves starting and stopping to the next
 * call that evaluates.
 */
using System;
using System.Collections.Generic;
using SelneTia.JalraTo.DataStrutures;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using SelneTia.Framework.Mvp.Models.Assets.Bundle;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    public class AssetBundleSchedulerManager : IAssetBundleSchedulerManager, IAssetScheduler
    {
        private readonly IAssetBundleScheduler _assetBundleScheduler;

        private readonly AssetBundleSchedulerFlags _bitMask;
        /// <summary>
        /// Serves both as the starting mask and as the set EvaluateOperation tests with Has, so the
        /// scheduler may run from the start without any SetFlag call.
        /// </summary>
        private readonly AssetBundleScheduleFlags[] DefaultBitMaskState = {AssetBundleScheduleFlags.Application, AssetBundleScheduleFlags.DownloadsPermitted, AssetBundleScheduleFlags.Error, AssetBundleScheduleFlags.NetworkLoss, AssetBundleScheduleFlags.WebOrSupportPage, AssetBundleScheduleFlags.OutOfSpace};

        public AssetBundleSchedulerManager(AssetBundleCacher assetBundleCacher, IDownloader downloaderComponent, IAssetBundlesMetafileManager assetBundlesMetafileManager, AssetBundleConfigInfo assetBundleConfigInfo)
        {
            AssetBundleSchedulerFactory factory = new AssetBundleSchedulerFactory(assetBundleCacher, downloaderComponent, assetBundlesMetafileManager, assetBundleConfigInfo);
            _assetBundleScheduler = factory.Create();
            // Nothing is started here; the first AddBundle or flag change performs the first
            // evaluation.
            _bitMask = new AssetBundleSchedulerFlags(DefaultBitMaskState);
        }


        #region IAssetBundleSchedulerManager

        /// <summary>
        /// The accessors attach and detach handlers on the inner scheduler. A handler must
        /// therefore be removed with the same delegate it was added with, and it is raised by the
        /// scheduler itself.
        /// </summary>
        public event Action<string> OnDownloadStarted
        {
            add { _assetBundleScheduler.OnDownloadStarted += value; }
            remove { _assetBundleScheduler.OnDownloadStarted -= value; }
        }

        public event Action<string> OnDownloadCompleted
        {
            add { _assetBundleScheduler.OnDownloadCompleted += value; }
            remove { _assetBundleScheduler.OnDownloadCompleted -= value; }
        }

        public event Action<string> OnDownloadAborted
        {
            add { _assetBundleScheduler.OnDownloadAborted += value; }
            remove { _assetBundleScheduler.OnDownloadAborted -= value; }
        }

        public event Action<string> OnDownloadFailed
        {
            add { _assetBundleScheduler.OnDownloadFailed += value; }
            remove { _assetBundleScheduler.OnDownloadFailed -= value; }
        }

        /// <summary>
        /// Evaluating after queueing lets a newly added bundle begin at once when the flags allow
        /// it.
        /// </summary>
        public void AddBundle(IAssetBundle bundle)
        {
            _assetBundleScheduler.AddBundle(bundle);
            EvaluateOperation();
        }

        /// <summary>
        /// Does not re-evaluate, so the scheduler keeps its current running state.
        /// </summary>
        public void RemoveBundle(IAssetBundle assetBundle)
        {
            _assetBundleScheduler.RemoveBundle(assetBundle);
        }

        public void Reset()
        {
            _assetBundleScheduler.Reset();
            _bitMask.Set(DefaultBitMaskState);
        }

        /// <summary>
        /// This overload, the params overload and both ClearFlag overloads re-evaluate after every
        /// change, so each call can start or stop the scheduler.
        /// </summary>
        public void SetFlag(AssetBundleScheduleFlags setFlag)
        {
            _bitMask.Set(setFlag);
            EvaluateOperation();
        }

        public void SetFlag(params AssetBundleScheduleFlags[] setFlag)
        {
            _bitMask.Set(setFlag);
            EvaluateOperation();
        }

        public void ClearFlag(AssetBundleScheduleFlags removeFlag)
        {
            _bitMask.Clear(removeFlag);
            EvaluateOperation();
        }

        public void ClearFlag(params AssetBundleScheduleFlags[] removeFlag)
        {
            _bitMask.Clear(removeFlag);
            EvaluateOperation();
        }


        /// <summary>
        /// The single place that turns the mask into a run state; Start or Stop is issued on every
        /// call, even when the result has not changed.
        /// </summary>
        private void EvaluateOperation()
        {
            if (_bitMask.Has(DefaultBitMaskState))
            {
                _assetBundleScheduler.Start();
            }
            else
            {
                _assetBundleScheduler.Stop();
            }
        }
        /// <summary>
        /// Writes the single-line mask state at debug level.
        /// </summary>
        public void LogMaskState()
        {
            Log.Debug(this, "EvaluateOperation: {0}", DebugGetFlagsState(true));
        }

        /// <summary>
        /// Priority changes are forwarded unchanged and never re-evaluate the mask.
        /// </summary>
        public void SetPriorityOrder(PriorityOrderEnum order, IEnumerable<IAssetBundle> bundles, bool restartImmediate = false)
        {
            _assetBundleScheduler.SetPriorityOrder(order, bundles, restartImmediate);
        }

        public void SetPriorityOrder(PriorityOrderEnum order, IEnumerable<string> bundles, bool restartImmediate = false)
        {
            _assetBundleScheduler.SetPriorityOrder(order, bundles, restartImmediate);
        }

        public void SetPriorityOrder(PriorityOrderEnum order, AssetBundleCategory bundleType, bool restartImmediate = false)
        {
            _assetBundleScheduler.SetPriorityOrder(order, bundleType, restartImmediate);
        }

        /// <summary>
        /// Only an unpause can lead to an evaluation; see CheckToStartSchedulerOnPauseChanged.
        /// </summary>
        public void SetPaused(bool value, AssetBundleCategory bundleType, bool restartImmediate = false)
        {
            _assetBundleScheduler.SetPaused(value, bundleType, restartImmediate);
            CheckToStartSchedulerOnPauseChanged(value);
        }

        public void SetPaused(bool value, IEnumerable<IAssetBundle> bundles, bool restartImmediate = false)
        {
            _assetBundleScheduler.SetPaused(value, bundles, restartImmediate);
            CheckToStartSchedulerOnPauseChanged(value);
        }

        public void SetPaused(bool value, IEnumerable<string> bundles, bool restartImmediate = false)
        {
            _assetBundleScheduler.SetPaused(value, bundles, restartImmediate);
            CheckToStartSchedulerOnPauseChanged(value);
        }

        /// <summary>
        /// Pausing returns early. Unpausing evaluates only when the scheduler reports queued work,
        /// so unpausing an empty scheduler neither starts nor stops it.
        /// </summary>
        private void CheckToStartSchedulerOnPauseChanged(bool isPaused)
        {
            if (isPaused)
            {
                return;
            }
            if (_assetBundleScheduler.HasItemsToProcess)
            {
                EvaluateOperation();
            }
        }
        #endregion

        #region Debugging

        /// <summary>
        /// Debug helpers that return text from the mask and the scheduler's queue; they change no
        /// state.
        /// </summary>
        public string DebugGetFlagsState(bool singleLine)
        {
            return _bitMask.GetPrettyPrintState(singleLine);
        }

        public string DebugGetQueueContent()
        {
            return _assetBundleScheduler.DebugGetQueueContent();
        }

        public string DebugGetPrioritiesInQueue()
        {
            return _assetBundleScheduler.DebugGetPrioritiesInQueue();
        }

        #endregion
    }
}
