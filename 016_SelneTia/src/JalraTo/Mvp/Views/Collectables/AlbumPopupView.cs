/*
 * Shows one album: its title, completion message, coin reward and a scrolling list of set entries,
 * all built from the presenter's album. Awake subscribes to the album and to the reward-collected
 * flag, and both handlers run at once with the current values. The set list is built only once,
 * from the first non-null album. Buttons are enabled only while the UI is active, the tutorial is
 * complete and no album reward is waiting to be collected. The scroll position is handed back to
 * the presenter on destroy, so a reopened popup starts where the last one left off.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using SelneTia.JalraTo.Mvp.Localization;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.JalraTo.Mvp.Presenters.Collectables;
using SelneTia.JalraTo.Mvp.Views.Collectables.AlbumSets;
using SelneTia.CyleBex.Domains.Collectables;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views.Collectables
{
	[RequireComponent(typeof(AlbumPopupPresenter))]
	public class AlbumPopupView : AbstractCollectablesPopupView<AlbumPopupPresenter>
	{
		[SerializeField, CanBeNull]
		private TextMeshProUGUI _titleText;
		[SerializeField]
		private TextMeshProUGUI _rewardMessageText;
		[SerializeField]
		private TextMeshProUGUI _rewardValueText;
		[SerializeField]
		private TextMeshProUGUI _completedAlbumText;
		[SerializeField]
		private GameObject _uncollectedRewardUIContainer;
		[SerializeField]
		private SetItemView _setItemPrefab;
		[SerializeField]
		private ScrollListContoller _scrollList;

		private readonly IList<SetItemView> _setViews = new List<SetItemView>();

		protected override bool AreButtonsViewStateControlled
		{
			get { return false; }
		}

		/// <summary>
		/// All three conditions must hold. For example, with the UI active and the tutorial done
		/// but a reward still pending, every button stays disabled.
		/// </summary>
		private bool AreButtonsInteractable
		{
			get { return UiEnabledAndStateActive.Value && Presenter.IsTutorialComplete && !Presenter.HasAlbumRewardToCollect; }
		}

		
		protected override void Awake()
		{
			base.Awake();

			Presenter.Album.AddListenerAndCallIt(InitializeView);
			Presenter.IsAlbumRewardCollected.AddListenerAndCallIt(UpdateAlbumRewardTopBarState);
			_completedAlbumText.text = Translate(TranslationKeys.COLLECTABLES_ALBUM_TOP_BAR_COMPLETE);
		}

		protected override void OnDestroy()
		{
			Presenter.LastAlbumScrollPosition = _scrollList.NormalizedPosition.x;
			Presenter.IsAlbumRewardCollected.OnChange -= UpdateAlbumRewardTopBarState;

			base.OnDestroy();
		}

		private void InitializeView(IAlbum album)
		{
			if (album == null)
			{
				return;
			}
			// Unsubscribing here means a later album change cannot instantiate a second copy of
			// every set view into the same container.
			Presenter.Album.OnChange -= InitializeView;

			if (_titleText != null)
			{
				_titleText.text = album.Name;
			}

			_rewardMessageText.text = album.CompletionMessage;

			// Shown only when the album's rewards report no coin value.
			string coinRewardString = "[NO COIN REWARD]";
			long coins;
			if (album.Rewards.GetCoinRewardValue(out coins))
			{
				// The "n0" format adds group separators and no decimals, so 1234567 shows as
				// "1,234,567" under an English culture.
				coinRewardString = coins.ToString("n0");
			}
			_rewardValueText.text = coinRewardString;

			foreach (var set in album.Sets)
			{
				SetItemView setView = Instantiator.Instantiate(_setItemPrefab, _scrollList.ContainerRectTransform);
				setView.Initialize(set, GetSpriteForSet(set, SetImageType.Background), GetSpriteForSet(set, SetImageType.Foreground));
				_setViews.Add(setView);
			}

			// Runs after the set views are added, so their select buttons get the same
			// interactable state as the exit button.
			UpdateButtonsState();

			_scrollList.Init(false);
			_scrollList.SetScrollNormalizedPosition(Presenter.LastAlbumScrollPosition);

			// Instigate layout order reinitialization to ensure that scroll positioning is appropriate 
			SetScrollRectY(0);
			Canvas.ForceUpdateCanvases();

			AssetModel.UnloadUnusedAssets(false);
		}

		protected override void UpdateButtonsState()
		{
			base.UpdateButtonsState();

			ExitCollectablesButton.interactable = AreButtonsInteractable;
			foreach (var view in _setViews)
			{
				view.SelectButton.interactable = AreButtonsInteractable;
			}
		}

		private void SetScrollRectY(float y)
		{
			var newAnchoredPosition = _scrollList.ContainerRectTransform.anchoredPosition;
			newAnchoredPosition.y = y;
			_scrollList.ContainerRectTransform.anchoredPosition = newAnchoredPosition;
		}

		private void UpdateAlbumRewardTopBarState(bool isCollected)
		{
			// The completed label and the uncollected-reward UI are always in opposite states.
			_completedAlbumText.enabled = isCollected;
			_uncollectedRewardUIContainer.SetActive(!isCollected);
		}

		private Sprite GetSpriteForSet(ISet set, SetImageType type)
		{
			return Presenter.GetAlbumAssetCollection().GetSpriteForSet(set, type);
		}
	}
}
