/*
 * Shows the level-up or mission reward popup. On entering the state it reads the unlocked rewards
 * from the presenter and hides itself. It then loads one graphic per reward asynchronously and
 * instantiates each into the scroll list container. Every reward reports back once, with an object
 * or with null on failure or unsupported type. When all have reported, it waits a few frames,
 * restores the original order, shows itself, enables the animator and briefly locks scrolling.
 * Each button stores a dismissal action and fires the close trigger; public DismissPopup then
 * carries out that action through the presenter. An empty reward list skips the popup and goes
 * straight to RewardsCollected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.JalraTo.Carousel;
using SelneTia.JalraTo.Mvp.Localization;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.Mvp.Views.Rewards;
using SelneTia.JalraTo.View.GameShowCase.Tiles;
using SelneTia.JalraTo.Render;
using SelneTia.JalraTo.StateMachine;
using SelneTia.JalraTo.Utilities;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.JalraTo.Views;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.Framework.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views
{
    [RequireComponent(typeof(LevelUpRewardsPresenter))]
    public class LevelUpRewardsView : ViewBehaviour<LevelUpRewardsPresenter>, IEnterStateHandler
    {
        /// <summary>
        /// Frames waited after the last reward reports before the list is shown.
        /// </summary>
        private const int ResourceLoadLatencyFrames = 3;

        private const string CloseTrigger = "Close";
        private const string RewardBundle = "UI";
        private const string RewardHLRPrefabAssetPath = "UI/LevelUp_Reward_HLR";
        private const string RewardBetLevelAssetPath = "UI/LevelUp_Reward_BetLevel";

        /// <summary>
        /// Per-orientation minimum element counts passed to the scroll list controller's Init.
        /// </summary>
        private const int LandscapeNumberOfMinElementToResetPosition = 3;
        private const int PortraitNumberOfMinElementToResetPosition = 2;

        /// <summary>
        /// Hashed keys used to look up parts through ComponentsReference on instantiated prefabs.
        /// </summary>
        private readonly int _contentPlaceHolderID = Animator.StringToHash("ContentPlaceHolder"); 
        private readonly int _buttonID = Animator.StringToHash("Button");
        private readonly int _genericGameTitleID = Animator.StringToHash("GameTitle");

        /// <summary>
        /// Which action DismissPopup performs; it is set by whichever handler closed the popup.
        /// </summary>
        private enum PopupDismissedAction
        {
            Respin,
            PlayGame,
            GoTOHiRoller
        }

        [SerializeField]
        private Button _respinButton = null;

        [SerializeField]
        private TextMeshProUGUI _rewardsText = null;

        [SerializeField]
        private TextMeshProUGUI _levelText = null;

        [SerializeField]
        private GameObject _gameContainerPrefab = null;
        
        [SerializeField]
        private Animator _animator = null;

        [SerializeField]
        private GameObject _levelUpTitleObject = null;

        [SerializeField]
        private GameObject _missionTitleObject = null;

        [SerializeField]
        private TextMeshProUGUI _closeButtonText = null;

        [SerializeField]
        private ScrollListContoller _scrollListContoller = null;


        private IEnumerable<ICashmanReward> _rewards;
        private int _numberOfRewardsGenerated;
        private PopupDismissedAction _popupDismissedAction;

        private SelneTia.CyleBex.DataContracts.IGameConfiguration _selectedGameConfiguration;
        private GameTileFactory _gameTileFactory = new GameTileFactory();

        /// <summary>
        /// Pairs of original reward index and instance. Loads can finish in any order, so
        /// ReorderElements sorts by this index.
        /// </summary>
        private List<KeyValuePair<int, GameObject>> _elementsOrder = new List<KeyValuePair<int, GameObject>>();
        private List<Button> _buttons = new List<Button>();
        /// <summary>
        /// Keyed by reward, and used as the completion counter. Add throws on a duplicate key, so
        /// each reward must be a distinct key.
        /// </summary>
        private Dictionary<ICashmanReward, GameObject> _contents = new Dictionary<ICashmanReward, GameObject>();

        private string GetRewardsString(int rewardsNumber)
        {
            // For example, 1 gives the single-reward text and 3 the multiple-rewards text, with
            // the count as the argument.
            var stringID = rewardsNumber > 1 ? TranslationKeys.YouReceivedMultipleRewards : TranslationKeys.YouReceivedOneReward;

            return Translate(stringID, rewardsNumber.ToString());
        }

        #region Private Unity Lifecycle Methods

        private void Awake()
        {
            // The animator stays off until the graphics are ready; RewardsGenerationComplete turns
            // it on.
            _animator.enabled = false;
            _respinButton.onClick.AddListener(OnRespinClick);
        }

        #endregion

        #region Public Interface Methods

        public void OnEnterState()
        {
            Init();
        }

        #endregion

        #region Init Methods

        private void Init()
        {
            _scrollListContoller.Init(ApplicationModel.IsApplicationInPortrait,
                LandscapeNumberOfMinElementToResetPosition, PortraitNumberOfMinElementToResetPosition);
            _scrollListContoller.ScrollRect.StopMovement();
            // Clearing on each entry keeps objects from an earlier showing out of the completion
            // count and the ordering.
            _contents.Clear();
            _elementsOrder.Clear();
            _buttons.Clear();
            // DisableAllButtons turned respin off on the previous close, so it is turned back on
            // here.
            _respinButton.interactable = true;

            _rewards = Presenter.UnlockedRewards;

            if (_rewards.Count() > 0)
            {
                GenerateRewardsGraphics(_rewards);

                if (Presenter.RewardPopupType == LevelUpRewardsPresenter.RewardPopupTypeEnum.LevelUp)
                {
                    SetupViewForLevelUp();
                }
                else // MISSION
                {
                    SetupViewForMission();
                }

                _rewardsText.text = GetRewardsString(_rewards.Count());
            }
            else
            {
                // If there are no rewards the scene should directly unwind.
                RewardsCollected();
            }
        }

        private void SetupViewForLevelUp()
        {
            _levelUpTitleObject.SetActive(true);
            _levelText.text = Presenter.LevelUpHeadingString;
        }

        private void SetupViewForMission()
        {
            _missionTitleObject.SetActive(true);
            _closeButtonText.text = Presenter.MissionCloseButtonString;
            _levelText.text = Presenter.MissionpHeadingString;
        }

        #endregion

        #region Content Generation

        private void RewardGraphicGenerated(ICashmanReward cashmanReward, GameObject obj)
        {
            _contents.Add(cashmanReward, obj);

            // A reward whose graphic was null or failed to load also reaches this point, with a
            // null object, so the list is still finished.
            if (_contents.Count >= _rewards.Count())
            {
                // With 3 rewards, the third report schedules completion, whichever reward it is.
                ReportGenerationCompleteWithDelay(ResourceLoadLatencyFrames);
            }
        }

        private void ReportGenerationCompleteWithDelay(int delayFrames)
        {
            // Runs RewardsGenerationComplete after delayFrames frames, giving the instantiated
            // objects time to settle.
            CoroutineScheduler.Instance.RunCoroutine(CoroutineScheduler.ExecuteAfterFrames(
                delayFrames,
                RewardsGenerationComplete,
                CoroutineScheduler.WaitFor.NextFrame));
        }

        private void ReorderElements()
        {
            // Sorting by original index, then setting sibling indices in ascending order, puts
            // each object in its slot. For example, loads finishing as 2, 0, 1 are placed at 0, 1,
            // 2.
            _elementsOrder = _elementsOrder.OrderBy(element => element.Key).ToList();
            foreach(var pair in _elementsOrder)
            {
                var obj = pair.Value;
                var objRectTransform = obj.GetComponent<RectTransform>();

                var order = pair.Key;

                objRectTransform.SetSiblingIndex(order);
            }
        }

        private void EnableMovement(bool value)
        {
            _scrollListContoller.EnableScrollMovement(value);
        }

        private void RewardsGenerationComplete()
        {
            // Reactivates the object that GenerateRewardsGraphics hid.
            gameObject.SetActive(true);
            ReorderElements();
            _scrollListContoller.ResetScrollPosition();

            _animator.enabled = true;

            // Scrolling is locked now and re-enabled 0.25 s later by the deferred call.
            EnableMovement(false);
            
            var deferredCall = new SystemDeferredCall(TimeSpan.FromSeconds(0.25f), () => { EnableMovement(true); }, true);
        }

        private void GenerateRewardsGraphics(IEnumerable<ICashmanReward> rewards)
        {
            _scrollListContoller.CleanupContainer();
            _scrollListContoller.SetupContainerLayout(rewards.Count());

            // Hidden while loading so a partly built list is never shown.
            gameObject.SetActive(false);
            int order = 0;

            foreach (var reward in rewards)
            {
                // order changes after each iteration, so per-iteration copies are captured; each
                // callback keeps its own index and reward.
                int currentOrder = order;
                ICashmanReward currentCashmanReward = reward;

                IPromise<UnityEngine.Object> promise = GetRewardGraphic(reward);
                // A null promise means the type has no graphic; it still reports, so completion is
                // reached.
                if (promise != null)
                {
                    promise
                        .Then(gfx => { InstantiateRewardGraphic(currentCashmanReward, gfx, currentOrder); })
                        .Fail(ex =>
                        {
                            Log.Warn(this, "Failed to load prefab " + ex);
                            RewardGraphicGenerated(currentCashmanReward, null);
                        });
                }
                else
                {
                    RewardGraphicGenerated(currentCashmanReward, null);
                }
                order++;
            }
        }

        public IPromise<UnityEngine.Object> GetRewardGraphic(ICashmanReward cashmanReward)
        {
            // GAME_REWARD and HLR_GAME_REWARD share the game tile path. Any other unlisted type
            // logs a warning and returns null.
            switch(cashmanReward.Type)
            {
                case CashmanRewardType.GAME_REWARD:
                case CashmanRewardType.HLR_GAME_REWARD:
                    return GetGameRewardGraphic(cashmanReward);

                case CashmanRewardType.HLR_UNLOCK_REWARD:
                    return GetHLRUnlockRewardGraphic();

                case CashmanRewardType.BET_UNLOCK_REWARD:
                    return GetCoinRewardGraphic();

                default:
                    Log.Warn(this, "Reward Type without any graphics: " + cashmanReward.Type);
                    return null;
            }
        }

#region Load Reward Graphics
        private IPromise<UnityEngine.Object> GetGameRewardGraphic(ICashmanReward cashmanReward)
        {
            return _gameTileFactory.CreateLevelUpContent(AssetModel, cashmanReward.GameTileConfiguration, cashmanReward.Game);
        }

        private IPromise<UnityEngine.Object> GetCoinRewardGraphic()
        {
            // Bet and HLR unlock rewards load fixed prefabs by asset path.
            return this.LoadAsset<UnityEngine.Object>(RewardBetLevelAssetPath, true);
        }

        private IPromise<UnityEngine.Object> GetHLRUnlockRewardGraphic()
        {
            return this.LoadAsset<UnityEngine.Object>(RewardHLRPrefabAssetPath, true);
        }
#endregion

#region Reward Graphic Creation
        private void InstantiateRewardGraphic(ICashmanReward cashmanReward, UnityEngine.Object gfxPrefab, int order)
        {
            GameObject cashmanRewardObject = null;

            // These cases match GetRewardGraphic. Any other type leaves the object null, yet it is
            // still reported.
            switch(cashmanReward.Type)
            {
                case CashmanRewardType.GAME_REWARD:
                case CashmanRewardType.HLR_GAME_REWARD:
                    cashmanRewardObject = InstantiateAndConfigureGameRewardGraphic(cashmanReward, gfxPrefab, order);
                    break;

                case CashmanRewardType.HLR_UNLOCK_REWARD:
                    cashmanRewardObject = InstantiateAndConfigureHLRUnlockRewardGraphic(gfxPrefab, order);
                    break;

                case CashmanRewardType.BET_UNLOCK_REWARD:
                    cashmanRewardObject = InstantiateAndConfigureCoinRewardGraphic(gfxPrefab, order);
                    break;
            }

            RewardGraphicGenerated(cashmanReward, cashmanRewardObject);
        }
        
        private GameObject InstantiateAndConfigureGameRewardGraphic(ICashmanReward cashmanReward, UnityEngine.Object gfx, int order, bool flattern = false)
        {
            // The container prefab supplies the placeholder and play button, and the game tile is
            // instantiated inside the placeholder.
            GameObject gameContainerObject = InstantiateRewardPrefabInTheContainer(_gameContainerPrefab, order);
            ComponentsReference componentsReference = gameContainerObject.GetComponent<ComponentsReference>();

            RectTransform contentPlaceHolder = componentsReference.Get<RectTransform>(_contentPlaceHolderID);
            Button button = componentsReference.Get<Button>(_buttonID);

            GameObject gameTile = Instantiator.Instantiate<GameObject>(gfx as GameObject, contentPlaceHolder);

            // The tile's layer is looked up by the name "UI".
            gameTile.layer = LayerMask.NameToLayer(RewardBundle);

            var rectTransform = gameTile.GetComponent<RectTransform>();

            // Remove the destroy when spawning
            var spriteBatcherHelper = gameTile.GetComponentInChildren<SpriteBatcherHelper>();
            Destroy(spriteBatcherHelper);
            
            // If the cashmanGameTile is not null, the prefab is a custom prefab, otherwise do the generic game tile logic
            var cashmanGameTile = gameTile.GetComponent<ICashManCarouselGameGraphicsContainer>();
            if (cashmanGameTile == null)
            {
                SetupGenericGameTile(gameTile, cashmanReward.Game);
            }

            if (button != null)
            {
                _buttons.Add(button);
                // The lambda captures this reward, so each button starts its own game.
                button.onClick.AddListener(() => { OnPlayGame(cashmanReward.Game); });
            }

            return gameContainerObject;
        }

        private void ClosePopup()
        {
            _animator.SetTrigger(CloseTrigger);
        }

        private void OnPlayGame(SelneTia.CyleBex.DataContracts.IGameConfiguration gameConfiguration)
        {
            // Buttons are disabled before closing so a second click cannot overwrite
            // _popupDismissedAction.
            DisableAllButtons();

            PlayClip("audio/Button Click");

            _selectedGameConfiguration = gameConfiguration;
            _popupDismissedAction = PopupDismissedAction.PlayGame;
            ClosePopup();
        }

        private void OnGoToHiRoller()
        {
            DisableAllButtons();

            PlayClip("audio/Button Click");

            _popupDismissedAction = PopupDismissedAction.GoTOHiRoller;
            ClosePopup();
        }

        private void OnRespinClick()
        {
            DisableAllButtons();
            _popupDismissedAction = PopupDismissedAction.Respin;
            ClosePopup();
        }

        private void DisableAllButtons()
        {
            _respinButton.interactable = false;
            foreach (Button button in _buttons)
            {
                // The component is disabled and its runtime listeners are removed. The respin
                // button keeps its Awake listener and is only made non-interactable, so Init can
                // restore it.
                button.enabled = false;
                button.onClick.RemoveAllListeners();
            }
        }

        public void DismissPopup()
        {
            // Runs the action stored by OnPlayGame, OnGoToHiRoller or OnRespinClick.
            switch (_popupDismissedAction)
            {
                case PopupDismissedAction.GoTOHiRoller:
                    Presenter.GoToHiRoller();
                    break;
                case PopupDismissedAction.Respin:
                    RewardsCollected();
                    break;
                case PopupDismissedAction.PlayGame:
                    Presenter.PlayGame(_selectedGameConfiguration);
                    break;
            }
        }

        private void SetupGenericGameTile(GameObject tile, SelneTia.CyleBex.DataContracts.IGameConfiguration gameConfiguration)
        {
            var components = tile.GetComponent<ComponentsReference>();

            var gameTitle = components.Get<TextMeshProUGUI>(_genericGameTitleID);
            // A tile without a title entry is left unchanged.
            if (gameTitle != null)
            {
                gameTitle.text = gameConfiguration.DisplayName;
            }
        }

#region Unique methods for each Type Of CashMan Reward Graphic.
        private GameObject InstantiateAndConfigureCoinRewardGraphic(UnityEngine.Object gfx, int order)
        {
            GameObject coinRewardGFX = InstantiateRewardPrefabInTheContainer(gfx, order);

            return coinRewardGFX;
        }

        private GameObject InstantiateAndConfigureHLRUnlockRewardGraphic(UnityEngine.Object gfx, int order)
        {

            GameObject hlrRewardGFX = InstantiateRewardPrefabInTheContainer(gfx, order);
            ComponentsReference componentsReference = hlrRewardGFX.GetComponent<ComponentsReference>();

            Button button = componentsReference.Get<Button>(_buttonID);
            // Unlike the game container, this path adds the button without a null check.
            _buttons.Add(button);
            button.onClick.AddListener(() => { OnGoToHiRoller(); });

            return hlrRewardGFX;
        }
#endregion

        private GameObject InstantiateRewardPrefabInTheContainer(UnityEngine.Object prefab, int order)
        {
            // Every reward object is placed in the scroll container and registered with its
            // original index for reordering.
            GameObject rewardObject = Instantiator.Instantiate<GameObject>(prefab as GameObject, _scrollListContoller.ContainerRectTransform);

            _elementsOrder.Add(new KeyValuePair<int, GameObject>(order, rewardObject));

            return rewardObject;
        }

#endregion

        private void RewardsCollected()
        {
            // Level-up rewards are collected and return to the game. Mission rewards go to the
            // game or the lobby, depending on where the player is.
            if (Presenter.RewardPopupType == LevelUpRewardsPresenter.RewardPopupTypeEnum.LevelUp)
            {
                Presenter.CollectAndGoToState(StateMachineEvents.Triggers.BackToGame);
            }
            else
            {
                if (Presenter.InTheGameLocation)
                {
                    Presenter.GoToTheGame();
                }
                else
                {
                    Presenter.GoToTheLobby();
                }
            }
        }

        #endregion
    }
}
