/*
 * Shows one album set as a selectable tile: a collected-out-of-total count, a frame sprite that
 * depends on completion and rewards, and a badge for new items. Initialize must run first, because
 * it binds the presenter to the set, stores the two sprites and subscribes to SetContentChanged.
 * Each later content change from the presenter re-runs the same three refresh steps, and OnDestroy
 * removes the subscription.
 */
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp.Presenters.Collectables.Sets;
using SelneTia.JalraTo.UI;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.Domains.Collectables;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace SelneTia.JalraTo.Mvp.Views.Collectables.AlbumSets
{
    [RequireComponent(typeof(SetItemPresenter))]
    public class SetItemView : ViewBehaviour<SetItemPresenter>
    {
        [SerializeField] TextMeshProUGUI _progressText;
        [SerializeField] CashmanButton _selectButton;

        [Header("Frame")]
        [SerializeField] Image _frameImage;
        [SerializeField] Image _setImage;
        [SerializeField] Image _setNameImage;
        [SerializeField] Sprite _incompleteFrameSprite;
        [SerializeField] Sprite _completeFrameSprite;

        [Header("Alert")]
        [SerializeField] GameObject _newItemAlert;
        [SerializeField] TextMeshProUGUI _newItemCountText;

        Sprite _setTileSprite;
        Sprite _setNameSprite;

        public Button SelectButton => _selectButton;
        /// <summary>
        /// True when the set is completed and has no uncollected rewards; UpdateFrame then picks
        /// _completeFrameSprite, and in every other case the incomplete sprite.
        /// </summary>
        private bool ShowIncompleteFrame => Presenter.Set.IsCompleted && !Presenter.Set.HasUncollectedRewards;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Unsubscribe();
        }

        public void Initialize(ISet set, Sprite setTileSprite, Sprite setNameSprite)
        {
            // The presenter gets the set first because Subscribe and InitView both read
            // Presenter.Set.
            Presenter.InitWithSet(set);
            _selectButton.SetAudioModel(CashmanAudioModel);
            _setTileSprite = setTileSprite;
            _setNameSprite = setNameSprite;
            Subscribe();
            InitView();
        }

        void Subscribe()
        {
            Presenter.SetContentChanged += OnSetContentChanged;
        }

        void Unsubscribe()
        {
            Presenter.SetContentChanged -= OnSetContentChanged;
        }

        void OnSetContentChanged()
        {
            UpdateView();
        }

        void InitView()
        {
            _selectButton.onClick.AddListener(Presenter.OpenItemsViewWithSet);

            var set = Presenter.Set;

            _setImage.sprite = _setTileSprite;
            _setNameImage.sprite = _setNameSprite;

            // The sprites are set only here; later content changes refresh just the text, frame
            // and alert.
            UpdateView();
        }

        private void UpdateView()
        {
            UpdateProgressText();
            UpdateFrame();
            UpdateAlert();
        }

        void UpdateProgressText()
        {
            // Any state other than UNCOLLECTED counts as owned, so a set of 5 items with 2
            // uncollected shows "3/5".
            var ownedItemsCount = Presenter.Set.Items.Count(item => item.State != ItemState.UNCOLLECTED);
            var totalItemsCount = Presenter.Set.Items.Count();
            _progressText.text = $"{ownedItemsCount.ToString()}/{totalItemsCount.ToString()}";
        }

        void UpdateFrame()
        {
            Sprite targetSprite = _incompleteFrameSprite;
            if (ShowIncompleteFrame)
            {
                targetSprite = _completeFrameSprite;
            }
            _frameImage.sprite = targetSprite;
        }

        void UpdateAlert()
        {
            if (Presenter.Set.HasNewItems)
            {
                _newItemAlert.SetActive(true);
                // The badge number counts only items in the COLLECTED state, which is narrower
                // than the owned count used for the progress text.
                _newItemCountText.text = Presenter.Set.Items.Count(item => item.State == ItemState.COLLECTED).ToString();
            }
            else
            {
                _newItemAlert.SetActive(false);
            }
        }
    }
}
