using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Data.Jackpot2D;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.Render;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Missions;
using SelneTia.Framework.Utilities;
using UnityEngine;
using UnityEngine.UI;
using Log = SelneTia.CyleBex.Core.Logging.Log;

namespace SelneTia.JalraTo.Mvp.Views
{
    /// <summary>
    ///     Handle the objective items.
    /// </summary>
    public sealed class ObjectiveItems : IDisposable
    {
        #region Fields

        /// <summary>
        ///     Referencing the missionComplete action.
        /// </summary>
        private Action _missionComplete;

        /// <summary>
        ///     Referencing the loadedCallback.
        /// </summary>
        private Action _loadedCallback;

        /// <summary>
        ///     Referencing the collectionInProgressCallback.
        /// </summary>
        private Action<bool> _collectionInProgressCallback;

        /// <summary>
        ///     The collection of objectives presenters.
        /// </summary>
        private IEnumerable<CashmanMissionObjectivePresenter> _objectivesPresenters;

        /// <summary>
        ///     The coroutine for ObjectiveItems Complete.
        /// </summary>
        private IEnumerator _objectiveItemsCompleteCoroutine;

        /// <summary>
        ///     The reward animation delegate.
        /// </summary>
        private readonly Func<RewardType, IPromise> _rewardAnimationDelegate;

        #endregion Fields

        #region Resource Constants

        /// <summary>
        /// The mission objective icon configuration path.
        /// </summary>
        private const string MissionObjectiveIconConfigurationPath = "ui/MissionObjectiveIconConfigurationDatabase";

        #endregion Resource Constants

        #region Mission Progress Constants

        /// <summary>
        /// The landscape number of minimum element to reset position all qualify games.
        /// </summary>
        private const int LandscapeNumberOfMinElementToResetPositionAllQualifyGames = 5;

        /// <summary>
        /// The landscape number of minimum element to reset position with qualify games.
        /// </summary>
        private const int LandscapeNumberOfMinElementToResetPositionWithQualifyGames = 4;

        /// <summary>
        /// The portrait number of minimum element to reset position all qualify games.
        /// </summary>
        private const int PortraitNumberOfMinElementToResetPositionAllQualifyGames = 7;

        /// <summary>
        /// The portrait number of minimum element to reset position with qualify games.
        /// </summary>
        private const int PortraitNumberOfMinElementToResetPositionWithQualifyGames = 5;

        #endregion Mission Progress Constants

        /// <summary>
        ///     The last objective completed.
        /// </summary>
        private int _lastObjectiveCompleted;

        #region Events

        /// <summary>
        ///     Occurs when Mission Complete.
        /// </summary>
        private event Action MissionComplete
        {
            add => _missionComplete = (Action)Delegate.Combine(_missionComplete, value);
            remove => _missionComplete = (Action)Delegate.Remove(_missionComplete, value);
        }

        /// <summary>
        ///     Occurs when loaded.
        /// </summary>
        private event Action LoadedCallback
        {
            add => _loadedCallback = (Action)Delegate.Combine(_loadedCallback, value);
            remove => _loadedCallback = (Action)Delegate.Remove(_loadedCallback, value);
        }

        /// <summary>
        /// Occurs when CollectionInProgress.
        /// </summary>
        private event Action<bool> CollectionInProgress
        {
            add => _collectionInProgressCallback = (Action<bool>)Delegate.Combine(_collectionInProgressCallback, value);
            remove => _collectionInProgressCallback = (Action<bool>)Delegate.Remove(_collectionInProgressCallback, value);
        }

        #endregion Events

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="ObjectiveItems" /> class.
        /// </summary>
        /// <param name="assetModel">The prefab provider.</param>
        /// <param name="isMissionProgressionTypeSequential">if set to <c>true</c> [is mission progression type sequential].</param>
        /// <param name="hasQualifyingGames">if set to <c>true</c> [if this mission has Qualify Games].</param>
        /// <param name="isApplicationInPortrait">if set to <c>true</c> [is application in portrait].</param>
        /// <param name="scrollListContoller">The scroll rect container.</param>
        /// <param name="objectives">The objectives.</param>
        /// <param name="prefab">Mission Objective prefab.</param>
        /// <param name="loadedCallback">The loaded callback.</param>
        /// <param name="missionComplete">Invoked when all the mission items were completed.</param>
        /// <param name="rewardAnimationDelegate">The reward animation delegate.</param>
        public ObjectiveItems(IAssetModel assetModel, bool isMissionProgressionTypeSequential, bool hasQualifyingGames, bool isApplicationInPortrait,
            ScrollListContoller scrollListContoller, IEnumerable<IObjective> objectives,
            UnityEngine.Object prefab, Action loadedCallback, Action missionComplete, Func<RewardType, IPromise> rewardAnimationDelegate,
            Action<bool> collectionInProgressCallback)
        {
            // Without qualifying games the list takes more rows before it scrolls: 5 in landscape
            // and 7 in portrait, against 4 and 5 with qualifying games.
            var landscapeNumberOfMinElementToResetPosition = !hasQualifyingGames
                ? LandscapeNumberOfMinElementToResetPositionAllQualifyGames
                : LandscapeNumberOfMinElementToResetPositionWithQualifyGames;

            var portraitNumberOfMinElementToResetPosition = !hasQualifyingGames
                ? PortraitNumberOfMinElementToResetPositionAllQualifyGames
                : PortraitNumberOfMinElementToResetPositionWithQualifyGames;

            AssetModel = assetModel;
            ScrollList = scrollListContoller;

            // This must run before any layout call, because NumberOfMinElementToResetPosition and
            // the content layout group are only set here.
            ScrollList.Init(isApplicationInPortrait, landscapeNumberOfMinElementToResetPosition, portraitNumberOfMinElementToResetPosition);
            _loadedCallback = loadedCallback;
            _missionComplete = missionComplete;
            _collectionInProgressCallback = collectionInProgressCallback;
            _rewardAnimationDelegate = rewardAnimationDelegate;
            IsMissionProgressionTypeSequential = isMissionProgressionTypeSequential;

            // Items are built only after the icon configuration has loaded. If loading fails, only
            // an error is logged, so no items appear and the loaded callback is never raised.
            LoadMissionObjectiveIconConfiguration()
            .Then(missionObjectiveIconConfiguration =>
            {
                ObjetiveIconConfigurationDatabase = missionObjectiveIconConfiguration;
                Initialize(objectives, prefab);
            })
            .Fail(ex =>
            {
                Log.Error(this, ex.Message);
            });
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the asset model.
        /// </summary>
        /// <value>The asset model.</value>
        private IAssetModel AssetModel { get; set; }

        /// <summary>
        ///     Gets the scroll rect container.
        /// </summary>
        /// <value>The scroll list.</value>
        private ScrollListContoller ScrollList { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is mission progression type sequential.
        /// </summary>
        /// <value><c>true</c> if this instance is mission progression type sequential; otherwise, <c>false</c>.</value>
        private bool IsMissionProgressionTypeSequential { get; set; }

        /// <summary>
        /// Gets the Objetive Icon Configuration Database.
        /// </summary>
        /// <value>The MissionObjectiveIconConfigurationDatabase.</value>
        private MissionObjectiveIconConfigurationDatabase ObjetiveIconConfigurationDatabase { get; set; }

        /// <summary>
        ///     Gets a value indicating whether this instance is mission complete.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is mission complete; otherwise, <c>false</c>.
        /// </value>
        public bool IsMissionComplete { get; private set; }

        #endregion Properties

        #region Private Methods

        /// <summary>
        /// Loads the mission objective icon configuration.
        /// </summary>
        /// <returns>A promise for the configuration data object.</returns>
        private IPromise<MissionObjectiveIconConfigurationDatabase> LoadMissionObjectiveIconConfiguration()
        {
            // This is a wrapper promise, so a loaded asset of the wrong type is reported as a
            // failure instead of being passed on.
            var promise = new Promise<MissionObjectiveIconConfigurationDatabase>();

            AssetModel.LoadAsset<UnityEngine.Object>(MissionObjectiveIconConfigurationPath)
              .Then(configurationPrefab =>
              {
                  // Any other asset type, including none, fails with the configured path in the
                  // message.
                  if (configurationPrefab is MissionObjectiveIconConfigurationDatabase fantasyProductConfiguration)
                  {
                      promise.Dispatch(fantasyProductConfiguration);
                  }
                  else
                  {
                      promise.ReportFail(new UnityException(
                          string.Format("missionObjectiveIconConfiguration Failed to load at path {0}", MissionObjectiveIconConfigurationPath)));
                  }
              })
              .Fail(promise.ReportFail)
              .Progress(promise.ReportProgress);

            return promise;
        }

        /// <summary>
        ///     Creates a new instance of <see cref="ObjectiveItems" /> class.
        /// </summary>
        /// <param name="objectives">The objectives.</param>
        /// <param name="prefab">Mission Objective prefab.</param>
        private void Initialize(IEnumerable<IObjective> objectives, UnityEngine.Object prefab)
        {
            // Scrolling stays off while items are built and is turned back on only in the delayed
            // call.
            ScrollList.EnableScrollMovement(false);
            GenerateObjectiveItems(objectives, prefab);
        }

        /// <summary>
        ///     Generate ObjectiveItems.
        /// </summary>
        /// <param name="objectives">The objectives.</param>
        /// <param name="prefab">Mission Objective prefab.</param>
        private void GenerateObjectiveItems(IEnumerable<IObjective> objectives, UnityEngine.Object prefab)
        {
            // Old rows are cleared first, so calling this again replaces the list instead of
            // adding to it.
            ScrollList.CleanupContainer();
            // The objectives are counted here and enumerated again below, so the sequence must
            // give the same items both times.
            ScrollList.SetupContainerLayout(objectives.Count());

            // Set ScrollRect activeSelf false to avoid to draw GameObjects when are instantiated, we set it true on TransitionIn start.
            ScrollList.gameObject.SetActive(false);

            var previousItemComplete = false;
            var idx = 0;
            var objectivePresenters = new List<CashmanMissionObjectivePresenter>();

            foreach (var objective in objectives)
            {
                var newObjective = Instantiator.Instantiate(prefab as GameObject, ScrollList.ContainerRectTransform);
                // Each view needs the icon database, so it is set right after the object is
                // created.
                newObjective.GetComponent<CashmanMissionObjectiveView>().ObjetiveIconConfigurationDatabase = ObjetiveIconConfigurationDatabase;

                var objectivePresenter = newObjective.GetComponent<CashmanMissionObjectivePresenter>();
                if (IsMissionProgressionTypeSequential)
                {
                    // In sequential missions the first objective and any objective right after a
                    // completed one get false; all others get true. ObjectiveCompleted later sets
                    // IsLocked to false on the next one.
                    if (idx == 0 || previousItemComplete)
                    {
                        objectivePresenter.Initialize(objective, false, _rewardAnimationDelegate);
                    }
                    else
                    {
                        objectivePresenter.Initialize(objective, true, _rewardAnimationDelegate);
                    }

                    previousItemComplete = objective.IsCompleted;

                    if (previousItemComplete)
                    {
                        // This holds the count of objectives up to the last completed one. For
                        // example, if objectives 0 and 1 are done and 2 is not, it is 2.
                        _lastObjectiveCompleted = idx + 1;
                    }
                }
                else
                {
                    // Non-sequential missions always pass false.
                    objectivePresenter.Initialize(objective, false, _rewardAnimationDelegate);
                }

                objectivePresenters.Add(objectivePresenter);

                idx++;
            }

            // The list order fixes the indexes used by the event handlers and by ElementAt.
            _objectivesPresenters = objectivePresenters.AsEnumerable();

            GenerateItemsComplete();
        }

        /// <summary>
        /// Generates the items complete.
        /// </summary>
        private void GenerateItemsComplete()
        {
            // Handlers are bound before the 0.25 s delay, so events raised in that gap are still
            // handled.
            BindToObjectiveEvents();
            ActivateSpriteBatchers();
            LayoutRebuilder.ForceRebuildLayoutImmediate(ScrollList.ScrollRectTransform);
            ScrollList.ScrollRect.StopMovement();

            // Objective Items Complete
            _objectiveItemsCompleteCoroutine = SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(
                    CoroutineScheduler.ExecuteAfterSeconds(0.25f, GenerateItemsCompleteDelayCall, true), CoroutineScheduler.CoroutineGroupType.AppGroup);
        }

        /// <summary>
        /// Activates the sprite batchers.
        /// </summary>
        private void ActivateSpriteBatchers()
        {
            var spriteBatcherHelpers = ScrollList.ContainerRectTransform.GetComponentsInChildren<SpriteBatcherHelper>(true);

            foreach (var spriteBatcherHelper in spriteBatcherHelpers)
            {
                spriteBatcherHelper.Activate();
            }
        }

        /// <summary>
        /// Generates the items complete with delay call.
        /// </summary>
        private void GenerateItemsCompleteDelayCall()
        {
            // If ScrollList is null, the loaded callback is not raised.
            if (ScrollList != null)
            {
                // Reactivate ScrollRect because we were deactivating in GenerateObjectiveItems.
                ScrollList.gameObject.SetActive(true);
                // The list must be active again before the scroll position is set.
                ResetScrollPosition();
                ScrollList.EnableScrollMovement(true);

                // Check if all objetives are completed and state received rewards
                CheckObjectivesCompletedAndRewardsCollected();
                _loadedCallback.Call();
            }
        }

        /// <summary>
        /// Resets the scroll position.
        /// </summary>
        private void ResetScrollPosition()
        {
            // Lists at or under the threshold are not scrolled.
            if (_objectivesPresenters.Count() > ScrollList.NumberOfMinElementToResetPosition)
            {
                if (IsMissionProgressionTypeSequential)
                {
                    if (_lastObjectiveCompleted == 0)
                    {
                        ScrollList.ZeroScrollPosition();
                    }
                    else if (_lastObjectiveCompleted == _objectivesPresenters.Count())
                    {
                        ScrollList.SetScrollNormalizedPosition(1f);
                    }
                    else
                    {
                        // The list scrolls to the fraction of objectives completed. For example, 2
                        // done of 8 gives 0.25; SetScrollNormalizedPosition then flips it for
                        // vertical lists.
                        var currentNormalizedPosition = _lastObjectiveCompleted *
                            (1f / _objectivesPresenters.Count());

                        ScrollList.SetScrollNormalizedPosition(currentNormalizedPosition);
                    }
                }
                else
                {
                    ScrollList.ZeroScrollPosition();
                }
            }
        }

        /// <summary>
        ///     Bind to objective events.
        /// </summary>
        private void BindToObjectiveEvents()
        {
            // Each lambda captures its own index, which matches the presenter's place in
            // _objectivesPresenters.
            _objectivesPresenters.ForEachIndex((objectivePresenter, index) =>
            {
                objectivePresenter.ObjectiveCompleted += () =>
                {
                    ObjectiveCompleted(index);
                };

                objectivePresenter.RewardsCollectStarted += () =>
                {
                    RewardsCollectStarted(index);
                };

                objectivePresenter.RewardsCollectFailed += () =>
                {
                    RewardsCollectFailed(index);
                };

                objectivePresenter.RewardsCollectCompleted += () =>
                {
                    RewardsCollectCompleted(index);
                };
            });
        }

        /// <summary>
        ///     UnBind from objective events.
        /// </summary>
        private void UnBindFromObjectiveEvents()
        {
            if (_objectivesPresenters == null)
            {
                return;
            }

            foreach (var objectivePresenter in _objectivesPresenters)
            {
                // Handlers are not removed one by one; each presenter is disposed instead.
                objectivePresenter.Dispose();
            }
        }

        /// <summary>
        ///     Objective completed.
        /// </summary>
        /// <param name="index">Index of the objective completed.</param>
        private void ObjectiveCompleted(int index)
        {
            // Completing an objective unlocks only the next one. The last objective has no next
            // one, and non-sequential missions never lock.
            var idx = index + 1;

            if (!IsMissionProgressionTypeSequential ||
                idx >= _objectivesPresenters.Count())
            {
                return;
            }

            var objectivePresenter = _objectivesPresenters.ElementAt(idx);
            objectivePresenter.IsLocked.Value = false;
        }

        /// <summary>
        /// Rewards the collect started.
        /// </summary>
        /// <param name="index">The index.</param>
        private void RewardsCollectStarted(int index)
        {
            // While one reward is collected, every other objective is made non-interactive. The
            // collecting one is left as it is.
            _collectionInProgressCallback.Call(true);
            SetInteractiveOnObjectivePresentersExcludingIndex(false, index);
        }

        /// <summary>
        /// Rewards the collect failed.
        /// </summary>
        /// <param name="index">The index.</param>
        private void RewardsCollectFailed(int index)
        {
            // A failed collection restores interactivity on the others but does not check for
            // mission completion.
            _collectionInProgressCallback.Call(false);
            SetInteractiveOnObjectivePresentersExcludingIndex(true, index);
        }

        /// <summary>
        /// Rewards the collect completed.
        /// </summary>
        /// <param name="idx">The index.</param>
        private void RewardsCollectCompleted(int idx)
        {
            _collectionInProgressCallback.Call(false);
            SetInteractiveOnObjectivePresentersExcludingIndex(true, idx);
            // Completion is checked only after a collect finishes, and once on load.
            CheckObjectivesCompletedAndRewardsCollected();
        }

        /// <summary>
        /// Sets the interactive on objective presenters excluding index.
        /// </summary>
        /// <param name="interactive">if set to <c>true</c> [interactive].</param>
        /// <param name="index">The index.</param>
        private void SetInteractiveOnObjectivePresentersExcludingIndex(bool interactive, int index)
        {
            // Each presenter is paired with its list index so that the one at the given index is
            // skipped.
            _objectivesPresenters.Select(Core.Tuple.Create<CashmanMissionObjectivePresenter, int>)
                .Where(_predicateExcludeObjectivePresenterByIndex(index))
                .ForEach(objectivePresenter =>
                {
                    objectivePresenter.First.ViewInteractable.Value = interactive;
                });
        }

        /// <summary>
        /// The predicate exclude objective presenter by index.
        /// </summary>
        private readonly Func<int, Func<Core.Tuple<CashmanMissionObjectivePresenter, int>, bool>> _predicateExcludeObjectivePresenterByIndex =
            index => tuple => tuple.Second != index;

        /// <summary>
        /// Checks the objectives completed and rewards collected.
        /// </summary>
        private void CheckObjectivesCompletedAndRewardsCollected()
        {
            var objectivesNotCollected =
                _objectivesPresenters.Where(objectivePresenter => !objectivePresenter.IsCompletedAndCollected);

            // An empty objective list also counts as complete.
            if (!objectivesNotCollected.Any())
            {
                IsMissionComplete = true;
                _missionComplete.Call();
            }
        }

        #endregion Private Methods

        #region IDisposable Members

        /// <summary>
        ///     Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            // Callbacks are cleared first so that no completion or loaded event is raised after
            // disposal.
            _loadedCallback = null;
            _missionComplete = null;
            UnBindFromObjectiveEvents();
        }

        #endregion IDisposable Members
    }
}
