/*
 * Collectables home screen buttons for info, inventory and trade, plus a trade tooltip bubble.
 * Awake sets audio and routes each button straight to a presenter navigation method. OnDestroy
 * removes the same listeners and any pending tooltip timeout. The presenter drives the rest
 * through the ICollectablesHomeScreenButtonsView methods. All three buttons are interactable only
 * while the UI is enabled and the state is active and the tutorial is complete.
 */
using DG.Tweening;
using SelneTia.JalraTo.Mvp.Localization;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.Mvp.Presenters.Collectables;
using SelneTia.JalraTo.UI;
using SelneTia.CyleBex.Core.Async;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using SelneTia.JalraTo.Utilities;

namespace SelneTia.JalraTo.Mvp.Views.Collectables {
	[RequireComponent(typeof(CollectablesHomeScreenButtonsPresenter))]
	public class CollectablesHomeScreenButtonsView : CashmanViewBehaviour<CollectablesHomeScreenButtonsPresenter>, ICollectablesHomeScreenButtonsView {
		#region -----Trade-----

		[Header("Trade")]
		[FormerlySerializedAs("TradeButton"),SerializeField]
		private CashmanButton _tradeButton;
		[SerializeField]
		private GameObject _tradeButtonBubble;
		[SerializeField]
		private Button _tradeBubbleCloseButton;
		[SerializeField]
		private GameObject _tradeMark;
		[SerializeField]
		private GameObject _disableTradeState;
		[SerializeField]
		private TextMeshProUGUI _tradeMinStarsText;
		[SerializeField]
		private TextMeshProUGUI _tradeButtonText;
		#endregion -----Trade-----

		#region -----Inventory/Sets/Boxes-----

		[Header("Inventory")]
		[FormerlySerializedAs("InventoryButton"),SerializeField]
		private CashmanButton _inventoryButton;

		#endregion -----Inventory/Sets/Boxes-----

		#region -----Info-----

		[Header("Info")]
		[FormerlySerializedAs("InfoButton"),SerializeField]
		private CashmanButton _infoButton;

		#endregion -----Info-----

		#region -----Event Handlers-----

		protected override void Awake() {
			base.Awake();
			_infoButton.SetAudioModel(CashmanAudioModel);
			_inventoryButton.SetAudioModel(CashmanAudioModel);
			_tradeButton.SetAudioModel(CashmanAudioModel);

			// The bubble starts hidden so the activeSelf check in ShowTradeTooltip lets the first
			// call through.
			_tradeButtonBubble.SetActive(false);
			_tradeBubbleCloseButton.onClick.AddListener(HideTradeTooltip);
			_tradeButton.onClick.AddListener(Presenter.NavigateToTrade);
			_inventoryButton.onClick.AddListener(Presenter.NavigateToAvailableBoxes);
			_infoButton.onClick.AddListener(Presenter.NavigateToInfo);
		}

		protected override void OnDestroy() {
			_tradeBubbleCloseButton.onClick.RemoveListener(HideTradeTooltip);
			// Removes the auto-hide timeout that ShowTradeTooltip may have scheduled.
			TimeoutUtil.RemoveTimeout(HideTradeTooltip);
			_tradeButton.onClick.RemoveListener(Presenter.NavigateToTrade);
			_inventoryButton.onClick.RemoveListener(Presenter.NavigateToAvailableBoxes);
			_infoButton.onClick.RemoveListener(Presenter.NavigateToInfo);
			base.OnDestroy();
		}

		private bool AreButtonsInteractable
		{
			get { return UiEnabledAndStateActive.Value && Presenter.IsTutorialComplete; }
		}

		/// <summary>
		/// Runs the base update first, then applies the same combined flag to all three buttons.
		/// </summary>
		protected override void UpdateButtonsState() {
			base.UpdateButtonsState();
			_infoButton.interactable = AreButtonsInteractable;
			_tradeButton.interactable = AreButtonsInteractable;
			_inventoryButton.interactable = AreButtonsInteractable;
		}
		#endregion -----Event Handlers-----

		#region -----ICollectablesHomeScreenButtonsView Implementation-----

		#region -----Trade-----
		public void SetTradeAvailability(bool isAvailable) {
			_tradeMark.SetActive(isAvailable);
		}

		/// <summary>
		/// Swaps the trade button for the disabled-state object, so exactly one of the two is
		/// visible.
		/// </summary>
		public void SetTradeButtonState(bool isEnabled) {
			_tradeButton.gameObject.SetActive(isEnabled);
			_disableTradeState.SetActive(!isEnabled);
		}

		public void SetDuplicateAmount(long duplicateAmount) {
			var duplicateAmountString = duplicateAmount.ToString();
			// Counts above 999 are capped in the label: 999 shows as 999, and 1000 or more shows
			// as 999+.
			if(duplicateAmount > 999) {
				duplicateAmountString = "999+";
			}
			_tradeButtonText.text = Translate(TranslationKeys.COLLECTABLES_HOME_SCREEN_TRADE_BUTTON_TEXT, duplicateAmountString);
		}

		public void ShowTradeTooltip(long minStars) {
			// Ignored while the bubble is active, which includes its scale-down animation, since
			// the bubble is only deactivated when that animation completes.
			if(!_tradeButtonBubble.activeSelf) {
				_tradeMinStarsText.text = minStars.ToString();
				_tradeButtonBubble.SetActive(true);
				// Grows from zero to full size over 0.3 seconds with an overshoot ease, then hides
				// itself after 3 seconds unless closed first.
				_tradeButtonBubble.transform.localScale = Vector3.zero;
				_tradeButtonBubble.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
				TimeoutUtil.AddTimeout(HideTradeTooltip, 3f);
			}
		}

		private void HideTradeTooltip() {
			// Clears the auto-hide timeout so a manual close does not leave a second hide
			// scheduled.
			TimeoutUtil.RemoveTimeout(HideTradeTooltip);
			_tradeButtonBubble.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).onComplete = OnHideComplete;
		}

		private void OnHideComplete() {
			_tradeButtonBubble.SetActive(false);
		}
		#endregion -----Trade-----

		#endregion -----ICollectablesHomeScreenButtonsView Implementation-----
	}
}
