/*
 * Runs the lobby state: on entry it disables the UI and walks a fixed priority list of pending
 * work. That list covers restart, pending game, pending CRM navigation, payment resumption,
 * several bonus popups and finally a CRM message, and the presenter acts only on the first item
 * that applies. Only when nothing applies does EnterStateComplete re-enable the UI, subscribe to
 * bonus and CRM changes, and enable notifications and CRM. Each check takes checkOnly, so the same
 * chain can report whether something would happen without doing it. Navigation changes category
 * through GameModel and waits for NavigationPresenter.AnimationComplete, after which the chain
 * runs again unless a game was the target.
 */
using System;
using CodeTitans.JSon;
using DG.Tweening;
using SelneTia.Cashman.CashmanRewards.Models;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.JalraTo.Mvp.Presenters;
using PresenterBehaviour = SelneTia.Framework.Mvp.PresenterBehaviour;
using SelneTia.JalraTo.Views;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.Crm;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.Mvp.Models.Android;
using SelneTia.Framework.Mvp.Models.Bonus;
using SelneTia.Framework.Mvp.Models.Games;
using SelneTia.Framework.Mvp.Models.LevelUp;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.StateMachine;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.View.Lobby
{
    public class LobbyPresenter :
        PresenterBehaviour,
        IEnterStateHandler,
        IExitStateHandler
    {
        /// <summary>
        /// Every model is fetched from Locator on each access rather than cached.
        /// </summary>
        WalletModel WalletModel { get { return Locator.Get<WalletModel>(); } }
        BonusModel BonusModel { get { return Locator.Get<BonusModel>(); } }
        ICashmanRewardsModel RewardsModel { get { return Locator.Get<ICashmanRewardsModel>(); } }
        CrmModel CrmModel { get { return Locator.Get<CrmModel>(); } }
        GameModel GameModel { get { return Locator.Get<GameModel>(); } }
        NotificationModel NotificationModel { get { return Locator.Get<NotificationModel>(); } }
        LevelUpModel LevelUpModel { get { return Locator.Get<LevelUpModel>(); } }

        /// <summary>
        /// The restart subscription spans the whole state; if a check acts, the UI stays disabled
        /// and EnterStateComplete is left to that check's flow, such as NavigateToCategoryFinaly.
        /// </summary>
        public void OnEnterState()
        {
            ApplicationModel.ShouldRestartApplication.OnChange += RestartApplication;
            ApplicationFlowModel.EnableLobbyFlow();
            ApplicationModel.DisableUI();

			if(!DoChecks())
			{
				EnterStateComplete();	
			}
		}

		/// <summary>
		/// The || chain short-circuits, so with checkOnly false at most one check acts per call.
		/// Example: no restart and no pending game but a pending CRM with a category target means
		/// CheckPendingCrm navigates and returns true, and no bonus check is evaluated.
		/// Unrecognised-game CRMs are closed first so the CRM checks never look up a missing game.
		/// </summary>
		private bool DoChecks (bool checkOnly = false)
		{
			if(!checkOnly)
			{
				CloseCrmsWithUnrecognisedGameId();
			}
            var result = CheckReinit(checkOnly)
                         || CheckPendingGame(checkOnly)
            			 || CheckPendingCrm(checkOnly)
                         || CheckPaymentResumptionStatus(checkOnly)
                         || CheckFacebookConnectBonusStatus(checkOnly)
                         || CheckDailyWheelBonusStatus(checkOnly)
                         || CheckManualBonusStatus(checkOnly)
                         || CheckManualVipWeeklyBonusStatus(checkOnly)
                         || CheckManualVipDiscretionaryBonusStatus(checkOnly)
			             || CheckCrmStatus(checkOnly);
			return result;
        }

        /// <summary>
        /// Runs when a CRM arrives during the lobby: every higher-priority check is only queried,
        /// and the CRM is shown only when none would act; the result is false whenever an earlier
        /// check applies.
        /// </summary>
        private bool ConsiderDisplayCrmOnRecieveCrm()
        {
			CloseCrmsWithUnrecognisedGameId();
			var returnVal = CheckReinit(true)
						 || CheckPendingGame(true)
						 || CheckPendingCrm(true)
						 || CheckPaymentResumptionStatus(true)
						 || CheckFacebookConnectBonusStatus(true)
						 || CheckDailyWheelBonusStatus(true)
						 || CheckManualBonusStatus(true)
						 || CheckManualVipWeeklyBonusStatus(true)
						 || CheckManualVipDiscretionaryBonusStatus(true);
			if(!returnVal)
			   return CheckCrmStatus();
			return false;
        }

        /// <summary>
        /// Subscribing the CRM listener here also evaluates the current CRM, which is why this runs
        /// only after the checks found nothing.
        /// </summary>
        private void EnterStateComplete()
        {
            ApplicationModel.EnableUI();
            AddListeners();
            NotificationModel.Enable();
            CrmModel.IsEnabled = true;
        }

        /// <summary>
        /// Undoes what OnEnterState and EnterStateComplete set up.
        /// </summary>
        public void OnExitState()
        {
            ApplicationModel.ShouldRestartApplication.OnChange -= RestartApplication;
            RemoveListeners();
            ApplicationFlowModel.DisableLobbyFlow();
            NotificationModel.Disable();
            CrmModel.IsEnabled = false;
        }

        /// <summary>
        /// Removes listeners and its own subscription before raising the ApplicationRestart error,
        /// whose callback performs the restart, so later flag changes do not raise it again.
        /// </summary>
        void RestartApplication(bool shouldRestart)
        {
            if(shouldRestart)
            {
                Locator.Get<AndroidModel>().Reset();
                Locator.Get<GameModel>().CurrentCategory.FlushListeners();
                FlushManualBonuses();
                RemoveListeners();
                ApplicationModel.ShouldRestartApplication.OnChange -= RestartApplication;
                var errorCallback = Error.ApplicationRestart.WithCallBack(() => ApplicationModel.RestartApplication());
                ThrowError(errorCallback);
            }
        }

        /// <summary>
        /// A usable end location takes precedence; an end location of neither game nor
        /// game-category type falls through to the target.
        /// </summary>
        bool CheckPendingCrm(bool checkOnly = false)
        {
            if(CrmModel.HasPendingCrm)
            {
                if(CrmModel.HasValidEndLocation && HandleCrmEndLocation(checkOnly))
                    return true;
                if(HandleCrmTarget(checkOnly))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Closes the CRM only when its game id is not found in GameModel. If the end location is
        /// valid but not a game, for example a category, the target is examined instead.
        /// </summary>
        private void CloseCrmsWithUnrecognisedGameId()
        {

            if(CrmModel.HasValidCrm && CrmModel.HasPendingCrm)
            {
                if(CrmModel.HasValidEndLocation && CrmModel.GetCurrentCrmEndLocation() is ICrmGameEndLocation)
                {
                    var endLocation = CrmModel.GetCurrentCrmEndLocation<ICrmGameEndLocation>();
                    var game = GetGameById(endLocation.GameId);
                    if(game == null)
                    {
                        Log.Warn(this, "Reiceved Crm with unrecognised end location game id: " + endLocation.GameId);
                        CrmModel.CloseCrm();
                    }
                }
                else if(CrmModel.GetCurrentCrmTarget() is ICrmGameTarget)
                {
                    var target = CrmModel.GetCurrentCrmTarget<ICrmGameTarget>();
                    var game = GetGameById(target.GameId);
                    if(game == null)
                    {
                        Log.Warn(this, "Reiceved Crm with unrecognised Target GameId: " + target.GameId);
                        CrmModel.CloseCrm();
                    }
                }
            }

        }

		/// <summary>
		/// The CRM is captured before ClearCrm so the closure can still call Closed on it once
		/// navigation finishes.
		/// </summary>
		bool HandleCrmEndLocation(bool checkOnly)
		{
			if(CrmModel.GetCurrentCrmEndLocation() is ICrmGameEndLocation)
			{
				var endLocation = CrmModel.GetCurrentCrmEndLocation<ICrmGameEndLocation>();
	            var game = GetGameById(endLocation.GameId);
	            if(!checkOnly)
	            {
	                var crm = CrmModel.Crm.Value;
	                CrmModel.ClearCrm();
	                NavigateToGame(game, Lambda(() => CloseCrm(crm)));
	            }
	            return true;
			}
			if(CrmModel.GetCurrentCrmEndLocation() is ICrmGameCategoryEndLocation)
			{
				var endLocation = CrmModel.GetCurrentCrmEndLocation<ICrmGameCategoryEndLocation>();
				if(!checkOnly)
                {
	                var crm = CrmModel.Crm.Value;
	                CrmModel.ClearCrm();
	                NavigateToCategory(endLocation.GameCategory, Lambda(() => CloseCrm(crm)));
	            }
	            return true;
			}
			return false;
		}

		void CloseCrm(ICrmItem crm)
		{
			crm.Closed();
		}

		/// <summary>
		/// Returns whatever GameModel finds for the id; CloseCrmsWithUnrecognisedGameId treats null
		/// as an unknown game.
		/// </summary>
		IGameConfiguration GetGameById(int gameId)
		{
			return Locator.Get<GameModel>().GetGameById(gameId);
		}

		/// <summary>
		/// Captured before either branch clears it, for the same reason as in HandleCrmEndLocation.
		/// </summary>
		bool HandleCrmTarget (bool checkOnly)
		{
            var crm = CrmModel.Crm.Value;
			if(CrmModel.GetCurrentCrmTarget() is ICrmGameCategoryTarget)
            {
				var target = CrmModel.GetCurrentCrmTarget<ICrmGameCategoryTarget>();
				if(!checkOnly)
				{
					CrmModel.ClearCrm();
					NavigateToCategory(target.GameCategory, Lambda(() => CloseCrm(crm)));
				}
				return true;
			}
			else if(CrmModel.GetCurrentCrmTarget() is ICrmGameTarget)
			{
				var target = CrmModel.GetCurrentCrmTarget<ICrmGameTarget>();
				var game = GetGameById(target.GameId);
				if(!checkOnly)
				{
					CrmModel.ClearCrm();
	            	NavigateToGame(game, Lambda(() => CloseCrm(crm)));
	            }
				return true;
			}
			return false;
		}

		/// <summary>
		/// Already in the category, it finishes at once; otherwise a one-shot AnimationComplete
		/// handler is attached before ChangeCategory, so the completion raised by that change is
		/// not missed. The NavigationPresenter is taken from children of this object's parent.
		/// </summary>
		void NavigateToCategory (GameCategory category, Action callback = null, bool isNavigateToGame = false)
		{
			if(category != GameModel.CurrentCategory.Value)
			{
				var navigationPresenter = transform.parent.GetComponentInChildren<NavigationPresenter>();
				Action<bool> handler = null;
				// Declared as null first so the lambda can refer to itself and unsubscribe after
				// one call.
				handler = (bool isLobby) => {
					NavigateToCategoryFinaly(callback, isNavigateToGame);
					navigationPresenter.AnimationComplete -= handler;
				};
				navigationPresenter.AnimationComplete += handler;
					
				GameModel.ChangeCategory(category);
			}
			else
				NavigateToCategoryFinaly(callback, isNavigateToGame);
		}

	    /// <summary>
	    /// After the callback, the check chain runs again so the next pending item is handled; for
	    /// game navigation the callback has already dispatched ToGameInfo, so the chain is skipped.
	    /// </summary>
	    void NavigateToCategoryFinaly(Action callback, bool isNavigateToGame)
	    {
	    	ExecuteAction(callback);
			if(!isNavigateToGame && !DoChecks())
			{
				EnterStateComplete();	
			}
		}

		/// <summary>
		/// Passing true makes the category transition end in the ToGameInfo dispatch followed by
		/// the caller's callback, without rerunning the checks.
		/// </summary>
		void NavigateToGame (IGameConfiguration game, Action callback = null)
		{
			var category = GameModel.GetCategoryByGame(game);
        	var payload = new GameInfoPayload(category.Name, game.GameId);
            NavigateToCategory(category.Name,
            	() => {
            		Dispatch(StateMachineEvents.Triggers.ToGameInfo, payload);
            		ExecuteAction(callback);
            	}, 
            	true);
		}

		bool CheckReinit(bool checkOnly = false)
        {
        	if(ApplicationModel.ShouldRestartApplication.Value)
        	{
				if(!checkOnly)
				{
        			RestartApplication(true);
        		}
        		return true;
        	}
			return false;
        }

		/// <summary>
		/// Ranks just below restart; ClearPendingGameLoad runs after ToGameInfo is dispatched. The
		/// first-unlocked flag is cleared only when acting and never makes this check return true.
		/// </summary>
		bool CheckPendingGame(bool checkOnly = false)
        {
        	if(LevelUpModel.PendingGame.Value != null)
        	{
				if(!checkOnly)
        		{
        			NavigateToGame(LevelUpModel.PendingGame.Value, LevelUpModel.ClearPendingGameLoad);
				}
				return true;
        	}
			else
			{
				if(LevelUpModel.IsFirstUnlockedGameInCategory.Value)
				{
					if(!checkOnly)
					{
	        			LevelUpModel.ClearIsFirstUnlockedGameInCategory();
	        		}
				}
			}
			return false;
		}

        /// <summary>
        /// A CRM already shown is skipped, so the chain does not reopen it.
        /// </summary>
        protected virtual bool CheckCrmStatus(bool checkOnly = false)
		{
            if(CrmModel.HasValidCrm && !CrmModel.Crm.Value.IsShown)
            {
            	if(!checkOnly)
            	{
            		HandleCrm(CrmModel.Crm.Value);
            	}
            	return true;
            }
            return false;
        }

        /// <summary>
        /// Example: first pass with resumption required sets Attempted, logs and enters the shop
        /// gate, returning true. The next pass still requiring it finds Attempted set, resets it
        /// and returns false so later checks run, and a third pass would try again.
        /// </summary>
        protected virtual bool CheckPaymentResumptionStatus(bool checkOnly = false)
        {
			if (WalletModel.IsResumptionRequired())
			{
				if (!ApplicationFlowModel.PaymentResumptionAttempted)
				{
					if (!checkOnly)
                    {
                       	ApplicationFlowModel.PaymentResumptionAttempted = true;
                       	AnalyticsModel.LogPaymentResumptionStarted();
                        EnterGate(StateMachineEvents.Triggers.ShopEntry, StateMachineEvents.Triggers.PaymentResumption);
                    }
                    return true;
                }
                if (!checkOnly)
					ApplicationFlowModel.PaymentResumptionAttempted = false;
			} 
			return false;
        }

		protected virtual bool CheckFacebookConnectBonusStatus(bool checkOnly = false)
		{
			if(BonusModel.IsFacebookConnectBonusAvailable)
			{
				if(!checkOnly)
				{
					Dispatch(StateMachineEvents.Triggers.OpenFacebookConnectBonusPopup);
                }
				return true;
			}
			return false;
		}

		protected virtual bool CheckDailyWheelBonusStatus(bool checkOnly = false)
		{
			if(IsDailyWheelReadyToCollect)
			{
				if(!checkOnly)
				{
					Dispatch(StateMachineEvents.Triggers.OpenDailyWheelRewardsPopup);
                }
				return true;
			}
			return false;
		}

		/// <summary>
		/// Both the bonus readiness and the reward's enabled state must hold.
		/// </summary>
		protected virtual bool IsDailyWheelReadyToCollect 
		{ 
			get
			{
				return 	RewardsModel.DailyReward.Bonus.Value.IsReadyToCollect() && 
						RewardsModel.DailyReward.IsEnabled;
			}
		}

		protected virtual bool CheckManualBonusStatus(bool checkOnly = false)
		{
			if(BonusModel.IsManualBonusAvailable)
			{
				if(!checkOnly)
				{
					HandleManualBonus(BonusModel.ManualOtherBonus.Value);
				}
				return true;
			}
			return false;
		}

		protected virtual bool CheckManualVipWeeklyBonusStatus (bool checkOnly = false)
		{
			if(BonusModel.IsManualVipWeeklyBonusAvailable)
			{
				if(!checkOnly)
				{
					HandleManualBonus(BonusModel.ManualVipWeeklyBonus.Value);
				}
				return true;
			}
			return false;
		}

		protected virtual bool CheckManualVipDiscretionaryBonusStatus (bool checkOnly = false)
		{
			if(BonusModel.IsManualVipDiscretionaryBonusAvailable)
			{
				if(!checkOnly)
				{
					HandleManualBonus(BonusModel.ManualVipDiscretionaryBonus.Value);
				}
				return true;
			}
			return false;
		}

        protected virtual void AddListeners()
        {
            SubscribeToManualBonuses();
			SubscribeToCrms();
        }

        protected virtual void RemoveListeners()
        {
            UnsubscribeFromManualBonuses();
			UnsubscribeFromCrms();
        }

        /// <summary>
        /// One handler serves all three bonus streams; HandleManualBonus filters by readiness.
        /// </summary>
        protected virtual void SubscribeToManualBonuses()
        {
            BonusModel.ManualOtherBonus.OnChange += HandleManualBonus;
            BonusModel.ManualVipWeeklyBonus.OnChange += HandleManualBonus;
            BonusModel.ManualVipDiscretionaryBonus.OnChange += HandleManualBonus;
        }

        protected virtual void UnsubscribeFromManualBonuses()
        {
        	BonusModel.ManualOtherBonus.OnChange -= HandleManualBonus;
        	BonusModel.ManualVipWeeklyBonus.OnChange -= HandleManualBonus;
        	BonusModel.ManualVipDiscretionaryBonus.OnChange -= HandleManualBonus;
        }
        /// <summary>
        /// Used on restart in place of the targeted unsubscribe.
        /// </summary>
        protected virtual void FlushManualBonuses()
        {
            BonusModel.ManualOtherBonus.FlushListeners();
            BonusModel.ManualVipWeeklyBonus.FlushListeners();
            BonusModel.ManualVipDiscretionaryBonus.FlushListeners();
        }

		/// <summary>
		/// Null or not-ready bonuses are ignored.
		/// </summary>
		protected virtual void HandleManualBonus(IManualBonus bonus)
		{
			if(bonus != null && bonus.IsReady)
			{
				Dispatch(StateMachineEvents.Triggers.ToManualBonusPopup, bonus);
			}
		}

		protected virtual void SubscribeToCrms()
        {
            CrmModel.Crm.AddListenerAndCallIt(OnCrmValueChanged);
		}

        protected virtual void UnsubscribeFromCrms()
        {
        	CrmModel.Crm.OnChange -= OnCrmValueChanged;
        }

		/// <summary>
		/// Null values are ignored; the result of ConsiderDisplayCrmOnRecieveCrm is discarded.
		/// </summary>
		void OnCrmValueChanged(ICrmItem crmItem)
		{
			if(crmItem != null)
			{
	            ConsiderDisplayCrmOnRecieveCrm();
            }
		}

        protected virtual void HandleCrm(ICrmItem crm)
        {
            EnterGate(StateMachineEvents.Triggers.ToCrm, StateMachineEvents.Triggers.ToCrm, crm);
        }

		/// <summary>
		/// Only the restart subscription is removed here; the remaining ones are removed in
		/// OnExitState.
		/// </summary>
		private void OnDestroy ()
		{
            ApplicationModel.ShouldRestartApplication.OnChange -= RestartApplication;
		}

		/// <summary>
		/// Falls back to Unknown when the model or its current category is missing.
		/// </summary>
		public GameCategory CurrentGameCategory
		{
			get
			{
				if(GameModel != null)
				{
					var currentCategory = GameModel.GetCurrentCategory();
					if(currentCategory != null)
					{
						return GameModel.GetCurrentCategory().Name;
					}
				}
				return GameCategory.Unknown;
			}
		}
    }
}
