/*
 * Preloader view for box asset downloads; it shows the COLLECTABLES_GETTING_BOXES text while its
 * required presenter reports a download.
 */
namespace SelneTia.JalraTo.Mvp.Views.Collectables.Loading
{
    using Localization;
    using Presenters.Collectables.Loading;
    using UnityEngine;

    [RequireComponent(typeof(BoxesAssetDownloadPreloaderPresenter))]
    public class BoxesAssetDownloadPreloaderView : AbstractCollectablesPreloaderView<BoxesAssetDownloadPreloaderPresenter>
    {
        protected override TranslationKeys MessageTranslationKey => TranslationKeys.COLLECTABLES_GETTING_BOXES;
    }
}
