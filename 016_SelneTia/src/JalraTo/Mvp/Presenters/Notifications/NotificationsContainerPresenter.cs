/*
 * Relays jackpot, bonus and mission notifications from two models to its own events, which views
 * can subscribe to. While enabled it listens to NotificationModel events and to queued Cashman
 * notifications, unwrapping the queued ones into the same handlers. Jackpot eligibility and
 * disabled notices are passed on only when they concern the current game's jackpot. It also builds
 * a single NotificationsFactory on first request and exposes game lookups, the enabled flag and a
 * fixed limit of four notifications.
 */
using System;
using CodeTitans.JSon;
using SelneTia.JalraTo.Core;
using SelneTia.JalraTo.Mvp.Models.Notifications;
using SelneTia.JalraTo.Mvp.Views.Jackpots;
using SelneTia.JalraTo.Mvp.Views.Notifications.Factory;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Integration.Downloader;
using SelneTia.CyleBex.Integration.Jackpots.v2;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Bonus;
using SelneTia.Framework.Mvp.Models.Facebook;
using SelneTia.Framework.Mvp.Models.Games;
using SelneTia.Framework.Mvp.Models.Jackpots;
using SelneTia.Framework.Mvp.Models.Locale;
using SelneTia.Framework.Mvp.Models.Messages;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Presenters.Notifications
{
	using JackpotsModel = SelneTia.JalraTo.Mvp.Models.Jackpots.ICashmanJackpotsModel;

	/// <summary>
	/// GetNotificationsFactory reads the DownloaderComponent with GetComponent, so it must sit on
	/// the same object.
	/// </summary>
	[RequireComponent(typeof(NotificationsContainerView))]
	[RequireComponent(typeof(DownloaderComponent))]
	public class NotificationsContainerPresenter : PresenterBehaviour
	{
		private NotificationsFactory _notificationsFactory;
		
		public event Action<IWinInfoNotification> JackpotWinNotificationReceived; 
		public event Action<bool> JackpotEligibilityNotificationReceived; 
		public event Action JackpotDisabledNotificationReceived; 
		public event Action<IRewardBonusWinInfo> BonusWinNotificationReceived; 
		public event Action<bool> MissionNotificationReceived;

		/// <summary>
		/// Each model is fetched from the Locator on every access; the getters are virtual, so
		/// subclasses can override them.
		/// </summary>
		protected virtual JackpotsModel JackpotsModel
		{
			get { return Locator.Get<JackpotsModel>(); }
		}
		protected virtual BonusModel BonusModel
		{
			get { return Locator.Get<BonusModel>();}
		}
		protected virtual GameModel GameModel
		{
			get { return Locator.Get<GameModel>(); }
		}
		protected virtual NotificationModel NotificationModel
		{
			get { return Locator.Get<NotificationModel>(); }
		}
		protected virtual ICashmanNotificationsModel CashmanNotificationsModel
		{
			get { return Locator.Get<ICashmanNotificationsModel>(); }
		}

		/// <summary>
		/// Every subscription here has a matching removal in OnDisable; adding one without the
		/// other leaves duplicate or stale handlers across enable cycles.
		/// </summary>
		public void OnEnable()
		{
			NotificationModel.JackpotWinNotificationReceived += OnJackpotWinNofiticationReceived;
			NotificationModel.JackpotEligibilityNotificationReceived += OnJackpotEligibilityNofiticationReceived;
			NotificationModel.JackpotDisabledNotificationReceived += OnJackpotDisabledNofiticationReceived;
			NotificationModel.BonusWinNotificationReceived += OnBonusWinNotificationReceived;
			CashmanNotificationsModel.Subscribe<CashmanJackpotWinNotification>(OnJackpotWinQueued);
			CashmanNotificationsModel.Subscribe<BonusWinNotification>(OnBonusWinQueued);
			CashmanNotificationsModel.Subscribe<CashmanMissionNotification>(OnMissionQueued);
		}
		public void OnDisable()
		{
			NotificationModel.JackpotWinNotificationReceived -= OnJackpotWinNofiticationReceived;
			NotificationModel.JackpotEligibilityNotificationReceived -= OnJackpotEligibilityNofiticationReceived;
			NotificationModel.JackpotDisabledNotificationReceived -= OnJackpotDisabledNofiticationReceived;
			NotificationModel.BonusWinNotificationReceived -= OnBonusWinNotificationReceived;
			CashmanNotificationsModel.Unsubscribe<CashmanJackpotWinNotification>(OnJackpotWinQueued);
			CashmanNotificationsModel.Unsubscribe<BonusWinNotification>(OnBonusWinQueued);
			CashmanNotificationsModel.Unsubscribe<CashmanMissionNotification>(OnMissionQueued);
		}

		// The lobby and the game queue their notifications into the Cashman notifications model.
		private void OnJackpotWinQueued(CashmanJackpotWinNotification notification)
		{
			// Queued jackpot wins go through the same virtual handler as NotificationModel ones,
			// so an override sees both sources.
			OnJackpotWinNofiticationReceived(notification.WinInfoNotification);
		}

		private void OnBonusWinQueued(BonusWinNotification notification)
		{
			OnBonusWinNotificationReceived(notification.RewardBonusWinInfo);
		}

		private void OnMissionQueued(CashmanMissionNotification notification)
		{
			// The null check is needed because a C# event with no subscribers is null.
			if (null != MissionNotificationReceived)
				MissionNotificationReceived(notification.IsObjectiveCompleted);
		}

		protected virtual void OnJackpotWinNofiticationReceived(IWinInfoNotification value)
		{
			if (null != JackpotWinNotificationReceived)
				JackpotWinNotificationReceived(value);
		}
		
		protected virtual void OnJackpotEligibilityNofiticationReceived(bool value)
		{
			// HasCurrentGame is checked first because CurrentJackpot reads CurrentGame.Value;
			// without an open game or a linked jackpot, the notice is dropped.
			if (GameModel.HasCurrentGame)
			{
				if (CurrentJackpot != null && CurrentJackpot.HasJackpotsOfType(JackpotTemplateType.linked))
				{
					if (null != JackpotEligibilityNotificationReceived)
						JackpotEligibilityNotificationReceived(value);
				}
			}
		}

		/// <summary>
		/// Null when the current game has no jackpot. It is evaluated anew on each access, so each
		/// handler that uses it calls HasJackpotGame twice.
		/// </summary>
		protected IJackpotGameDecorator CurrentJackpot
		{
			get
			{
				IJackpotGameDecorator jackpot;
				return JackpotsModel.HasJackpotGame(GameModel.CurrentGame.Value, out jackpot)
					? jackpot
					: null;
			}
		}

		protected virtual void OnJackpotDisabledNofiticationReceived(IGameConfiguration value)
		{
			// The event is raised only when the disabled game's id matches the current game's
			// jackpot.
			if (CurrentJackpot !=null && CurrentJackpot.GameId == value.GameId)
			{
				if (null != JackpotDisabledNotificationReceived)
					JackpotDisabledNotificationReceived();
			}
		}

		protected virtual void OnBonusWinNotificationReceived(IRewardBonusWinInfo value)
		{
			if (null != BonusWinNotificationReceived)
				BonusWinNotificationReceived(value);
		}

		public virtual NotificationsFactory GetNotificationsFactory(NotificationPrefabs prefabs)
		{
			// Built on the first call; later calls return the same factory and ignore their
			// prefabs argument.
			if (_notificationsFactory == null)
			{
				var fb = Locator.Get<FacebookModel>();
				var locale = Locator.Get<LocaleModel>();
				_notificationsFactory = new NotificationsFactory(fb, locale, prefabs, GetComponent<DownloaderComponent> ());
			}

			return _notificationsFactory;
		}

		public bool IsHighRollerGame(int gameId)
		{
			return GameModel.IsGameHighRoller(gameId);
		}

		public IGameConfiguration GetGame(int gameId)
		{
			return GameModel.GetGameById(gameId);
		}

		public BindableProperty<bool> NotificationsAreEnabled { get { return CashmanNotificationsModel.AreNotificationsEnabled; } }

		public int MaximumNotifications { get { return 4; } }
	}
}
