/*
 * Shows one album entry in a list: its name, a select button, and three alert badges driven by the
 * album's flags. Initialize must come first, because it hands the album to the presenter,
 * subscribes to its Updated event and connects the button.
 */
using SelneTia.JalraTo.Mvp.Presenters.Collectables.Albums;
using SelneTia.JalraTo.UI;
using SelneTia.CyleBex.Domains.Collectables;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views.Collectables.Albums
{
	[RequireComponent(typeof(AlbumItemPresenter))]
	public class AlbumItemView : ViewBehaviour<AlbumItemPresenter>
	{
		[SerializeField]
		private Text _nameText;
		[SerializeField]
		private Button _selectButton;
		[SerializeField]
		private GameObject _albumCompleteAlert;
		[SerializeField]
		private GameObject _newSetCompleteAlert;
		[SerializeField]
		private GameObject _newItemAlert;

		public Button SelectButton {
			get { return _selectButton; }
		}

		#region -----Event Handlers-----
		protected override void OnDestroy() {
			base.OnDestroy();
			// Guards views destroyed before Initialize, when the presenter holds no album to
			// unsubscribe from.
			if(Presenter.Album != null) {
				Presenter.Album.Updated -= OnAlbumUpdated;
			}
		}
		#endregion -----Event Handlers-----

		public void Initialize(IAlbum album) {
			Presenter.SetAlbum(album);
			Presenter.Album.Updated += OnAlbumUpdated;
			InitializeView();
		}

		#region -----Init View-----
		private void InitializeView() {
			_selectButton.onClick.AddListener(OnAlbumClicked);
			// The name is set once here; album updates refresh only the badges.
			_nameText.text = Presenter.Album.Name;
			UpdateView();
		}

		private void OnAlbumUpdated() {
			UpdateView();
		}

		private void UpdateView() {
			// Each badge is shown or hidden from its own album flag on every update.
			_albumCompleteAlert.SetActive(Presenter.Album.IsComplete);
			_newSetCompleteAlert.SetActive(Presenter.Album.HasNewCompletedSet);
			_newItemAlert.SetActive(Presenter.Album.HasNewItems);
		}

		#endregion -----Init View-----

		private void OnAlbumClicked() {
			Presenter.ShowSetsForAlbum();
		}
	}
}
