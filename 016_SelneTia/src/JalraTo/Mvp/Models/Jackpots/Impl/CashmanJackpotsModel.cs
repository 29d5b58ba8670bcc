/*
 * Extends the framework jackpot model with the cashman layer's handling. It re-raises
 * CoreTechContext's jackpot events as its own, routes win, disabled and qualifying notices to the
 * notifications model, and keeps bindable properties for qualification and single-tier scaling.
 * Initialize subscribes to the jackpot service and Dispose removes the same handlers.
 * Qualification and multiplier changes both call UpdateJackpotBindableProperties, which recomputes
 * the scale factor from the current line bet and the game id.
 */
using System;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.JalraTo.Mvp.Models.Notifications;
using SelneTia.Framework.Mvp.Models.Game;
using SelneTia.Framework.Mvp.Models.Game.Data;
using SelneTia.Framework.Mvp.Models.Jackpots;
using SelneTia.Framework.Mvp.Models.Jackpots.Impl;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Jackpots;
using SelneTia.CyleBex.Domains.Jackpots.v2;
using SelneTia.CyleBex.Integration.Jackpots.v2;
using JackpotsModel = SelneTia.Framework.Mvp.Models.Jackpots.Impl.JackpotsModel;

namespace SelneTia.JalraTo.Mvp.Models.Jackpots.Impl {
    public class CashmanJackpotsModel : JackpotsModel, ICashmanJackpotsModel {

		#region Events

		/// <summary>
		/// Raised with CoreTechContext's UserWins collection whenever that collection reports an
		/// update.
		/// </summary>
		public event Action<IJackpotWinCollection> UserWinsUpdated;

		/// <summary>
		/// Carries the game id of each jackpot game the service removes, whether or not it is the
		/// current game.
		/// </summary>
		public event Action<int> JackpotDisabled;

		#endregion

		#region Private Properties

		private ICashmanNotificationsModel NotificationsModel {
			get { return Get<ICashmanNotificationsModel>(); }
		}

        private ICashmanGameModel GameModel {
            get { return Get<ICashmanGameModel>(); }
        }

        private IGameServerModel GameServerModel
        {
            get { return Get<IGameServerModel>(); }
        }

        #endregion

        #region Constructor

        public CashmanJackpotsModel() {
		}

		#endregion

        #region ICashmanJackpotsModel

        public bool HasJackpotGame(IGameConfiguration game, out IJackpotGameDecorator jackpotGame) {
            // Returns false and sets the out value to null when the game has no jackpot.
            jackpotGame = GetJackpotGame(game);
            return jackpotGame != null;
        }

        private void UpdateJackpotBindableProperties(IGameConfiguration game, IJackpotGameDecorator jackpotGame,
            bool? isQualifying = null) {
            // A null isQualifying leaves the qualifying flag as it is. The scale factor is
            // recomputed on every call.
            if (isQualifying != null) {
                _isQualifyingJackpotBet.Value = (bool) isQualifying;
            }

            _singleTierJackpotScaleFactor.Value = GetNotificationSingleTierJackpotScaleFactor(game, jackpotGame);
        }

        private long GetNotificationSingleTierJackpotScaleFactor(IGameConfiguration game, IJackpotGameDecorator jackpotGame) {
            // Defaults to 1. Only a found, scalable single-tier jackpot replaces it, using the
            // current line bet and the game id.
            long scaleFactor = 1;

            IJackpotTierDecorator utilizedJackpot = jackpotGame.GetSingleTierJackpot(long.MaxValue);
            // Sets the scalable flag as a side effect, before the factor is computed.
            _isSingleTierJackpotScalable.Value = utilizedJackpot != null && utilizedJackpot.Tier.IsScalable;

            IBetConfiguration bets = GameModel.CurrentBetConfiguration;
            if (_isSingleTierJackpotScalable.Value) {
                scaleFactor = utilizedJackpot.Tier.GetScalingFactorForBet(bets.LineBet, game.GameId);
            }
            return scaleFactor;
        }

        private readonly MutableBindableProperty<bool> _isQualifyingJackpotBet = new MutableBindableProperty<bool>(false);

        public BindableProperty<bool> IsQualifyingJackpotBet {

            get { return _isQualifyingJackpotBet; }
        }

        /// <summary>
        /// Starts at 0 until the first update. After that the computed value is never below the
        /// default of 1 unless a tier returns less.
        /// </summary>
        private readonly MutableBindableProperty<long> _singleTierJackpotScaleFactor = new MutableBindableProperty<long>(0);

        public BindableProperty<long> SingleTierJackpotScaleFactor {

            get { return _singleTierJackpotScaleFactor; }
        }

        private readonly MutableBindableProperty<bool> _isSingleTierJackpotScalable = new MutableBindableProperty<bool>(false);

        public BindableProperty<bool> IsSingleTierJackpotScalable {
            get { return _isSingleTierJackpotScalable; }
        }

        #endregion

        #region Model Lifecycle

        protected override void Initialize() {
            base.Initialize();
            // Dispose removes these same handlers, so the two methods must stay paired.
            CoreTechContext.Jackpots.JackpotGameRemoved += OnJackpotGameRemoved;
			CoreTechContext.Jackpots.UserWins.WinsUpdated += OnUserWinsUpdated;
		}

		protected override void Dispose() {
            base.Dispose();
			CoreTechContext.Jackpots.JackpotGameRemoved -= OnJackpotGameRemoved;
			CoreTechContext.Jackpots.UserWins.WinsUpdated -= OnUserWinsUpdated;
		}

		#endregion

		#region Event Handlers

		private void OnUserWinsUpdated() {
            UserWinsUpdated. Call(CoreTechContext.Jackpots.UserWins);
		}

		private void OnJackpotGameRemoved(IJackpotGame jackpotGame)
		{
			JackpotDisabled.Call(jackpotGame.GameId);
	        // A disabled notification is shown only when the removed jackpot belongs to the game
	        // currently loaded.
	        if (GameModel.HasCurrentGame && GameModel.CurrentGame.GameId == jackpotGame.GameId)
	        {
	            NotifyJackpotDisabled(GameModel.CurrentGame.Game);
	        }
		}

		#endregion

        #region Fake Pushes

        public void FakeJackpotWinPush(IWinInfoNotification winInfoNotification)
        {
            // Sends a fake push through the same notification path a real win uses.
            NotifyOtherPlayJackpotWin(winInfoNotification);
        }

        #endregion

        #region Notifications

		protected override void NotifyOtherPlayJackpotWin(IWinInfoNotification winInfoNotification) {
			NotificationsModel.ShowJackpotWinNotification(winInfoNotification);
		}

		protected override void NotifyJackpotDisabled(IGameConfiguration game) {
			NotificationsModel.ShowJackpotDisabledNotification(game);
		}

		protected override void NotifyJackpotQualificationChanged(bool isQualifying, IJackpotGameDecorator jackpot,
            long totalBet, IGameConfiguration game) {

            // Only games with a Metaball jackpot get updated properties and a qualifying
            // notification. Other jackpot types are ignored.
            if (jackpot.HasJackpotsOfType(JackpotTemplateType.Metaball)) {
                UpdateJackpotBindableProperties(game, jackpot, isQualifying);
                NotificationsModel.ShowJackpotQualifyingNotification(isQualifying);
			}
        }

		protected override void NotifyJackpotScalableMultiplierChanged(IJackpotGameDecorator jackpot, long lineBet, IGameConfiguration game) {
            // Properties are refreshed for every jackpot type. The notification, always shown as
            // qualifying, is shown only for Metaball jackpots.
            UpdateJackpotBindableProperties(game, jackpot);

            if (jackpot.HasJackpotsOfType(JackpotTemplateType.Metaball)) {
                NotificationsModel.ShowJackpotQualifyingNotification(true);
			}
		}

		#endregion
	}
}
