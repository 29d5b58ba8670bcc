/*
 * Fills the season popup with one album tile per album from the presenter, registers each tile's
 * select button as a view-state button, then rebuilds the layout and destroys the template.
 */
using SelneTia.JalraTo.Mvp.Presenters.Collectables;
using SelneTia.JalraTo.Mvp.Presenters.Collectables.Popups;
using SelneTia.JalraTo.Mvp.Views.Collectables;
using SelneTia.JalraTo.Mvp.Views.Collectables.Albums;
using SelneTia.JalraTo.Mvp.Models.Assets;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views.Collectables
{
    [RequireComponent(typeof(SeasonPopupPresenter))]
    public class SeasonPopupView : AbstractCollectablesPopupView<SeasonPopupPresenter>
    {
        [SerializeField] AlbumItemView _albumItemPrefab;
        [SerializeField] RectTransform _albumContentView;

        protected override void Awake()
        {
            base.Awake();
            InitView();
        }

        private void InitView()
        {
            foreach (var album in Presenter.Albums)
            {
                // Each album gets a clone of the serialized tile, and that tile's own GameObject
                // is destroyed after the loop.
                var albumItem = Instantiator.Instantiate<AlbumItemView>(_albumItemPrefab, _albumContentView);
                albumItem.Initialize(album);

                AddViewStateButton(albumItem.SelectButton);
            }

            // Forcing the parent's rebuild sizes and places the new tiles right away instead of at
            // the next layout pass.
            LayoutRebuilder.ForceRebuildLayoutImmediate(_albumContentView.parent as RectTransform);
            Destroy(_albumItemPrefab.gameObject);
        }
    }
}
