/*
 * Base for collectables popup views that connects optional back and exit buttons to the
 * presenter's navigation. Awake gives the buttons the audio model and subscribes to the
 * presenter's device back event. It then adds click listeners and, unless a subclass turns it off,
 * puts both buttons under view state control. OnDestroy undoes the same three steps. A device back
 * press becomes a click on one of the buttons, so it runs the same listeners as a tap.
 */
using JetBrains.Annotations;
using SelneTia.JalraTo.Mvp.Presenters.Collectables;
using SelneTia.JalraTo.UI;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views.Collectables
{
	[RequireComponent(typeof(BaseCollectablesPopupPresenter))]
	public abstract class AbstractCollectablesPopupView<TCollectablesPopupPresenter> : CashmanViewBehaviour<TCollectablesPopupPresenter>
		where TCollectablesPopupPresenter : BaseCollectablesPopupPresenter
	{

		[SerializeField, CanBeNull]
		private CashmanButton _exitCollectablesButton;

		[SerializeField, CanBeNull]
		private CashmanButton _backButton;

		/// <summary>
		/// When set, device back presses click this button instead of the back or exit button.
		/// </summary>
		protected Button OverrideDeviceBackButtonTarget { get; set; }
		/// <summary>
		/// Subclasses return false to keep both navigation buttons out of view state handling;
		/// adding and removing both check it, so they stay paired.
		/// </summary>
		protected virtual bool AreButtonsViewStateControlled { get { return true; } }

		protected Button ExitCollectablesButton { get { return _exitCollectablesButton; } }
		protected Button BackButton { get { return _backButton; } }

		protected override void Awake() {
			base.Awake();
			SetupNavigationButtons();
		}

		protected override void OnDestroy() {
			base.OnDestroy();
			DisposeNavigationButtons();
		}

		#region -----Button Management-----
		private void SetupNavigationButtons() {
			if(_backButton != null) {
				_backButton.SetAudioModel(CashmanAudioModel);
			}

			if(_exitCollectablesButton != null) {
				_exitCollectablesButton.SetAudioModel(CashmanAudioModel);
			}

			Presenter.DeviceBackButtonPressed += OnDeviceBackButtonPressed;
			RegisterButtonCallbacks();
			AddViewStateButtons();
		}

		private void DisposeNavigationButtons() {
			Presenter.DeviceBackButtonPressed -= OnDeviceBackButtonPressed;
			RemoveButtonCallbacks();
			RemoveViewStateButtons();
		}

		private void OnDeviceBackButtonPressed()
		{
			// The override wins, then the back button, then the exit button. The press is dropped
			// when the chosen button is hidden, disabled or not interactable, so a device back
			// press cannot do what a tap could not.
			Button targetButton = null;
			if (OverrideDeviceBackButtonTarget != null)
			{
				targetButton = OverrideDeviceBackButtonTarget;
			}
			else
			{
				targetButton = _backButton != null ? _backButton : _exitCollectablesButton;
			}
			if (targetButton != null && targetButton.isActiveAndEnabled && targetButton.interactable)
			{
				// Invoking onClick runs OnBackClicked or OnCloseClicked, plus any other listener
				// on that button.
				targetButton.onClick.Invoke();
			}
		}

		protected void RegisterButtonCallbacks() {
			if(_backButton != null) {
				_backButton.onClick.AddListener(OnBackClicked);
			}

			if(_exitCollectablesButton != null) {
				_exitCollectablesButton.onClick.AddListener(OnCloseClicked);
			}
		}

		private void AddViewStateButtons()
		{
			if (!AreButtonsViewStateControlled)
				return;

			if(_exitCollectablesButton != null) {
				AddViewStateButton(_exitCollectablesButton);
			}

			if(_backButton != null) {
				AddViewStateButton(_backButton);
			}

			// Applies the current state right away instead of waiting for the next state change.
			UpdateButtonsState();
		}

		private void RemoveViewStateButtons()
		{
			if (!AreButtonsViewStateControlled)
				return;

			if(_exitCollectablesButton != null) {
				RemoveViewStateButton(_exitCollectablesButton);
			}

			if(_backButton != null) {
				RemoveViewStateButton(_backButton);
			}
		}

		protected void RemoveButtonCallbacks() {
			if(_backButton != null) {
				_backButton.onClick.RemoveListener(OnBackClicked);
			}
			if(_exitCollectablesButton != null) {
				_exitCollectablesButton.onClick.RemoveListener(OnCloseClicked);
			}
		}
		#endregion -----Button Management-----

		protected void OnBackClicked() {
			Presenter.NavigateBack();
		}

		protected void OnCloseClicked() {
			Presenter.ExitCollectablesFeature();
		}
	}
}
