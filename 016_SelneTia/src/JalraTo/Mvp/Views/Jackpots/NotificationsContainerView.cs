/*
 * Receives five kinds of notification events from its presenter, asks the factory for a promise of
 * a Notification for each, and shows the result under this transform once it resolves. OnEnable
 * and OnDisable pair the event subscriptions. Three things decide whether a resolved notification
 * is shown or discarded: the enabled flag, the maximum taken from the presenter, and a count kept
 * through each notification's Created and Destroyed events. Each new eligibility notification
 * destroys the object recorded for the previous one. Turning notifications off destroys every
 * child already shown.
 */
using System;
using SelneTia.JalraTo.Mvp.Presenters.Notifications;
using SelneTia.JalraTo.Mvp.Views.Notifications.Factory;
using UnityEngine;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Audio;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots
{
	[RequireComponent(typeof(NotificationsContainerPresenter))]
	public class NotificationsContainerView : ViewBehaviour<NotificationsContainerPresenter>
	{
		[SerializeField] public NotificationPrefabs Prefabs;

		private NotificationsFactory _notificationsFactory;
		/// <summary>
		/// Prefab object of the last eligibility notification shown, destroyed when a newer one is
		/// displayed.
		/// </summary>
		private GameObject _jackpotEligibilityNotificationInstance;
		private bool _isEnabled;
		/// <summary>
		/// Created events minus Destroyed events from the notifications this view subscribed to.
		/// </summary>
		private int _totalNotificationsDisplayed;
		private int _maximumNotifications;
		
		private void Awake()
		{
			// Unity runs Awake before OnEnable, so the factory and maximum are ready before any
			// handler can fire.
			_notificationsFactory = Presenter.GetNotificationsFactory(Prefabs);
			_maximumNotifications = Presenter.MaximumNotifications;
		}

		public void OnEnable()
		{
			Presenter.JackpotWinNotificationReceived += OnShowJackpotWinNotification;
			Presenter.JackpotEligibilityNotificationReceived += OnShowJackpotEligibilityNotification;
			Presenter.JackpotDisabledNotificationReceived += OnShowJackpotDisabledNotification;
			Presenter.BonusWinNotificationReceived += OnBonusNotification;
			Presenter.MissionNotificationReceived += OnMissionNotification;
			Presenter.NotificationsAreEnabled.OnChange += OnNotificationsEnabled;
			
			// Applies the current value at once; otherwise _isEnabled would stay false until
			// OnChange next fires.
			OnNotificationsEnabled(Presenter.NotificationsAreEnabled.Value);
		}

		public void OnDisable()
		{
			Presenter.JackpotWinNotificationReceived -= OnShowJackpotWinNotification;
			Presenter.JackpotEligibilityNotificationReceived -= OnShowJackpotEligibilityNotification;
			Presenter.JackpotDisabledNotificationReceived -= OnShowJackpotDisabledNotification;
			Presenter.BonusWinNotificationReceived -= OnBonusNotification;
			Presenter.MissionNotificationReceived -= OnMissionNotification;
			Presenter.NotificationsAreEnabled.OnChange -= OnNotificationsEnabled;
		}

		private void OnDestroy()
		{
			InvalidateLambdas();
		}
		
		private void OnShowJackpotEligibilityNotification(bool isQualifying)
		{
			ScheduleNotification(_notificationsFactory.CreateJackpotQualifyingNotification(isQualifying));
		}

		private void OnShowJackpotDisabledNotification()
		{
			ScheduleNotification(_notificationsFactory.CreateJackpotDisabledNotification());
		}

		private void OnShowJackpotWinNotification(SelneTia.CyleBex.Integration.Jackpots.v2.IWinInfoNotification winInfoNotification)
		{
			// The win's GameId drives both the high-roller flag and the game lookup handed to the
			// factory.
			ScheduleNotification(
				_notificationsFactory.CreateJackpotNotification(
					winInfoNotification, 
					Presenter.IsHighRollerGame(winInfoNotification.WinInfo.GameId), Presenter.GetGame(winInfoNotification.WinInfo.GameId)));
		}

		private void OnBonusNotification(SelneTia.CyleBex.DataContracts.IRewardBonusWinInfo bonusNotificationInfo)
		{
			ScheduleNotification(_notificationsFactory.CreateBonusNotification(bonusNotificationInfo));
		}

		private void OnMissionNotification(bool isObjectiveCompleted)
		{
			ScheduleNotification(_notificationsFactory.CreateMissionNotification(isObjectiveCompleted));
		}

		private void ScheduleNotification(SelneTia.CyleBex.Core.Promises.IPromise<Notification> promise)
		{
			// Success and failure both strip the promise's listeners first. A failed promise shows
			// nothing.
			promise
				.Then(Lambda<Notification>(notification =>
				{
					RemovePendingNotification(promise);
					DisplayNotification(notification);
				}))
				.Fail(Lambda<Exception>(error =>
				{
					RemovePendingNotification(promise);
				}));
		}

		private void RemovePendingNotification(SelneTia.CyleBex.Core.Promises.IPromise<Notification> promise)
		{
			// Only clears the promise's listeners; there is no separate pending list to remove
			// from.
			promise.RemoveAllListeners();
		}

		private void DisplayNotification(Notification notification)
		{
			if (CanShowNotifications)
			{
				// Subscribed before Create, so if Create raises Created the count includes this
				// notification.
				notification.Created += OnNotificationCreated;
				notification.Destroyed += OnNotificationDestroyed;
				notification.Create(transform);
				
				if (notification.IsEligibilityNotification)
				{
					// Runs after the new notification is created and before its Prefab replaces
					// the recorded reference, so only the older object is destroyed.
					DestroyQualifyingNotificationIfItExists();

					_jackpotEligibilityNotificationInstance = notification.Prefab;
				}
				else
				{
					PlayClip("Jackpot Win Notification");
				}
			}
			else
			{
				// Notifications arriving while disabled or over the limit are dropped without
				// Create and are never counted.
				Destroy(notification.Prefab);
			}
		}

		/// <summary>
		/// Showing stops only once the count exceeds the maximum: with a maximum of 3, a count of 3
		/// still shows another, while a count of 4 does not.
		/// </summary>
		private bool CanShowNotifications => _isEnabled && !(_totalNotificationsDisplayed > _maximumNotifications);

		private void DestroyQualifyingNotificationIfItExists()
		{
			if (_jackpotEligibilityNotificationInstance != null)
			{
				Destroy(_jackpotEligibilityNotificationInstance);
			}
		}

		private void OnNotificationsEnabled(bool value)
		{
			_isEnabled = value;
			
			if (!value)
			{
				foreach (Transform child in transform)
				{
					// Unity defers Destroy to the end of the frame, so destroying children while
					// iterating transform does not disturb the loop.
					Destroy(child.gameObject);
				}
			}
		}
		
		public void OnNotificationDestroyed()
		{
			// Nothing clamps this at zero.
			_totalNotificationsDisplayed--;
		}

		public void OnNotificationCreated()
		{
			_totalNotificationsDisplayed++;
		}
	}
}
