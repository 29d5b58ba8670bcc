/*
 * In-game collectables widget that slides a button on and off screen and uses the same slot to
 * announce delivered boxes. A small state machine moves from OffScreen to Translating to OnScreen
 * and back, with animation callbacks ending each move; every real change recomputes
 * interactability. Each show starts a 3 second deferred hide, and box deliveries are shown only
 * while off screen. When the widget leaves the screen, it either dequeues the notification it
 * showed or asks the presenter whether another should be published. Spinning and auto spinning
 * limit when it can be tapped.
 */
using System;
using SelneTia.JalraTo.Mvp.Localization;
using SelneTia.JalraTo.Mvp.Models.Notifications;
using SelneTia.JalraTo.Mvp.Presenters.Collectables;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.JalraTo.Data.Collectables.Boxes;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using SelneTia.JalraTo.Audio;
using SelneTia.Framework.Audio;

namespace SelneTia.JalraTo.Mvp.Views.Collectables {
	[RequireComponent(typeof(GameCollectablesNavigationPresenter))]
	public sealed class GameCollectablesNavigationView : CollectablesNavigationView<GameCollectablesNavigationPresenter>
	{
		private enum WidgetState {
			OffScreen = 0,
			Translating,
			OnScreen
		}

		private const float InitialCollectablesButtonShownStateDurationSeconds = 3f;
		private const WidgetState DefaultWidgetState = WidgetState.OffScreen;

		[SerializeField]
		private CollectablesGameNavigationViewAnimationEventSystem _animationEventSystem;

		[SerializeField]
		private TMP_Text _notificationText;

		[SerializeField]
		private Image _notificationImage;

		[SerializeField]
		private TextMeshProUGUI _tapToCollectText;

		private IBoxDeliveryNotification _notificationToCancel;
		private WidgetState _currentWidgetState;
		private IBoxDeliveryNotification _displayedNotification;
		/// <summary>
		/// Created lazily by HideButtonDeferredCall; it calls HideButton 3 seconds after being
		/// reset.
		/// </summary>
		private SystemDeferredCall _hideButtonDeferredCall;


		#region -----WidgetState Helpers-----

		private bool IsOffScreen {
			get { return CurrentWidgetState == WidgetState.OffScreen; }
		}

		private bool IsOnScreen {
			get { return CurrentWidgetState == WidgetState.OnScreen; }
		}

		private bool IsTranslating {
			get { return CurrentWidgetState == WidgetState.Translating; }
		}

		private SystemDeferredCall HideButtonDeferredCall {
			get { return _hideButtonDeferredCall ?? (_hideButtonDeferredCall = new SystemDeferredCall(TimeSpan.FromSeconds(InitialCollectablesButtonShownStateDurationSeconds), () => HideButton(), true)); }
		}

		#endregion -----WidgetState Helpers-----

		#region -----Event Handlers-----

		protected override void Awake() {
			base.Awake();
			Presenter.BoxDelivered += OnBoxDelivered;
			Presenter.NeedShowButton += ShowButton;
			Presenter.IsSpinning.AddListenerAndCallIt(OnIsSpinningChanged);
			Presenter.IsAutoSpinning.AddListenerAndCallIt(OnIsAutoSpinningChanged);
		}

		protected override void OnDestroy() {
			Presenter.BoxDelivered -= OnBoxDelivered;
			Presenter.IsSpinning.OnChange -= OnIsSpinningChanged;
			Presenter.IsAutoSpinning.OnChange -= OnIsAutoSpinningChanged;
			Presenter.NeedShowButton -= ShowButton;
			
			if(HideButtonDeferredCall != null) {
				HideButtonDeferredCall.Dispose();
			}
			
			base.OnDestroy();
		}

		private void OnIsAutoSpinningChanged(bool isAutoSpinning) {
			// The tap prompt is hidden during auto spin, when taps are ignored anyway.
			_tapToCollectText.enabled = !isAutoSpinning;
			UpdateButtonsState();

		}
		private void OnIsSpinningChanged(bool isSpinning) {
			UpdateButtonsState();
		}

		/// <summary>
		/// Only the collectables button's interactability is set here; the base version is not
		/// called.
		/// </summary>
		protected override void UpdateButtonsState() {
			CollectablesButton.interactable = IsInteractable;
		}

		private bool IsDisplayingNotification {
			get { return _displayedNotification != null; }
		}

		public override void OnExitState() {
			base.OnExitState();
			// Slides the widget out on leaving the state; if it is already off screen, HideButton
			// only logs a warning.
			HideButton();
		}

		#endregion -----Event Handlers-----

		#region -----Button Management-----

		private WidgetState CurrentWidgetState {
			get { return _currentWidgetState; }
			set {
				// Only an actual change refreshes interactability, so repeated assignments of the
				// same state do nothing.
				if(_currentWidgetState != value) {
					_currentWidgetState = value;
					UpdateButtonsState();
				}
			}
		}

		protected override void OnNavigateToCollectablesClicked() {

			// Taps are ignored during auto spin. An off screen tap slides the button in. An on
			// screen tap opens collectables or, while a notification is shown, reports the
			// notification and slides out.
			if (Presenter.IsAutoSpinning.Value)
				return;

			if (IsOffScreen) {
				ShowButton();
			} else {
				PlayClip("audio/Button Click", 0, false, AudioGroups.Sounds);

				if(!IsDisplayingNotification) {
					Presenter.NavigateToCollectables();
				} else {
					Presenter.UserClickedNotification(_displayedNotification);
					HideButton();
				}
			}
		}

		/// <summary>
		/// Show the button performing animation
		/// </summary>
		private void ShowButton() {
			if(!IsOffScreen) {
				Log.Warn(this, "Attempting to show collectables button when is already showing!");
				return;
			}

			// The trigger selects the plain button look before the shared slide-in starts, as
			// ShowNotification does with its own trigger.
			_animationEventSystem.SetAnimationTriggerAndEventCallback(CollectablesInGameButtonParameter.TriggerButtonState, null, false);
			PlayClip("audio/Button Click", 0, false, AudioGroups.Sounds);
			PlayClip("collectables_embedded/SwooshMini", 0, false, AudioGroups.Sounds);
			TriggerButton_Internal();
		}

		/// <summary>
		/// Hide the button performing animation
		/// </summary>
		private void HideButton(bool forceImmediate = false) {
			if(IsOffScreen) {
				Log.Warn(this, "Attempting to hide collectables button when is already hidden!");
				return;
			}

			// The immediate path skips the animation, aborts the pending deferred hide and runs
			// the off screen handling directly.
			if(forceImmediate) {
				_animationEventSystem.ResetAnimator(true);
				_hideButtonDeferredCall.Abort();
				OnButtonOffScreen();
			} else {
				PlayClip("collectables_embedded/SwooshMini", 0, false, AudioGroups.Sounds);
				_animationEventSystem.SetAnimationBoolAndEventCallback(CollectablesInGameButtonParameter.ShowButton, false, OnButtonOffScreen);
				// OnButtonOffScreen runs when the slide-out animation reports it has finished.
				CurrentWidgetState = WidgetState.Translating;
			}
		}

		/// <summary>
		/// Show the new collectable notification replacing the collectables button performing animation
		/// </summary>
		private void ShowNotification(IBoxDeliveryNotification notification) {
			if(!IsOffScreen) {
				Log.Warn(this, "Attempting to show collectables notification when button is already showing!");
				return;
			}

			// Stored before the slide-in so IsDisplayingNotification is already true when
			// interactability is recomputed.
			_displayedNotification = notification;
			_tapToCollectText.enabled = !Presenter.IsAutoSpinning.Value;
			ConfigureViewWithNotification(notification);

			var lengthOfSwooshSound = PlayClip("collectables_embedded/SwooshMini", 0, false, AudioGroups.Sounds).clip.length;
			// Scheduled on the audio clock to start when the swoosh ends: with a 0.4 second
			// swoosh, the landing sound starts 0.4 seconds from now.
			PlayClip("collectables_embedded/NewItemLand", 0, false, AudioGroups.Sounds, audioSourceClipGroupId: 0, dspSchedulePlayTime: AudioSettings.dspTime + lengthOfSwooshSound);

			_animationEventSystem.SetAnimationTriggerAndEventCallback(CollectablesInGameButtonParameter.TriggerNotificationState, null, false);

			TriggerButton_Internal();

		}

		private void TriggerButton_Internal() {
			_animationEventSystem.SetAnimationBoolAndEventCallback(CollectablesInGameButtonParameter.ShowButton, true, OnButtonOnScreen);
			// Resets the deferred hide on each show, so every slide-in gets its own 3 second
			// window.
			HideButtonDeferredCall.Reset();
			CurrentWidgetState = WidgetState.Translating;
		}

		private bool IsOffscreenInteractable {
			get { return IsOffScreen && !Presenter.IsSpinning.Value && !Presenter.IsAutoSpinning.Value; }
		}

		private bool IsOnScreenInteractable {
			// A shown notification stays tappable during a normal spin, but a plain button does
			// not. For example, on screen while spinning, the widget is interactable with a
			// notification and not interactable without one.
			get { return IsOnScreen && (IsDisplayingNotification || (!Presenter.IsSpinning.Value && !Presenter.IsAutoSpinning.Value)); }
		}

		private bool IsInteractable {
			// Every part must hold: in state, not mid-slide, no box opening pending, not auto
			// spinning, and the condition for the current screen position.
			get { return IsInState && !IsTranslating && !Presenter.IsOpenBoxPending && !Presenter.IsAutoSpinning.Value && (IsOffscreenInteractable || IsOnScreenInteractable); }
		}

		private void ConfigureViewWithNotification(IBoxDeliveryNotification notification) {
			var notificationText = Translate(TranslationKeys.NOTIFICATIONS_COLLECTABLES_CHEST_EXCLAMATION, notification.BoxTier.Name.ToUpper());
			_notificationText.SetText(notificationText);
			// The sprite arrives asynchronously, so the notification can slide in before its image
			// is replaced.
			Presenter.BoxesFactory.GetBoxSprite(notification.Album, notification.BoxTier.Id, BoxSpriteType.Notification).Then(sprite => {
					_notificationImage.sprite = sprite;
				}
			);
		}

		private void OnButtonOnScreen() {
			CurrentWidgetState = WidgetState.OnScreen;
		}

		private void OnButtonOffScreen() {
			CurrentWidgetState = WidgetState.OffScreen;
			CheckForNewNotifications();
		}
		#endregion -----Button Management-----

		#region -----Queue Management-----

		private void OnBoxDelivered(IBoxDeliveryNotification notification) {
			// Deliveries arriving while the widget is on screen or moving are not shown here; the
			// presenter is asked for more once the widget is back off screen.
			if(IsOffScreen) {
				ShowNotification(notification);
			}
		}

		private void CheckForNewNotifications() {
			if(IsDisplayingNotification) {
				var lastNotification = _displayedNotification;
				// Cleared before dequeuing, so the widget acts as a plain button from here on.
				_displayedNotification = null;
				Presenter.DequeueNotification(lastNotification);
			} else {
				UpdateButtonsState();
				Presenter.CheckPublishNotification();
			}
		}
		#endregion -----Queue Management-----
	}
}
