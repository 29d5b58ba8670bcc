/*
 * Runs a queue of asset-bundle downloads as a Unity coroutine. AddBundle pairs each bundle with
 * its priority orderer from the shared AssetBundleInventory, and Start launches DownloadLoop. The
 * loop takes the lowest-Order entry, serves it from the cacher or through the bundle's own
 * Download, and waits for its promise to settle before taking the next. Priority and pause changes
 * mark the queue dirty so it is re-sorted at the next dequeue, or restart the loop when asked.
 * Stop and out-of-disk-space failures stop the whole Scheduler coroutine group and fail the
 * outcomes of the active bundle and of queued bundles whose names match it.
 */
using System;
using System.Text;
using System.Linq;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using CodeTitans.JSon;
using UnityEngine;

using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework;
using SelneTia.Framework.Mvp.Models.Assets.Bundle;
using SelneTia.Framework.Utilities;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;

using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Networking.Downloader;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.DataStrutures;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    public class AssetBundleScheduler : IAssetBundleScheduler, IAssetScheduler
    {
        /// <summary>
        /// Handed to the DiskUtility singleton in the constructor as its out-of-space threshold;
        /// IsOutOfDiskSpace then refuses new downloads once that check trips.
        /// </summary>
        private const long MinimumMBsOfFreeSpaceRequired = 10;

        /// <summary>
        /// Holds one handler per bundle Name, variant included. ProcessBundleDownload resets an
        /// existing entry instead of adding another, and the Outcome's Finally removes it, so a
        /// name stays here only while its download is unsettled.
        /// </summary>
        private readonly Dictionary<string, AssetBundlePromiseHandler> _promiseInProgress = new Dictionary<string, AssetBundlePromiseHandler>();


        /// <summary>
        /// Static, so its LastCheckHadSameBundleReference flag is shared by every scheduler
        /// instance and means something only right after a Contains call.
        /// </summary>
        private static readonly PrioritizedAssetBundleEqualityComparer QueueItemComparer = new PrioritizedAssetBundleEqualityComparer();
        private readonly IDownloader _downloaderComponent;
        /// <summary>
        /// Each entry is an (orderer, bundle) pair. The orderer's Order decides position, lowest
        /// first, but the list is re-sorted only when IsDirty is set.
        /// </summary>
        private readonly List<KeyValuePair<IBundlePriorityOrderer, IAssetBundle>> _queue;
        private readonly IAssetBundlesMetafileManager _assetBundlesMetafileManager;
        private readonly AssetBundleCacher _assetBundleCacher;
        private readonly AssetBundleConfigInfo _assetBundleConfigInfo;
        /// <summary>
        /// Set to the pair popped by DequeueNextElementToDownload and cleared by
        /// DisposeActiveDownload.
        /// </summary>
        private IBundlePriorityOrderer _activeBundlePriorityOrderer;
        private IAssetBundle _activeBundle;

        /// <summary>
        /// A single static instance is yielded on every pass, so the loop doesn't create a new
        /// WaitForEndOfFrame each frame.
        /// </summary>
        private static readonly WaitForEndOfFrame WaitForEndOfFrameIterator = new WaitForEndOfFrame();
        private static readonly char[] SplitChar = { '.' };

        //get notified when stuff happens
        public event Action<string> OnDownloadStarted;
        public event Action<string> OnDownloadCompleted;
        public event Action<string> OnDownloadAborted;
        public event Action<string> OnDownloadFailed;

        public AssetBundleScheduler(
            AssetBundleCacher assetBundleCacher,
            IDownloader downloaderComponent,
            IAssetBundlesMetafileManager assetBundlesMetafileManager,
            AssetBundleConfigInfo assetBundleConfigInfo)
        {
            _assetBundleCacher = assetBundleCacher;
            _downloaderComponent = downloaderComponent;
            _assetBundlesMetafileManager = assetBundlesMetafileManager;
            _assetBundleConfigInfo = assetBundleConfigInfo;
            // DiskUtility is a singleton, so creating a scheduler changes the threshold for every
            // user of it.
            DiskUtility.Instance.OutOfSpaceThreshold = MinimumMBsOfFreeSpaceRequired;
            _queue = new List<KeyValuePair<IBundlePriorityOrderer, IAssetBundle>>();
        }

        protected IAssetBundle ActiveBundle { get { return _activeBundle; } }
        /// <summary>
        /// Entries whose Order equals int.MaxValue don't count. Orders {3, int.MaxValue} give true,
        /// while {int.MaxValue} alone gives false, so Start does nothing and the loop idles.
        /// </summary>
        public bool HasItemsToProcess { get { return _queue.Count > 0 && _queue.Any(data => data.Key.Order != int.MaxValue); } }

        //poor mans dirty flag but while in isActive DownloadLoop should better be a one shot process
        private bool IsDirty { get; set; }
        private AssetBundleInventory BundleInventory { get { return AssetBundleInventory.Instance; } }

        /// <summary>
        /// Set by Start and cleared by Stop or by CheckQueueEmpty; DownloadLoop dequeues only while
        /// it is true.
        /// </summary>
        public bool IsActive { get; private set; }

        public int Count
        {
            get { return _queue.Count(); }
        }

        public void Start()
        {
            // The IsActive guard keeps a second DownloadLoop from starting while one is already
            // running.
            if (!IsActive && HasItemsToProcess)
            {
                IsActive = true;
                SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(DownloadLoop(), CoroutineScheduler.CoroutineGroupType.Scheduler);
            }
        }

        private void AddPromiseHandlerInProgress(AssetBundlePromiseHandler assetBundlePromiseHandler)
        {
            // A second handler with the same Key is ignored and the first stays registered.
            if (!_promiseInProgress.ContainsKey(assetBundlePromiseHandler.Key))
            {
                _promiseInProgress.Add(assetBundlePromiseHandler.Key, assetBundlePromiseHandler);
            }
        }

        private void RemovePromiseHandlerInProgress(string assetBundleName, bool removeListeners = true)
        {
            AssetBundlePromiseHandler assetBundlePromiseHandler;
            if (_promiseInProgress.TryGetValue(assetBundleName, out assetBundlePromiseHandler))
            {
                if (removeListeners)
                    assetBundlePromiseHandler.RemoveListeners();
                _promiseInProgress.Remove(assetBundleName);
            }
        }

        private AssetBundlePromiseHandler GetPromiseHandlerInProgress(string assetBundleName)
        {
            if (_promiseInProgress.ContainsKey(assetBundleName))
                return _promiseInProgress[assetBundleName];
            return null;
        }

        //mocked in unit tests
        protected virtual bool IsOutOfDiskSpace()
        {
            return DiskUtility.Instance.IsOutOfSpace;
        }

        /// <summary>
        /// Fails the returned promise at once for a null bundle, or with DiskOutOfSpaceException
        /// when disk space is low; DownloadLoop recognises that exception type and routes it to
        /// HandleOutOfSpace.
        /// </summary>
        private IPromise<IAssetBundle> ProcessBundleDownload(IAssetBundle assetBundle)
        {
            var promise = new Promise<IAssetBundle>();
            if (assetBundle == null)
            {
                promise.ReportFail(new Exception("No element to Download"));
            }
            else if (IsOutOfDiskSpace())
            {
                promise.ReportFail(new DiskOutOfSpaceException(string.Format("DeviceStorageFull - Cannot download assetbundle: {0}", assetBundle.Name)));
            }
            else
            {
                // An earlier handler for the same Name is pointed at the new bundle and promise,
                // because the map holds one handler per name.
                var assetBundlePromiseHandler = GetPromiseHandlerInProgress(assetBundle.Name);

                if (assetBundlePromiseHandler == null)
                {
                    assetBundlePromiseHandler = new AssetBundlePromiseHandler(assetBundle, promise);
                    AddPromiseHandlerInProgress(assetBundlePromiseHandler);
                }
                else
                {
                    assetBundlePromiseHandler.Reset(assetBundle, promise);
                }

                // The handler receives the Outcome's result or failure. Finally drops it from the
                // map, also removing its listeners, whichever way the outcome settles.
                assetBundle.Outcome
                           .Then(assetBundlePromiseHandler.Then)
                           .Fail(assetBundlePromiseHandler.Fail)
                           .Finally(() => RemovePromiseHandlerInProgress(assetBundle.Name));

                RequestAssetBundleDownload(promise, assetBundle);
            }
            return promise;
        }

        //mocked in unit tests
        protected virtual void RequestAssetBundleDownload(IPromise<IAssetBundle> assetBundlePromise, IAssetBundle assetBundle)
        {
            AssetBundleResourceManager.AssetBundleInMemoryManager.SetDirty();

            // Cache state is keyed by NameNoVariant, so variants of one bundle share it. A bundle
            // already in download or completed has the cacher's bundle dispatched straight to the
            // promise, and no new download starts.
            var state = _assetBundleCacher.GetState(assetBundle.NameNoVariant);
            if (state == AssetBundleDownloadState.InDownload || state == AssetBundleDownloadState.Completed)
            {
                assetBundlePromise.Dispatch(_assetBundleCacher.GetCachedBundle(assetBundle.NameNoVariant));
            }
            else
            {
                // Marking InDownload before calling Download makes a later request for the same
                // name take the dispatch branch above instead of downloading again.
                _assetBundleCacher.SetState(assetBundle.NameNoVariant, AssetBundleDownloadState.InDownload);
                assetBundle.Download(_downloaderComponent, _assetBundlesMetafileManager, _assetBundleConfigInfo.CacheEnabled);
            }
        }

        private void ReportDownloadAborted(IAssetBundle assetBundle)
        {
            if (assetBundle != null && OnDownloadAborted != null)
                OnDownloadAborted(assetBundle.NameNoVariant);
        }

        private void ReportDownloadCompleted(IAssetBundle assetBundle)
        {
            if (assetBundle != null && OnDownloadCompleted != null)
                OnDownloadCompleted(assetBundle.NameNoVariant);
        }


        private void ReportDownloadStarted(IAssetBundle assetBundle)
        {
            if (assetBundle != null && OnDownloadStarted != null)
                OnDownloadStarted(assetBundle.NameNoVariant);
        }

        private void ReportDownloadFailed(IAssetBundle assetBundle)
        {
            if (assetBundle != null && OnDownloadFailed != null)
                OnDownloadFailed(assetBundle.NameNoVariant);
        }

        /// <summary>
        /// Re-sorts only when IsDirty is set, then takes the first entry and keeps its orderer so
        /// ReQueueActiveDownload can pair it with the bundle again.
        /// </summary>
        private IAssetBundle DequeueNextElementToDownload()
        {
            // A null result here becomes a failed promise in ProcessBundleDownload.
            if (_queue == null || !HasItemsToProcess)
            {
                return null;
            }

            if (IsDirty == true)
            {
                IsDirty = false;
                ResortQueue();
            }

            var queueItem = _queue.PopAt(0);
            _activeBundlePriorityOrderer = queueItem.Key;
            return queueItem.Value;
        }

        /**
         * quick fix for dirty flag problem: sad but true... but the show must go on!
         */
        private void ResortQueue()
        {
            // Sorts ascending by Order: orders 5, 1 and int.MaxValue become 1, 5 and int.MaxValue,
            // so the next dequeue takes 1. List.Sort is not stable, so entries with equal Order
            // may swap places.
            _queue.Sort((a, b) => a.Key.Order.CompareTo(b.Key.Order));
        }

        /// <summary>
        /// Runs until its coroutine group is stopped. On each pass that finds the scheduler active
        /// with processable entries, it downloads one bundle and suspends until that promise
        /// settles, so this loop's downloads run one at a time. It then waits for end of frame
        /// before checking again.
        /// </summary>
        private IEnumerator DownloadLoop()
        {

            while (true)
            {
                if (IsActive && HasItemsToProcess)
                {
                    bool downloadInProgress = true;

                    _activeBundle = DequeueNextElementToDownload();
                    ReportDownloadStarted(ActiveBundle);
                    IPromise<IAssetBundle> assetBundlePromise = ProcessBundleDownload(ActiveBundle);

                    assetBundlePromise
                        .Then((IAssetBundle promiseData) =>
                        {
                            ReportDownloadCompleted(promiseData);
                            // Stops the loop if nothing processable remains; otherwise the next
                            // pass takes the next entry.
                            CheckQueueEmpty();
                            downloadInProgress = false;
                        })
                        .Fail((Exception ex) =>
                        {
                            // Out-of-space failures stop the scheduler through HandleOutOfSpace.
                            // Any other failure is handled like a completion: the loop moves on
                            // without raising OnDownloadFailed.
                            var isOutOfSpaceError = ex is DiskOutOfSpaceException;
                            if (isOutOfSpaceError)
                            {
                                HandleOutOfSpace(ex);
                            }
                            else
                            {
                                CheckQueueEmpty();
                            }
                            downloadInProgress = false;
                        });

                    // If the promise never settles, the loop stays here and no other entry is
                    // downloaded.
                    yield return new WaitUntil(() => { return !downloadInProgress; });
                }

                yield return WaitForEndOfFrameIterator;
            }
        }

        /// <summary>
        /// Fails the matching queued bundles with DiskOutOfSpaceException, then stops without
        /// requeueing. The active bundle is copied first because Stop disposes the active download
        /// and nulls ActiveBundle before its Outcome is failed here.
        /// </summary>
        private void HandleOutOfSpace(Exception outOfSpaceException)
        {
            RemoveAssociatedBundlesOfFailedDownload(ActiveBundle);
            var bundle = ActiveBundle;
            // this will dispose of the current download
            Stop(false);
            bundle.Outcome.ReportFail(outOfSpaceException);
            Log.Error(this, outOfSpaceException.Message);
        }

        /// <summary>
        /// StopAllCoroutineGroup halts every coroutine in the Scheduler group, and that group
        /// includes the running DownloadLoop.
        /// </summary>
        private void CheckQueueEmpty()
        {
            if (!HasItemsToProcess)
            {
                IsActive = false;
                SingletonBehaviour<CoroutineScheduler>.Instance.StopAllCoroutineGroup(CoroutineScheduler.CoroutineGroupType.Scheduler);
            }
        }

        /// <summary>
        /// Goes through ReQueueActiveDownload, so the active bundle and its matching queued entries
        /// are failed and reported before the request is disposed.
        /// </summary>
        public void Stop()
        {
            Stop(true);
        }

        /// <summary>
        /// Does nothing when not active. The coroutine group is stopped first so the loop can't
        /// dequeue again while the active download is torn down.
        /// </summary>
        private void Stop(bool requeueActiveDownload)
        {
            if (IsActive)
            {
                IsActive = false;
                SingletonBehaviour<CoroutineScheduler>.Instance.StopAllCoroutineGroup(CoroutineScheduler.CoroutineGroupType.Scheduler);
                if (requeueActiveDownload)
                    ReQueueActiveDownload();
                DisposeActiveDownload();
            }
        }

        /// <summary>
        /// Collects the queued entries matching the active bundle plus the active pair itself. It
        /// fails each Outcome with "Bundle aborted", raises OnDownloadFailed for each, then marks
        /// the queue for re-sort.
        /// </summary>
        private void ReQueueActiveDownload()
        {
            if (ActiveBundle != null)
            {
                var itemsToRequeue = ExtractAffiliatedBundle(ActiveBundle).ToList();
                itemsToRequeue.Add(new KeyValuePair<IBundlePriorityOrderer, IAssetBundle>(_activeBundlePriorityOrderer, ActiveBundle));

                foreach (var keyValue in itemsToRequeue)
                {
                    var bundle = keyValue.Value;
                    bundle.Outcome.ReportFail(new Exception("Bundle aborted"));
                    ReportDownloadFailed(bundle);
                }
                IsDirty = true;
            }
        }

        /// <summary>
        /// Only a still-pending Outcome has its handler unregistered and its request disposed; a
        /// settled one just has the active fields cleared.
        /// </summary>
        private void DisposeActiveDownload()
        {
            if (ActiveBundle != null)
            {
                if (ActiveBundle.Outcome.State == BasePromise.PromiseState.Pending)
                {
                    var assetBundlePromiseHandler = GetPromiseHandlerInProgress(ActiveBundle.Name);
                    if (assetBundlePromiseHandler != null)
                        RemovePromiseHandlerInProgress(assetBundlePromiseHandler.Key);
                    ActiveBundle.DisposeRequest();
                }
                _activeBundlePriorityOrderer = null;
                _activeBundle = null;
            }
        }

        /// <summary>
        /// Stop runs first, so the active download and its matching entries are failed and disposed
        /// before the rest of the queue is dropped.
        /// </summary>
        public void Reset()
        {
            Stop();
            _queue.Clear();
        }

        // this will reset the priority to the config values
        // should be used after error handling like asset bundle download error or out of disk space handling
        private void ResetPriorityOrder(bool restartImmediate = false)
        {
            // Resets every orderer in the inventory, including those whose bundles aren't queued.
            foreach (var ord in Orderers)
            {
                ord.ResetPriorityOrder();
            }

            HandleOrderChanged(restartImmediate);
        }

        /// <summary>
        /// Inventory items that don't implement IBundlePriorityOrderer are skipped by OfType.
        /// </summary>
        private IEnumerable<IBundlePriorityOrderer> Orderers
        {
            get { return BundleInventory.Items.OfType<IBundlePriorityOrderer>(); }
        }

        /// <summary>
        /// A null action returns without marking the queue dirty, and names that resolve to no
        /// orderer are skipped silently.
        /// </summary>
        private void SetPriorityProperty(Action<IBundlePriorityOrderer> ordererAction, IEnumerable<string> bundleNamesWithVariant, bool restartImmediate = false)
        {
            if (ordererAction == null)
            {
                return;
            }

            foreach (var bundle in bundleNamesWithVariant)
            {
                var orderer = GetPriorityOrderer(bundle);
                if (orderer != null)
                    ordererAction.Invoke(orderer);
            }

            HandleOrderChanged(restartImmediate);
        }

        private void SetPriorityProperty(Action<IBundlePriorityOrderer> ordererAction, IEnumerable<IAssetBundle> bundles, bool restartImmediate = false)
        {
            if (ordererAction == null)
            {
                return;
            }

            foreach (var bundle in bundles)
            {
                var orderer = GetPriorityOrderer(bundle);
                if (orderer != null)
                    ordererAction.Invoke(orderer);
            }

            HandleOrderChanged(restartImmediate);
        }

        /// <summary>
        /// Applies the action to every inventory orderer of that category, whether or not its
        /// bundle is queued.
        /// </summary>
        private void SetPriorityProperty(Action<IBundlePriorityOrderer> ordererAction, AssetBundleCategory bundleCategory, bool restartImmediate = false)
        {
            if (ordererAction == null)
            {
                return;
            }

            var bundles = Orderers.Where(orderer => orderer.BundleCategory == bundleCategory);
            foreach (var orderer in bundles)
            {
                ordererAction.Invoke(orderer);
            }

            HandleOrderChanged(restartImmediate);
        }

        /// <summary>
        /// Entries don't move at once; the dirty flag makes the next dequeue re-sort.
        /// </summary>
        private void HandleOrderChanged(bool restartImmediate)
        {
            IsDirty = true;

            if (restartImmediate)
                ForceRestartQueue(true);
        }

        /// <summary>
        /// Restarts only a running scheduler. Stop() fails the active bundle and its matching
        /// entries through ReQueueActiveDownload before Start runs the loop again.
        /// </summary>
        private void ForceRestartQueue(bool requeueActiveItem)
        {
            if (IsActive)
            {
                Stop();
                Start();
            }
        }

        public void SetPriorityOrder(PriorityOrderEnum order, IEnumerable<IAssetBundle> bundles, bool restartImmediate = false)
        {
            SetPriorityProperty((orderer => { orderer.PriorityOrder = order; }), bundles, restartImmediate);
        }

        public void SetPriorityOrder(PriorityOrderEnum order, IEnumerable<string> bundles, bool restartImmediate = false)
        {
            SetPriorityProperty((orderer => { orderer.PriorityOrder = order; }), bundles, restartImmediate);
        }

        public void SetPriorityOrder(PriorityOrderEnum order, AssetBundleCategory bundleCategory, bool restartImmediate = false)
        {
            SetPriorityProperty((orderer => { orderer.PriorityOrder = order; }), bundleCategory, restartImmediate);
        }

        /// <summary>
        /// Any effect Pause has on an orderer's Order reaches the queue only at the next re-sort.
        /// </summary>
        public void SetPaused(bool value, AssetBundleCategory bundleType, bool restartImmediate = false)
        {
            SetPriorityProperty((orderer => { orderer.Pause(value); }), bundleType, restartImmediate);
        }

        public void SetPaused(bool value, IEnumerable<IAssetBundle> bundles, bool restartImmediate = false)
        {
            SetPriorityProperty((orderer => { orderer.Pause(value); }), bundles, restartImmediate);
        }

        public void SetPaused(bool value, IEnumerable<string> bundles, bool restartImmediate = false)
        {
            SetPriorityProperty((orderer => { orderer.Pause(value); }), bundles, restartImmediate);
        }

        public void RemoveBundle(IAssetBundle assetBundle)
        {
            if (assetBundle == null)
                return;

            // The active bundle is matched by Name, while queued entries are matched by pair
            // equality below.
            bool removeActiveDownload = ActiveBundle != null && assetBundle.Name == _activeBundle.Name;
            if (removeActiveDownload)
            {
                // Removing the active bundle restarts a running scheduler, which fails and
                // disposes that download. When the scheduler isn't running, nothing happens.
                ForceRestartQueue(false);
            }
            else
            {
                var orderer = GetPriorityOrderer(assetBundle);
                if (orderer != null)
                    _queue.Remove(new KeyValuePair<IBundlePriorityOrderer, IAssetBundle>(orderer, assetBundle));
                else
                    Log.Warn(this, "Couldn't find orderer for bundle to remove: {0}", assetBundle.Name);
            }
        }

        /// <summary>
        /// Looks up by NameNoVariant, the same key AddBundle uses when queuing.
        /// </summary>
        private IBundlePriorityOrderer GetPriorityOrderer(IAssetBundle assetBundle)
        {
            return BundleInventory.GetItem(assetBundle.NameNoVariant);
        }

        /// <summary>
        /// Strips the variant by keeping the first dot-separated segment: "forest.hd" and
        /// ".forest.hd" both give "forest". A name made only of dots makes First throw
        /// InvalidOperationException.
        /// </summary>
        private IBundlePriorityOrderer GetPriorityOrderer(string bundleNameWithVariant)
        {
            var nameWithoutVariant = bundleNameWithVariant.Split(SplitChar, StringSplitOptions.RemoveEmptyEntries).First();
            IBundlePriorityOrderer orderer = null;

            if (!string.IsNullOrEmpty(nameWithoutVariant))
                orderer = BundleInventory.GetItem(nameWithoutVariant);

            return orderer;
        }

        /// <summary>
        /// Throws when NameNoVariant has no inventory item, so every entry queued here carries a
        /// non-null orderer.
        /// </summary>
        public void AddBundle(IAssetBundle bundle)
        {
            var dlInfo = GetDownloadInfoForAssetBundle(bundle.NameNoVariant);
            KeyValuePair<IBundlePriorityOrderer, IAssetBundle> queueItem = new KeyValuePair<IBundlePriorityOrderer, IAssetBundle>(dlInfo, bundle);

            AddToQueue(queueItem);
        }

        /// <summary>
        /// The comparer treats entries as equal when both Order and Name match. When Contains finds
        /// one, its last Equals call returned true and set the flag, so the method returns without
        /// adding. Queuing (5, "forest") after (2, "forest") still adds a second entry.
        /// </summary>
        private void AddToQueue(KeyValuePair<IBundlePriorityOrderer, IAssetBundle> itemToQueue)
        {
            if (_queue.Contains(itemToQueue, QueueItemComparer))
            {
                if (!QueueItemComparer.LastCheckHadSameBundleReference)
                    Log.Error(this, string.Format("cannot add duplicates to queue p:{0} b:{1}", itemToQueue.Key.Order, itemToQueue.Value.Name));
                else
                    return;
            }

            _queue.Add(itemToQueue);
            // New entries go to the end; the dirty flag moves them into Order position at the next
            // dequeue.
            IsDirty = true;
        }

        private AssetBundleDownloadInfo GetDownloadInfoForAssetBundle(string assetBundleName)
        {
            var item = BundleInventory.GetItem(assetBundleName);
            if (item == null)
                throw (new Exception(string.Format("Can't GetDownloadPriorityForAssetBundle:{0}", assetBundleName)));

            return item;
        }

        /// <summary>
        /// Raises OnDownloadFailed for the bundle itself but leaves its Outcome to the caller.
        /// Matching queued entries get both a DiskOutOfSpaceException failure and the event.
        /// </summary>
        private void RemoveAssociatedBundlesOfFailedDownload(IAssetBundle bundle)
        {
            if (bundle != null)
            {
                ReportDownloadFailed(bundle);

                var relatedBundleGroupQueueElements = ExtractAffiliatedBundle(bundle);
                foreach (var element in relatedBundleGroupQueueElements.ToList())
                {
                    element.Value.Outcome.ReportFail(new DiskOutOfSpaceException(string.Format("DeviceStorageFull - Cannot download assetbundle: {0}", element.Value.Name)));
                    ReportDownloadFailed(element.Value);
                }
            }
        }

        /// <summary>
        /// Tile bundles are matched by their sprite-sheet name instead of their own. Matching is
        /// substring containment, so "forest" also picks "forest_props" and "darkforest". A bundle
        /// without an inventory item throws here.
        /// </summary>
        private IEnumerable<KeyValuePair<IBundlePriorityOrderer, IAssetBundle>> ExtractAffiliatedBundle(IAssetBundle bundle)
        {

            var bundleInfo = BundleInventory.GetItem(bundle.NameNoVariant);
            var bundleDownloadName = bundle.NameNoVariant;
            if (bundleInfo.IsGameTileAssetBundle)
                bundleDownloadName = bundleInfo.GameSpriteSheetName;
            var queueFilter = new AssociatedBundleFilter(bundleDownloadName);
            var queueElementsToExtract = _queue.Extract(queueFilter.Filter);

            return queueElementsToExtract;
        }

        #region Debug Stuff
        /// <summary>
        /// Lists Order values in current list order, e.g. "[PriorityQueue Priority &gt; 1 &gt; 5]";
        /// the list may be unsorted while IsDirty is set.
        /// </summary>
        public string DebugGetPrioritiesInQueue()
        {
            var sb = new StringBuilder("[PriorityQueue Priority");
            _queue.ForEach(entry => sb.Append(" > " + entry.Key.Order));
            sb.Append("]");
            return sb.ToString();
        }

        /// <summary>
        /// Writes one "Order: Name" line per entry.
        /// </summary>
        public string DebugGetQueueContent()
        {
            var sb = new StringBuilder();
            _queue.ForEach(entry => sb.AppendLine(string.Format("{0}: {1}", entry.Key.Order, entry.Value.Name)));
            return sb.ToString();
        }

        #endregion

        private class AssociatedBundleFilter
        {
            private string _searchPattern;

            public AssociatedBundleFilter(string pattern)
            {
                _searchPattern = pattern;
            }

            public bool Filter(KeyValuePair<IBundlePriorityOrderer, IAssetBundle> priorityQueueEntry)
            {
                return priorityQueueEntry.Value.NameNoVariant.Contains(_searchPattern);
            }
        }


        /// <summary>
        /// Two pairs are equal only when both keys and both values are non-null with the same Order
        /// and Name. The flag records a true match, or else whether both sides hold the same bundle
        /// object.
        /// </summary>
        private class PrioritizedAssetBundleEqualityComparer : IEqualityComparer<KeyValuePair<IBundlePriorityOrderer, IAssetBundle>>
        {
            private bool _lastCheckHadSameBundleReference;

            public PrioritizedAssetBundleEqualityComparer()
            {

            }

            public bool LastCheckHadSameBundleReference
            {
                get { return _lastCheckHadSameBundleReference; }
            }

            public bool Equals(KeyValuePair<IBundlePriorityOrderer, IAssetBundle> x, KeyValuePair<IBundlePriorityOrderer, IAssetBundle> y)
            {
                bool equalValues = x.Key != null && y.Key != null && x.Key.Order == y.Key.Order &&
                                   x.Value != null && y.Value != null && x.Value.Name == y.Value.Name;
                if (equalValues)
                    _lastCheckHadSameBundleReference = true;
                else if (x.Value != null && y.Value != null)
                    _lastCheckHadSameBundleReference = ReferenceEquals(x.Value, y.Value);
                else
                    _lastCheckHadSameBundleReference = false;

                return equalValues;
            }

            /// <summary>
            /// Computes ((37*397)+Order)*397 plus the Name hash, which keeps equal pairs on equal
            /// hashes. For Order 2 and a null bundle it gives 14691*397 = 5832327.
            /// </summary>
            public int GetHashCode(KeyValuePair<IBundlePriorityOrderer, IAssetBundle> kvp)
            {
                const int primeNumber = 397;
                var hashCode = 37;

                hashCode *= primeNumber;
                if (kvp.Key != null)
                    hashCode += kvp.Key.Order;

                hashCode *= primeNumber;
                if (kvp.Value != null)
                    hashCode += kvp.Value.Name.GetHashCode();

                return hashCode;
            }
        }
    }
}
