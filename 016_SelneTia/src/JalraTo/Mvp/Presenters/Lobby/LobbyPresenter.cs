/*
 * Presenter for the lobby screen, built on BaseScreenPresenter's enter-state and action hooks.
 * Entering the state reports analytics, enables the lobby flow and camera animation, and disables
 * the UI. It then listens for category changes, runs the base entry and queues an action that
 * finishes the entry. While subscribed, changes to the daily-wheel and Facebook-connect bonuses
 * are turned into queued actions. Exiting disables the actions queue with
 * LeftPermitActionsPresenter, which OnEnterStateFinally clears again, and turns off the flow,
 * notifications and camera animation.
 */
using System;
using JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp.Models.Actions;
using SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Common;
using SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Lobby;
using SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Navigation;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using SelneTia.JalraTo.Mvp.Models.CashmanCameraAnimation;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.JalraTo.StateMachine;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Game.Data;

namespace SelneTia.JalraTo.Mvp.Presenters.Lobby
{
    public class LobbyPresenter : BaseScreenPresenter, IEnterStateFinallyHandler
    {
        public event Action OnOpenShop;

        public ICashmanCameraAnimationModel CashmanCameraAnimationModel
        {
            get { return Locator.Get<ICashmanCameraAnimationModel>(); }
        }

        public BindableProperty<ICategory> GameCategory
        {
            get { return GameModel.CurrentCategory; }		
        }

        protected override void CreateEnterStateActions()
        {
            CreateResumePaymentAction();
        }

        protected override void SetupActionsSubscriptions()
        {
            // Each handler is removed again in TearDownActionsSubscriptions, so both methods must
            // keep subscribing and unsubscribing the same delegates.
            RewardsModel.DailyReward.Bonus.AddListenerAndCallIt(CreateShowDailyWheelRewardAction);
            BonusModel.FacebookConnectBonus.AddListenerAndCallIt(CreateNavigateToFacebookBonusAction);
        }

        protected override void TearDownActionsSubscriptions()
        {
            RewardsModel.DailyReward.Bonus.OnChange -= CreateShowDailyWheelRewardAction;
            BonusModel.FacebookConnectBonus.OnChange -= CreateNavigateToFacebookBonusAction;
        }

        private void CreateShowDailyWheelRewardAction(IDailyRewardBonus dailyRewardBonus)
        {
            // Requires all three conditions: the daily reward enabled, the bonus ready, and the
            // bonus not yet collected.
            if (RewardsModel.DailyReward.IsEnabled && dailyRewardBonus.IsReadyToCollect() && !dailyRewardBonus.IsCollected)
            {
                ActionsModel.AddActionUnique(new OpenDailyWheelAction(RewardsModel.DailyReward), "OpenDailyWheel");
            }
        }

        private void CreateNavigateToFacebookBonusAction(IFacebookConnectBonus facebookConnectBonus)
        {
            if (BonusModel.IsFacebookConnectBonusAvailable)
            {
                ActionsModel.AddAction(new NavigateToFacebookBonusAction());
            }
        }

        private void CreateResumePaymentAction()
        {
            if (WalletModel.IsResumptionRequired)
            {
                // When a resumption was already attempted, this entry skips the action and resets
                // the flag. The next entry with a pending resumption therefore adds the action
                // again.
                if (!ApplicationFlowModel.PaymentResumptionAttempted)
                {
                    AddEnterStateAction(new ResumePaymentAction());
                }
                else
                {
                    ApplicationFlowModel.PaymentResumptionAttempted = false;
                }
            }
        }

        public override void OnEnterState()
        {
            DoEnterStateAnalytics();
            ApplicationFlowModel.EnableLobbyFlow();
            // The UI stays disabled until EnterStateComplete runs as the last queued enter-state
            // action.
            ApplicationModel.DisableUI();
            CashmanCameraAnimationModel.IsEnabled = true;
            GameModel.CurrentCategory.OnChange += GameCategoryChanged;
            base.OnEnterState();
            // Added as an action rather than called directly, so the UI, downloads and
            // notifications are turned back on only when the action queue reaches it.
            AddEnterStateAction(new ExecuteMethodAction(EnterStateComplete));
        }

        private void EnterStateComplete()
        {
            AssetModel.SchedulerSetFlag(AssetBundleScheduleFlags.DownloadsPermitted);
            ApplicationModel.EnableUI();
            NotificationModel.IsEnabled = true;
            ApplicationFlowModel.LobbyReadyForUserInput(true);
        }

        public void OnEnterStateFinally()
        {
            ActionsModel.ClearDisabledFlag(ActionsQueueDisabledFlag.LeftPermitActionsPresenter);
        }

        public override void OnExitState()
        {
            // Paired with OnEnterStateFinally, which clears this flag on the next lobby entry.
            ActionsModel.SetDisabledFlag(ActionsQueueDisabledFlag.LeftPermitActionsPresenter);
            ApplicationFlowModel.DisableLobbyFlow();
            NotificationModel.IsEnabled = false;
            ApplicationFlowModel.LobbyReadyForUserInput(false);
            // Removes a handler still waiting from DoEnterStateAnalytics when the lobby is left
            // before the connection is made.
            FayeModel.Connected -= OnFayeConnected;
            CashmanCameraAnimationModel.IsEnabled = false;
            GameModel.CurrentCategory.OnChange -= GameCategoryChanged;
        }

        private void DoEnterStateAnalytics()
        {
            // The flag makes LogLobbyLaunched fire only on the first entry that sees it unset.
            if (!ApplicationFlowModel.IsLobbyFirstLaunchReported)
            {
                ApplicationFlowModel.SetLobbyFirstLaunchReported(true);
                AnalyticsModel.LogLobbyLaunched();
            }

            if (ApplicationFlowModel.IsLobbyAnalyticsTranstionPerformed)
            {
                ApplicationFlowModel.FinishedLobbyAnalyticsTranstion();
                AnalyticsModel.LogLobbyLoaded();

                // If already connected, lobby-ready is reported at once; otherwise it waits for
                // the Connected event, and OnFayeConnected sets the reported flag so it is logged
                // once.
                if (!ApplicationFlowModel.IsLobbyReadyReported && FayeModel.IsConnected)
                {
                    OnFayeConnected();
                }
                else if (!ApplicationFlowModel.IsLobbyReadyReported)
                {
                    FayeModel.Connected += OnFayeConnected;
                }
            }
        }

        private void OnFayeConnected()
        {
            AnalyticsModel.LogLobbyReady();
            ApplicationFlowModel.SetLobbyReadyReported(true);
            // Unsubscribes itself so a later reconnection does not log lobby-ready again.
            FayeModel.Connected -= OnFayeConnected;
        }

        private bool IsReadyForCrms
        {
            get { return FayeModel.IsConnected; }
        }

        private void GameCategoryChanged(ICategory category)
        {
            // Within this class, only EnterStateComplete sets lobby readiness back to true.
            ApplicationFlowModel.LobbyReadyForUserInput(false);
        }

        public GameCategory CurrentGameCategory
        {
            get
            {
                var category = GameModel.CurrentCategory.Value;
                // Returns GameCategory.Unknown (the None of older names) when no category is selected.
                return category != null ? category.Name : SelneTia.CyleBex.DataContracts.GameCategory.Unknown;
            }
        }
    }
}
