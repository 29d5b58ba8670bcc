/*
 * Presenter for the mission screen, driven by state entry and exit. On entering, it requests one
 * mission update. If a game is running, it also favours game-tile downloads over collectables.
 * When the update succeeds, it marks missions as loaded, rebuilds the qualifying games, unlocked
 * games and reward entries, starts the countdown when a current mission exists, and computes
 * progress before listening for progress pushes. Reward collection syncs coins with the wallet and
 * raises a success event. Consuming rewards then either unlocks games and dispatches LevelUp, or
 * closes the view. Exiting disposes the timer, unsubscribes and flushes listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.Cashman.Models.Missions;
using SelneTia.JalraTo.Core.Extensions;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Core.Util.Timer;
using SelneTia.JalraTo.DataStrutures;
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.Mvp.Models.Actions;
using SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Navigation;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.Mvp.Models.Message;
using SelneTia.JalraTo.Mvp.Views.Rewards;
using SelneTia.JalraTo.StateMachine;
using SelneTia.Framework.Mvp.Models.Assets.Bundle;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Missions;
using SelneTia.CyleBex.Domains.Missions;
using IMission = SelneTia.CyleBex.Domains.Missions.IMission;
using RewardType = SelneTia.CyleBex.DataContracts.RewardType;
using CashmanEventLogger = SelneTia.JalraTo.Mvp.Models.CashmanEventLogger;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public class CashmanMissionPresenter : CashmanBasePresenterBehaviour, IEnterStateHandler, IExitStateHandler
    {
        public event Action RewardsCollectSuccess;
        public event Action RewardsCollectFailed;

        /// <summary>
        /// Filled with completed and total objective counts, for example 2 of 5 gives "2/5".
        /// </summary>
        private const string _missionProgressTemplate = "{0}/{1}";


        private ICountdownTimer _missionTimer;
        private long _missionCoinReward;
        private IPromise _missionUpdate;
        private IPromise _collectRewards;
        
        private readonly MutableBindableProperty<bool> _missionsLoaded = new MutableBindableProperty<bool>(false);
        private readonly MutableBindableProperty<float> _missionProgress = new MutableBindableProperty<float>(0);
        private readonly MutableBindableProperty<string> _missionProgressText = new MutableBindableProperty<string>(string.Empty);
        
        private readonly List<ICashmanReward> _rewards = new List<ICashmanReward>();
        private readonly List<IGameConfiguration> _unlockedGamesForCurrentMission = new List<IGameConfiguration>();
        private readonly List<IGameConfiguration> _qualifyingGamesForCurrentMission = new List<IGameConfiguration>();

        public BindableProperty<bool> MissionsLoaded => _missionsLoaded;
        /// <summary>
        /// Exposes the missions model's own property, so flushing its listeners on exit affects
        /// that shared property rather than a presenter-owned copy.
        /// </summary>
        public BindableProperty<IMission> MissionCurrent => MissionsModel.CurrentMission;
        public BindableProperty<string> DisplayTimer => _missionTimer.DisplayTimer;
        public BindableProperty<float> MissionProgress => _missionProgress;

        /// <summary>
        /// Reads MissionCurrent.Value, so it requires a current mission to be set.
        /// </summary>
        public bool IsMissionProgressTypeSequential => MissionCurrent.Value.ProgressionType == ProgressionType.Sequential;
        public BindableProperty<string> MissionProgressText => _missionProgressText;

        public bool IsApplicationInPortrait => HasCurrentGame && GameModel.IsCurrentGameInPortraitMode;
        public bool HasCurrentGame => GameModel.HasCurrentGame;

        public bool HasQualifyingGames => MissionCurrent.Value.GameIds.Any();
        public List<IGameConfiguration> UnlockedGamesForCurrentMission => _unlockedGamesForCurrentMission;
        public List<IGameConfiguration> QualifyingGamesForCurrentMission => _qualifyingGamesForCurrentMission;

        public bool MissionHasCoinReward => MissionCurrent.Value.Rewards.Count(_predicateMissionRewardTypeCoins) > 0;
        public string MissionCoinRewardText => MissionCoinReward.ToString("N0");

        /// <summary>
        /// Zero means "not computed", and InitData resets it to zero. The loop keeps the last
        /// matching reward with a coin value, so rewards worth 500 and then 1000 give 1000. Random
        /// rewards pass the filter too, and TryGetCoinValue decides whether they contribute.
        /// </summary>
        private long MissionCoinReward {
            get
            {
                if (MissionHasCoinReward && _missionCoinReward == 0)
                {
                    foreach (var reward in MissionCurrent.Value.Rewards.Where(_predicateMissionRewardTypeCoins))
                    {
                        if (reward.TryGetCoinValue(out var coinValue))
                        {
                            _missionCoinReward = coinValue;
                        }
                    }
                }

                return _missionCoinReward;
            }
        }

        private ICashmanMissionsModel MissionsModel => Locator.Get<ICashmanMissionsModel>();
        private ICashmanGameModel GameModel => Locator.Get<ICashmanGameModel>();
        private ActionsModel ActionsModel => Locator.Get<ActionsModel>();

        private void Awake()
        {
            var format = new TimerDisplayFormat(
                TimerDisplayFormat.TimeFormatTemplateInDays,
                TimerDisplayFormat.TimeFormatTemplateInHours,
                null,
                null
            );

            // Built in Awake so DisplayTimer has a timer before any state entry. The timer's end
            // callback disposes it.
            _missionTimer = new CashmanMissionTimer(MissionsModel, format, OnMissionTimerEndCallback);
        }

        public void OnEnterState()
        {
            // The success handler does all of the screen setup. Failure logs the error and closes
            // the view through the error's callback.
            _missionUpdate = MissionsModel.UpdateOnce()
                .Then(OnMissionApiRequestSuccess)
                .Fail(OnMissionApiRequestFail);
            
            // The pending request is handed to the base class's AddAbortPromiseOnExit, as the
            // collect request is later.
            AddAbortPromiseOnExit(_missionUpdate);

            //Override asset settings on Mission Page
            if (GameModel.HasCurrentGame)
            {
                // Only while a game is current: game tiles are resumed at high priority and
                // collectables are paused at lowest priority before downloads are permitted.
                // OnExitState clears the flag under the same condition.
                AssetModel.SetPaused(false, AssetBundleCategory.GameTile, false);
                AssetModel.SetPriorityOrder(PriorityOrderEnum.High, AssetBundleCategory.GameTile, false);

                AssetModel.SetPaused(true, AssetBundleCategory.Collectable, false);
                AssetModel.SetPriorityOrder(PriorityOrderEnum.Lowest, AssetBundleCategory.Collectable);

                AssetModel.SchedulerSetFlag(AssetBundleScheduleFlags.DownloadsPermitted);
            }
        }

        public override void OnExitState()
        {
            // The base exit logic runs before this presenter tears down its own timer and
            // subscriptions.
            base.OnExitState();
            _missionTimer.Dispose();
            MissionsModel.MissionProgressUpdated -= OnMissionProgressUpdate;
            
            // These flushes remove every listener on the shared CurrentMission property and on the
            // presenter's bindables, not just this view's listeners.
            MissionCurrent.FlushListeners();
            DisplayTimer.FlushListeners();
            MissionProgress.FlushListeners();
            MissionProgressText.FlushListeners();

            if (GameModel.HasCurrentGame)
            {
                AssetModel.SchedulerClearFlag(AssetBundleScheduleFlags.DownloadsPermitted);
            }
        }

        /// <summary>
        /// The order matters. InitData rebuilds the lists before the timer starts, progress is
        /// computed once with a null push (the handler ignores its argument), and only then is the
        /// handler subscribed for later pushes.
        /// </summary>
        private void OnMissionApiRequestSuccess()
        {
            _missionsLoaded.Value = true;

            InitData();
            EvaluateMissionState();
            OnMissionProgressUpdate(null);
            
            MissionsModel.MissionProgressUpdated  += OnMissionProgressUpdate;
        }

        private void OnMissionApiRequestFail(Exception error)
        {
            EventLogger.RecordExceptionEvent(CashmanEventLogger.LoadingEvent.Error, error);
            ThrowError(CashmanError.MissionsFailedToLoad.WithCallBack(CloseView));
        }

        private void OnMissionTimerEndCallback()
        {
            _missionTimer.Dispose();
        }

        /// <summary>
        /// The countdown starts only when the model reports a current mission.
        /// </summary>
        private void EvaluateMissionState()
        {
            if (MissionsModel.HasCurrentMission)
            {
                EvaluateActiveMission();
            }
        }

        private void EvaluateActiveMission()
        {
            _missionTimer.StartTimer();
        }
        
        private void OnMissionProgressUpdate(IMissionProgressPush missionProgressPush)
        {
            // Progress uses the mission's average objective progress. The text pairs the completed
            // objective count with the mission's total count, for example 3 completed of 4 gives
            // "3/4".
            _missionProgress.Value = MissionCurrent.Value.AverageProgressExtension();
            _missionProgressText.Value = string.Format(_missionProgressTemplate, MissionCurrent.Value.CompletedObjectives.Count(), MissionCurrent.Value.Count());
        }

        /// <summary>
        /// Random rewards count as coin rewards alongside Coins, both for MissionHasCoinReward and
        /// for the coin total.
        /// </summary>
        private static readonly Func<IReward, bool> _predicateMissionRewardTypeCoins = reward => reward.Type == RewardType.Coins || reward.Type == RewardType.Random;
        
        /// <summary>
        /// Clearing first and zeroing the cached coin value keeps a repeated successful update from
        /// duplicating games or rewards or showing a stale total.
        /// </summary>
        private void InitData()
        {
            _qualifyingGamesForCurrentMission.Clear();
            _unlockedGamesForCurrentMission.Clear();
            _rewards.Clear();
            _missionCoinReward = 0;
           
            if (HasQualifyingGames)
            {
                _qualifyingGamesForCurrentMission.AddRange(GameModel.GetQualifyingGamesForCurrentMission(MissionCurrent.Value));
            }
            
            // Only AllocatedItem rewards whose item type is GameUnlock contribute. The cast
            // assumes every AllocatedItem reward implements IReward<IAllocatedItem>.
            foreach (var reward in MissionCurrent.Value.Rewards)
            {
                if (reward.Type != RewardType.AllocatedItem)
                {
                    continue;
                }

                var allocatedItem = ((IReward<IAllocatedItem>)reward).Value;
                if (allocatedItem.ItemType != AllocatedItemType.GameUnlock)
                {
                    continue;
                }
                
                var gameConfiguration = GameModel.GamesFromIds(allocatedItem.GameIds);
                _unlockedGamesForCurrentMission.AddRange(gameConfiguration);
                foreach (var item in gameConfiguration)
                {
                    // Each unlocked game yields one reward entry carrying its high-roller flag and
                    // tile configuration, later sent with LevelUp.
                    _rewards.Add(new CashmanReward(item, GameModel.IsGameHighRoller(item.GameId), GameModel.GetGameTileConfiguration(item)));
                }                    
            }
        }

        public void RewardsCollect()
        {
            // Sends the current mission's uncollected rewards and ties the request to state exit,
            // as with the mission update.
            _collectRewards = MissionsModel.CollectRewards(MissionsModel.CurrentMission.Value.UncollectedRewards)
               .Then(OnCollectRewardsSuccess)
               .Fail(ThrowErrorOnCollectRewardsFailed);

            AddAbortPromiseOnExit(_collectRewards);
        }
        
        private void OnCollectRewardsSuccess()
        {
            MissionsModel.SyncroniseRewardCoinsWithWallet(MissionCurrent.Value.CollectedRewards);
            RewardsCollectSuccess?.Call();
        }

        private void ThrowErrorOnCollectRewardsFailed(Exception error)
        {
            EventLogger.RecordExceptionEvent(CashmanEventLogger.LoadingEvent.Error, error);
            
            // RewardsCollectFailed fires only through this error's callback, not directly.
            ThrowError(
                CashmanError.InvalidReward.WithCallBack(OnThrowErrorOnCollectRewardsFailedCallback));
        }

        private void OnThrowErrorOnCollectRewardsFailedCallback()
        {
            RewardsCollectFailed?.Call();
        }

        /// <summary>
        /// Both navigation methods queue the same action and then close the view; they differ only
        /// in priority (Default here, Rewards in OnShowGameInfo).
        /// </summary>
        public void GoToGameDownloadFlow(IGameConfiguration game)
        {
            ActionsModel.AddAction(new NavigateToGameActions(game, ActionsPriorities.Default));
            
            CloseView();
        }
        
        public bool AreGameBundlesDownloaded(IGameConfiguration game)
        {
            return AssetModel.AreGameBundlesDownloaded(game);
        }
        
        public void OnShowGameInfo(IGameConfiguration game)
        {
            ActionsModel.AddAction(new NavigateToGameActions(game, ActionsPriorities.Rewards));
            
            CloseView();
        }

        private void UnlockGames()
        {
            foreach (var game in UnlockedGamesForCurrentMission)
            {
                GameModel.UnlockGame(game);
            }
        }

        /// <summary>
        /// When games were unlocked, each one is unlocked in the game model and LevelUp is
        /// dispatched with the reward entries; this branch does not call CloseView.
        /// </summary>
        public void ConsumeMissionRewards()
        {
            if (UnlockedGamesForCurrentMission.Any())
            {
                UnlockGames();
                Dispatch(StateMachineEvents.Triggers.LevelUp, _rewards.AsEnumerable());
            }
            else
            {
                CloseView();
            }
        }
        
        public void CloseView()
        {
            // With a game running the ExitMission trigger is used, otherwise the plain Exit
            // trigger.
            Dispatch(HasCurrentGame ? StateMachineEvents.Triggers.ExitMission : StateMachineEvents.Triggers.Exit);
        }
    }
}
