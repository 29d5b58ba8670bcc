/*
 * Base view for collectables download preloaders: it hides its content on Awake and shows it once
 * the presenter reports that a download has started. The loading text comes from a translation key
 * that each subclass supplies.
 */
namespace SelneTia.JalraTo.Mvp.Views.Collectables.Loading
{
    using Localization;
    using Presenters.Collectables.Loading;
    using TMPro;
    using UnityEngine;

    public abstract class AbstractCollectablesPreloaderView<TCollectablesPreloaderPresenter> : ViewBehaviour<TCollectablesPreloaderPresenter>
        where TCollectablesPreloaderPresenter : Presenters.PresenterBehaviour, ICollectablesAssetDownloadPreloaderPresenter
    {
        [SerializeField] private TextMeshProUGUI _loadingMessageText;
        [SerializeField] private GameObject _content;
        
        protected abstract TranslationKeys MessageTranslationKey { get; }
        
        private void Awake()
        {
            // Hiding comes before subscribing, so a true value delivered during subscription is
            // not undone.
            SetVisible(false);
            Presenter.OnDownloadStarted.AddListenerAndCallIt(OnDownloadStarted);
            _loadingMessageText.text = Translate(MessageTranslationKey);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Unsubscribing stops the presenter event from calling into a destroyed view.
            Presenter.OnDownloadStarted.OnChange -= OnDownloadStarted;
        }

        private void SetVisible(bool visible)
        {
            _content.SetActive(visible); 
        }

        private void OnDownloadStarted(bool downloading)
        {
            // A false value leaves visibility unchanged; nothing here hides the content again.
            if (downloading)
            {
                SetVisible(true);
            }
        }
    }
}
