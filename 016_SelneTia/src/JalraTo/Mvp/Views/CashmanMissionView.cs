/*
 * Drives a mission popup. It starts hidden behind a loading cull group and waits for the presenter
 * to report that missions are loaded. It then plays the LOADED animation, and when that animation
 * finishes it builds the qualifying-game tiles, the reward tiles and the objective list.
 * `_missionState` is shared by every animation trigger: `OnMissionAnimationComplete` branches on
 * it, so each trigger must set it first. Collecting runs through the presenter's success or
 * failure events. Rewards are consumed only after both the COLLECTED animation and the coin burst
 * have finished. Closing plays a click clip and calls `Presenter.CloseView` once the clip's length
 * has passed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SelneTia.JalraTo.Audio;
using SelneTia.JalraTo.Core.SerializedCommands.Animation;
using SelneTia.JalraTo.Fx;
using SelneTia.JalraTo.Mvp.Localization;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.StateMachine;
using SelneTia.JalraTo.UI;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.JalraTo.View.GameShowCase.Tiles;
using SelneTia.JalraTo.Views;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Utilities;
using SelneTia.Framework.Audio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views
{
    /// <summary>
    /// The collect and close listeners are added in `OnMissionLoaded` and `OnEnterState`. Of those,
    /// `OnExitState` removes the close listeners and the presenter reward events.
    /// </summary>
    public class CashmanMissionView : CashmanViewBehaviour<CashmanMissionPresenter>, IEnterStateHandler, IExitStateHandler
    {
        [SerializeField] public Image _missionProgress;
        [SerializeField] public TMP_Text _missionProgressText;
        [SerializeField] public TMP_Text _missionTimeLeftText;
        [SerializeField] public TMP_Text _missionsDescriptionText;
        [SerializeField] public Button _collectButton;
        [SerializeField] public Button _buttonClose;
        [SerializeField] public GameObject _missionObjective;
        [SerializeField] public ScrollListContoller _scrollListContoller;
        [SerializeField] private GameObject _coinRewardsContainer;
        /// <summary>
        /// Fixed slots for unlocked-game rewards. Their shared parent is read from the first
        /// element and toggled as a whole, so `First()` needs the array to hold at least one slot.
        /// </summary>
        [SerializeField] private GameObject[] _gameRewardContainers;
        [SerializeField] private GameObject _qualifyingGameContainerPrefab;
        [SerializeField] private GameObject _rewardGameContainerPrefab;
        [SerializeField] private GameObject _qualifyingMainContainer;
        [SerializeField] private GameObject _qualifyingContainer;
        [SerializeField] private GameObject _missionCoinRewardTextObject;
        [SerializeField] private CoinBurst _coinBurst;
        /// <summary>
        /// Together with `_uiRootCanvasGroup`, this switches between the loading look and the
        /// visible, clickable UI.
        /// </summary>
        [SerializeField] private CullGroup _loadingCullGroup;
        [SerializeField] private CanvasGroup _uiRootCanvasGroup;

        /// <summary>
        /// Used only to fetch game preview sprites from `AssetModel`.
        /// </summary>
        private GameTileFactory _gameTileFactory = new GameTileFactory();
        
        private IAnimationEventSystem<CashmanMissionState> _animatorSystem;
        /// <summary>
        /// Fetched lazily from this GameObject. A null result is not cached, so the lookup runs
        /// again on the next access.
        /// </summary>
        private IAnimationEventSystem<CashmanMissionState> AnimatorSystem
        {
            get
            {
                if (_animatorSystem == null)
                {
                    _animatorSystem = GetComponent<IAnimationEventSystem<CashmanMissionState>>();
                }

                return _animatorSystem;
            }
        }
        
        /// <summary>
        /// Holds the animation most recently triggered. It is UNKNOWN from `Awake` until
        /// `OnMissionLoaded` receives true.
        /// </summary>
        private CashmanMissionState _missionState;
        /// <summary>
        /// Hashed names used only as lookup ids for `ComponentsReference.Get` on the instantiated
        /// tile prefabs.
        /// </summary>
        private readonly int _lockID = Animator.StringToHash("LockImage");
        private readonly int _nameID = Animator.StringToHash("NameContainer");
        private readonly int _nameTextID = Animator.StringToHash("GameNameText");
        private readonly int _buttonID = Animator.StringToHash("Button");
        private readonly int _imageID = Animator.StringToHash("Image");
        private readonly int _contentPlaceHolderID = Animator.StringToHash("ContentPlaceHolder");

        /// <summary>
        /// Stays null until `Init` creates it. `OnExitState` disposes it with a null check.
        /// </summary>
        private ObjectiveItems _objectiveItems;

        /// <summary>
        /// Set once `ObjectiveItems` reports it has loaded. It picks COLLECT_OPEN over COLLECT and
        /// guards the `_objectiveItems` access in `UpdateButtonsState`.
        /// </summary>
        private bool _objectivesLoaded;
        
        private Transform _qualifyingGameContainerTransform;
        /// <summary>
        /// Caches the transform of `_qualifyingContainer` on first use. New qualifying tiles are
        /// parented under it.
        /// </summary>
        private Transform QualifyingGameContainerTransform => _qualifyingGameContainerTransform ?? (_qualifyingGameContainerTransform = _qualifyingContainer.transform);

        private AnimationCommandExecutor _animationCommandExecutor;
        private AnimationCommandExecutor AnimationCommandExecutor => _animationCommandExecutor ?? (_animationCommandExecutor = GetComponent<AnimationCommandExecutor>());
        
        /// <summary>
        /// These two flags gate `ConsumeMissionRewards`, and both must be true. The coin flag is
        /// preset to true when the mission has no coin reward.
        /// </summary>
        private bool _missionRewardCollectCoinBurstComplete;
        private bool _missionRewardAnimationComplete;

        private const string _coinBurstAnimationCommandId = "CoinBurst_Start";
        private bool _interactable;
        
        /// <summary>
        /// Effective interactivity is the local flag AND `UiEnabledAndStateActive`. The setter
        /// refreshes the buttons right away, so every change is visible at once.
        /// </summary>
        private bool Interactable
        {
            get { return _interactable && UiEnabledAndStateActive.Value; }
            set
            {
                _interactable = value;
                UpdateButtonsState();
            }
        }

        /// <summary>
        /// The UI is hidden and the qualifying section is switched off before any data arrives. The
        /// progress bar starts empty through `OnMissionProgressUpdate(0)`.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            
            EnterViewLoadingState();
            ActivateQualifyingGames(false);

            _missionState = CashmanMissionState.UNKNOWN;
            
            // `OnMissionLoaded` acts only on true, so a false value leaves the view in its loading
            // state.
            Presenter.MissionsLoaded.AddListenerAndCallIt(OnMissionLoaded);
            _missionsDescriptionText.text = Translate(TranslationKeys.MISSION_REWARDS_POPUP_DESCRIPTION);
            OnMissionProgressUpdate(0);
        }
        
        private void Start()
        {
            PlayClip("audio/Settings Click");
        }
        
        /// <summary>
        /// Wires the collect button and the presenter reward events, then plays LOADED. Its
        /// completion callback sees LOADED and runs `Init`. Each true value adds another set of
        /// these handlers.
        /// </summary>
        private void OnMissionLoaded(bool isLoaded)
        {
            if (isLoaded)
            {
                _collectButton.onClick.AddListener(OnButtonCollectClick);
                Presenter.RewardsCollectSuccess += OnMissionRewardsCollectSuccess;
                Presenter.RewardsCollectFailed += OnMissionRewardsCollectFailed;

                _missionState = CashmanMissionState.LOADED;
                AnimatorSystem.SetAnimationTriggerAndEventCallback(_missionState, OnMissionAnimationComplete, false);
            }
        }
        
        /// <summary>
        /// Wiring the close button and the progress, text and timer bindings here ties them to the
        /// state being active.
        /// </summary>
        public override void OnEnterState()
        {
            base.OnEnterState();

            _buttonClose.onClick.AddListener(OnButtonCloseClick);

            Presenter.MissionProgress.AddListenerAndCallIt(OnMissionProgressUpdate);
            Presenter.MissionProgressText.AddListenerAndCallIt(OnMissionProgressTextUpdate);
            Presenter.DisplayTimer.AddListenerAndCallIt(OnDisplayTimerUpdate);
        }

        /// <summary>
        /// Flushes the `MissionsLoaded` listeners and undoes the close-button and reward-event
        /// subscriptions. The objective items are disposed only if `Init` ever created them.
        /// </summary>
        public override void OnExitState()
        {
            base.OnExitState();

            Presenter.MissionsLoaded.FlushListeners();
            _buttonClose.onClick.RemoveAllListeners();
            _objectiveItems?.Dispose();
            Presenter.RewardsCollectSuccess -= OnMissionRewardsCollectSuccess;
            Presenter.RewardsCollectFailed -= OnMissionRewardsCollectFailed;
        }

        private void OnViewInteractableChange(bool interactable)
        {
            Interactable = interactable;
        }

        /// <summary>
        /// The close button follows only `UiEnabledAndStateActive` until objectives are loaded and
        /// the mission is complete. After that it also follows the local flag. For example, with
        /// objectives loaded, the mission complete and `_interactable` false, close stays disabled
        /// even though the UI is enabled. The short-circuit keeps `_objectiveItems` from being read
        /// before it exists.
        /// </summary>
        protected override void UpdateButtonsState()
        {
            base.UpdateButtonsState();

            if ( _scrollListContoller != null )
            {
                _scrollListContoller.Interactable = UiEnabledAndStateActive.Value;
            }

            if (_buttonClose != null)
            {
                _buttonClose.interactable = !_objectivesLoaded || !_objectiveItems.IsMissionComplete ? UiEnabledAndStateActive.Value : Interactable;
            }
            
            if (_collectButton != null)
            {
                _collectButton.interactable = Interactable;
            }
        }
        
        /// <summary>
        /// `Image.fillAmount` is a 0–1 ratio, so the presenter's progress is applied as a fraction.
        /// </summary>
        private void OnMissionProgressUpdate(float missionProgress)
        {
            _missionProgress.fillAmount = missionProgress;
        }

        private void OnMissionProgressTextUpdate(string missionProgressText)
        {
            _missionProgressText.text = missionProgressText;
        }
        
        private void OnDisplayTimerUpdate(string missionTimer)
        {
            _missionTimeLeftText.text = missionTimer;
        }

        /// <summary>
        /// Runs only after the LOADED animation. Games and rewards are laid out before the
        /// objectives are generated.
        /// </summary>
        private void Init()
        {
            PopulateCompatibleGames();
            PopulateRewardsItems();
            GenerateMissionObjectives();
        }

        /// <summary>
        /// Alpha 0 plus no raycasts hides the UI and blocks clicks while the loading cull group is
        /// shown.
        /// </summary>
        private void EnterViewLoadingState()
        {
            _uiRootCanvasGroup.alpha = 0;
            _loadingCullGroup.IsActive = true;
            _uiRootCanvasGroup.interactable = false;
            _uiRootCanvasGroup.blocksRaycasts = false;
        }

        private void ExitLoadingViewState()
        {
            _uiRootCanvasGroup.alpha = 1;
            _loadingCullGroup.IsActive = false;
            _uiRootCanvasGroup.interactable = true;
            _uiRootCanvasGroup.blocksRaycasts = true;
        }
        
        /// <summary>
        /// Hands the view's callbacks to `ObjectiveItems`: objectives loaded, mission complete,
        /// reward animation and collect-in-progress. Those callbacks link the objectives back into
        /// this view's state flow.
        /// </summary>
        private void GenerateMissionObjectives()
        {
            _objectiveItems = new ObjectiveItems(AssetModel,
                Presenter.IsMissionProgressTypeSequential,
                Presenter.HasQualifyingGames,
                Presenter.IsApplicationInPortrait,
                _scrollListContoller, Presenter.MissionCurrent.Value,
                _missionObjective,
                OnObjectivesLoaded,
                OnMissionComplete,
                DoRewardAnimation,
                OnObjectiveCollectCallProgress);
        }

        /// <summary>
        /// The reveal is deferred by one frame through `ExecuteAfterFrames` instead of showing the
        /// UI immediately.
        /// </summary>
        private void OnObjectivesLoaded()
        {
            _objectivesLoaded = true;
            ExecuteAfterFrames(ExitLoadingViewState, 1);
        }

        /// <summary>
        /// Returns a promise the caller can wait on. For coins it resolves when the coin burst
        /// reports completion. Any other reward type resolves at once.
        /// </summary>
        private IPromise DoRewardAnimation(RewardType rewardType)
        {
            IPromise outcome = new Promise();
            
            if(rewardType == RewardType.Coins)
            {
                // Declared as null first so the lambda can refer to itself and unsubscribe after
                // its one dispatch.
                System.Action dispatchComplete = null;
                dispatchComplete = () =>
                {
                    outcome.Dispatch();
                    _coinBurst.AnimationCompletedAction -= dispatchComplete;
                };

                _coinBurst.AnimationCompletedAction += dispatchComplete;
                // `RunCoinBurstReward` adds its own completion handler, which re-enables the UI.
                // The burst completion therefore both re-enables the UI and resolves this promise.
                RunCoinBurstReward();
            }
            else
            {
                outcome.Dispatch();
            }
            
            return outcome;
        }

        private void ActivateQualifyingGames(bool value)
        {
            _qualifyingMainContainer.SetActive(value);
        }
        
        /// <summary>
        /// For each qualifying game, the factory returns a flag and a sprite promise.
        /// `AddCompatibleGame` instantiates a tile once the sprite resolves. When the flag is
        /// false, the sprite is applied again after the tile exists.
        /// </summary>
        private void PopulateCompatibleGames()
        {
            if (Presenter.HasQualifyingGames)
            {
                ActivateQualifyingGames(true);
                foreach (IGameConfiguration currentGame in Presenter.QualifyingGamesForCurrentMission)
                {
                    IPromise<Sprite> gfxToInstantiate;

                    bool hasGfx = GetGameGraphic(currentGame, out gfxToInstantiate);
                    
                    IPromise<GameObject> result = AddCompatibleGame(gfxToInstantiate, currentGame);
#pragma warning disable 4014 // ignore promise not awaited
                    result.Then(container =>
                    {
                        // The container is null when the view was destroyed before the sprite
                        // arrived, and that case is skipped.
                        if (container != null && !hasGfx)
                        {
                            gfxToInstantiate.Then(sprite =>
                            {
                                SetRewardSpriteWhenReady(container, sprite);
                            }).Fail(ex =>
                            {
                                // The failure is reported on the container promise and logged as a
                                // warning.
                                result.ReportFail(ex); OnLoadGameSpriteFailed(ex);
                            });
                        }
                    });
#pragma warning restore 4014
                }
            }
            else
            {
                ActivateQualifyingGames(false);
            }
        }

        /// <summary>
        /// Wraps the sprite promise. The result resolves with the new tile, or null if the view is
        /// gone. A sprite failure is forwarded to the result and logged.
        /// </summary>
        private IPromise<GameObject> AddCompatibleGame(IPromise<Sprite> promise, IGameConfiguration game)
        {
            IPromise<GameObject> result = new Promise<GameObject>();
#pragma warning disable 4014 // ignore promise not awaited
            promise.Then(sprite =>
            {
                result.Dispatch(InstantiateCompatibleGameGraphic(sprite, game));
            }).Fail(ex =>
            {
                result.ReportFail(ex); OnLoadGameSpriteFailed(ex);
            });
#pragma warning restore 4014
            
            return result;
        }
        
        /// <summary>
        /// Shows one slot per unlocked game, up to the number of slots. For example, with 2 games
        /// and 3 slots, slots 0 and 1 are active and filled, and slot 2 is hidden. With 0 games the
        /// whole parent is hidden.
        /// </summary>
        private void PopulateRewardsItems()
        {
            int gameRewardsCount = Presenter.UnlockedGamesForCurrentMission.Count();

            // The coin section depends only on the presenter's flag, not on how many games there
            // are.
            _coinRewardsContainer.SetActive(Presenter.MissionHasCoinReward);

            GameObject gameRewardsParent = _gameRewardContainers.First().transform.parent.gameObject;
            if (gameRewardsCount > 0)
            {
                gameRewardsParent.SetActive(true);
                
                for (int i = 0; i < _gameRewardContainers.Length; i++)
                {
                    // Slot i is needed when there are at least i + 1 unlocked games.
                    bool isContainerRequired = gameRewardsCount >= i + 1;
                    _gameRewardContainers[i].SetActive(isContainerRequired);

                    if (isContainerRequired)
                        InsertRewardGamesInContainer(_gameRewardContainers[i]);
                }
            }
            else
            {
                gameRewardsParent.SetActive(false);
            }
        }
        
        private bool GetGameGraphic(IGameConfiguration gameTileConfiguration, out IPromise<Sprite> spriteGfx)
        {
            return _gameTileFactory.GetGamePreviewSprite(AssetModel, gameTileConfiguration, out spriteGfx);
        }
        
        /// <summary>
        /// Finds the index of the given slot in `_gameRewardContainers` and places the unlocked
        /// game at that same index. Slot i therefore always shows game i. The loop stops at
        /// whichever is shorter, the game list or the slot array.
        /// </summary>
        private void InsertRewardGamesInContainer(GameObject container)
        {
            for (int i = 0; i < Presenter.UnlockedGamesForCurrentMission.Count && i < _gameRewardContainers.Length; i++)
            {
                if (_gameRewardContainers[i] != container)
                    continue;

                IPromise<Sprite> gfxToInstantiate;

                IGameConfiguration currentGame = Presenter.UnlockedGamesForCurrentMission[i];
                RectTransform currentRewardContainer = _gameRewardContainers[i].transform as RectTransform;
                
                bool hasGfx = GetGameGraphic(currentGame, out gfxToInstantiate);
                
                // The tile is created only after the sprite promise resolves. The same wrap, fail
                // and log pattern as the qualifying games applies.
                IPromise<GameObject> result = AddRewardGame(gfxToInstantiate, currentRewardContainer);
#pragma warning disable 4014 // ignore promise not awaited
                result.Then(gfxContainer =>
                {
                    if (!hasGfx)
                    {
                        gfxToInstantiate.Then(sprite =>
                            {
                                SetRewardSpriteWhenReady(gfxContainer, sprite);
                            })
                            .Fail(ex =>
                            {
                                result.ReportFail(ex); OnLoadGameSpriteFailed(ex);
                            });
                    }
                });
#pragma warning restore 4014
            }
        }

        /// <summary>
        /// Resolves with the tile instantiated under the given slot. Unlike the qualifying path, it
        /// has no destroyed-view check.
        /// </summary>
        private IPromise<GameObject> AddRewardGame(IPromise<Sprite> promise, Transform container)
        {
            IPromise<GameObject> result = new Promise<GameObject>();
#pragma warning disable 4014 // ignore promise not awaited
            promise.Then(sprite =>
            {
                result.Dispatch(InstantiateRewardGameGraphic( sprite, container ));
            }).Fail(ex =>
            {
                result.ReportFail(ex); OnLoadGameSpriteFailed(ex);
            });
#pragma warning restore 4014

            return result;
        }

        private void OnLoadGameSpriteFailed(System.Exception ex)
        {
            Log.Warn(this, "Failed to load prefab " + ex);
        }

        private GameObject InstantiateRewardGameGraphic( Sprite gfx,  Transform container )
        {
            GameObject gameContainerInstance = Instantiator.Instantiate<GameObject>(_rewardGameContainerPrefab, container);
            SetRewardSpriteWhenReady(gameContainerInstance, gfx);
            
            return gameContainerInstance;
        }

        /// <summary>
        /// A null instance is ignored, which covers tiles that were never instantiated because the
        /// view was destroyed.
        /// </summary>
        private void SetRewardSpriteWhenReady(GameObject gameContainerInstance, Sprite gfx)
        {
            if (gameContainerInstance == null)
            {
                return;
            }

            ComponentsReference componentsReference = gameContainerInstance.GetComponent<ComponentsReference>();

            // The tile's image is found through its `ComponentsReference` by the hashed "Image"
            // id.
            Image gameImage = componentsReference.Get<Image>(_imageID);
            gameImage.sprite = gfx;
        }
        
        /// <summary>
        /// Unity's overloaded `== null` reports true for destroyed objects. A late sprite promise
        /// therefore returns null here instead of instantiating into a dead view.
        /// </summary>
        private GameObject InstantiateCompatibleGameGraphic(Sprite gfx, IGameConfiguration game)
        {
            if (this == null || gameObject == null)
                return null;
            
            var gameContainerInstance = Instantiator.Instantiate<GameObject>(_qualifyingGameContainerPrefab, QualifyingGameContainerTransform);
            SetCompatibleGameSpriteWhenReady(gameContainerInstance, gfx, game);
            
            return gameContainerInstance;
        }
        
        /// <summary>
        /// Always sets the preview sprite. If the tile has a button, a game whose bundles are not
        /// downloaded shows its name and gets a disabled button. A downloaded game's button is
        /// registered as a view-state button and opens that game's info.
        /// </summary>
        private void SetCompatibleGameSpriteWhenReady(GameObject gameContainerInstance, Sprite gfx, IGameConfiguration game)
        {
            if (gameContainerInstance == null)
                return;
            
            ComponentsReference componentsReference = gameContainerInstance.GetComponent<ComponentsReference>();
            
            Button preConditionButton = componentsReference.Get<Button>(_buttonID);
            Image gameImage = componentsReference.Get<Image>(_imageID);
            gameImage.sprite = gfx;
            
            if(preConditionButton != null)
            {
                bool isBundleDownloaded = false;
                if (!Presenter.AreGameBundlesDownloaded(game))
                {
                    Transform lockedRoomTextContainer = componentsReference.Get<Transform>(_nameID);
                    TextMeshProUGUI gameNameText = componentsReference.Get<TextMeshProUGUI>(_nameTextID);

                    lockedRoomTextContainer.gameObject.SetActive(true);
                    gameNameText.text = game.DisplayName;
                }
                else
                {
                    isBundleDownloaded = true;
                }

                if (isBundleDownloaded)
                {
                    AddViewStateButton(preConditionButton);
                    
                    preConditionButton.onClick.AddListener(() =>
                        Presenter.OnShowGameInfo(game));
                }
                else
                {
                    preConditionButton.interactable = false;
                }
            }
        }
        
        /// <summary>
        /// Shows the coin reward text only when the mission has a coin reward. Otherwise the text
        /// object is hidden.
        /// </summary>
        private void SetMissionCoinReward() 
        {
            bool missionHasCoinReward = Presenter.MissionHasCoinReward;

            if (missionHasCoinReward)
            {
                _missionCoinRewardTextObject.SetActive(true);
                _missionCoinRewardTextObject.GetComponent<TMP_Text>().text = Presenter.MissionCoinRewardText;
            }
            else
            {
                _missionCoinRewardTextObject.SetActive(false);
            }
        }

        /// <summary>
        /// Picks COLLECT_OPEN when objectives were already loaded and COLLECT otherwise. Both lead
        /// to the same completion branch, which enables interaction.
        /// </summary>
        private void OnMissionComplete()
        {
            SetMissionCoinReward();
            _missionState = _objectivesLoaded ? CashmanMissionState.COLLECT_OPEN : CashmanMissionState.COLLECT;
            AnimatorSystem.SetAnimationTriggerAndEventCallback(_missionState, OnMissionAnimationComplete, false);
        }

        /// <summary>
        /// Branches on the state that was current when the animation finished. LOADED builds the
        /// content. COLLECT and COLLECT_OPEN unlock the view, and COLLECT_CLOSE locks it. COLLECTED
        /// marks its half of the consume gate. Any other state only logs a warning.
        /// </summary>
        private void OnMissionAnimationComplete()
        {
            if (_missionState == CashmanMissionState.LOADED)
            {
                Init();
            }
            else if ((_missionState == CashmanMissionState.COLLECT) || (_missionState == CashmanMissionState.COLLECT_OPEN))
            {
                OnViewInteractableChange(true);
            }
            else if (_missionState == CashmanMissionState.COLLECT_CLOSE)
            {
                OnViewInteractableChange(false);
            }
            else if (_missionState == CashmanMissionState.COLLECTED)
            {
                _missionRewardAnimationComplete = true;
                EvaluateProgressToConsumeMissionRewards();
            }
            else
            {
                Log.Warn(this, "CashmanMissionState is UNKNOWN");
            }
        }
        
        /// <summary>
        /// Interaction is locked before the request. Failure unlocks it again, and success moves on
        /// to COLLECTED.
        /// </summary>
        private void OnButtonCollectClick()
        {
            OnViewInteractableChange(false);
            Presenter.RewardsCollect();
        }

        /// <summary>
        /// The coin flag is configured before the COLLECTED animation starts. This keeps
        /// `EvaluateProgressToConsumeMissionRewards` from waiting on a burst that never runs.
        /// </summary>
        private void OnMissionRewardsCollectSuccess()
        {
            DisableUI();
            _missionState = CashmanMissionState.COLLECTED;
            ConfigureCollectMissionRewardAnimationForCurrentMission();
            AnimatorSystem.SetAnimationTriggerAndEventCallback(_missionState, OnMissionAnimationComplete, false);
        }

        private void ConfigureCollectMissionRewardAnimationForCurrentMission()
        {
            if (!Presenter.MissionHasCoinReward)
            {
                _missionRewardCollectCoinBurstComplete = true;
            }
        }

        /// <summary>
        /// Starts the collection coin burst only for missions with a coin reward. Each call adds
        /// one completion handler, which removes itself when it fires.
        /// </summary>
        public void CashmanAnimationTriggerCoinBurstIfRequired()
        {
            if (Presenter.MissionHasCoinReward)
            {
                _coinBurst.AnimationCompletedAction += OnMissionCollectCoinBurstAnimationComplete;
                _coinBurst.Go();
            }
        }

        private void OnMissionCollectCoinBurstAnimationComplete()
        {
            _coinBurst.AnimationCompletedAction -= OnMissionCollectCoinBurstAnimationComplete;
            _missionRewardCollectCoinBurstComplete = true;
            EvaluateProgressToConsumeMissionRewards();
        }

        /// <summary>
        /// For example, with a coin reward the COLLECTED animation may finish first, setting the
        /// animation flag while the coin flag is still false. The code then waits until the burst
        /// completes, and only then enables the UI and consumes the rewards. The order of the two
        /// completions does not matter.
        /// </summary>
        private void EvaluateProgressToConsumeMissionRewards()
        {
            if (_missionRewardAnimationComplete &&
                _missionRewardCollectCoinBurstComplete )
            {
                EnableUI();
                Presenter.ConsumeMissionRewards();
            }
        }
            
        /// <summary>
        /// The UI stays disabled from the burst's start until `OnCoinBurstAnimationComplete`
        /// unsubscribes itself and re-enables it.
        /// </summary>
        private void RunCoinBurstReward()
        {
            DisableUI();
            _coinBurst.AnimationCompletedAction += OnCoinBurstAnimationComplete;
            _coinBurst.Go();
        }

        private void OnCoinBurstAnimationComplete()
        {
            _coinBurst.AnimationCompletedAction -= OnCoinBurstAnimationComplete;
            EnableUI();
        }

        private void OnMissionRewardsCollectFailed()
        {
            OnViewInteractableChange(true);
        }

        /// <summary>
        /// Blocks the UI while an objective collect call is running and restores it when the call
        /// ends.
        /// </summary>
        private void OnObjectiveCollectCallProgress(bool inProgress)
        {
            if(inProgress)    
            {
                DisableUI();
            }
            else
            {
                EnableUI();
            }
        }

        /// <summary>
        /// Removing the listeners first keeps repeated clicks from scheduling more than one close.
        /// From COLLECT or COLLECT_OPEN it also plays COLLECT_CLOSE, which locks interaction when
        /// that animation finishes.
        /// </summary>
        private void OnButtonCloseClick()
        {
            _buttonClose.onClick.RemoveAllListeners();

            if ( ( _missionState == CashmanMissionState.COLLECT ) || ( _missionState == CashmanMissionState.COLLECT_OPEN ) )
            {
                _missionState = CashmanMissionState.COLLECT_CLOSE;
                AnimatorSystem.SetAnimationTriggerAndEventCallback(_missionState, OnMissionAnimationComplete, false);
            }

            float closeViewDelay = 0f;
            const int loopCount = 0;
            const double startTime = -1;
            
            // The clip's length is taken as the wait before closing.
            float closeClipLength = PlayClip( "audio/Button Click", closeViewDelay, false, AudioGroups.Sounds, 1f, loopCount, startTime ).clip.length;
            
            IEnumerator closePopup = CoroutineScheduler.ExecuteAfterSeconds(closeClipLength, () =>
            {
                Presenter.CloseView();
            });

            // `CloseView` runs on the `CoroutineScheduler` singleton in the AppGroup, once the
            // clip's length has passed.
            SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(closePopup, CoroutineScheduler.CoroutineGroupType.AppGroup);
        }
    }
}
