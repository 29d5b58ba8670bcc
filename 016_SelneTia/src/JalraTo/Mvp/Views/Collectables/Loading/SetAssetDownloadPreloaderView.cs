/*
 * Preloader view for set asset downloads; it shows the COLLECTABLES_UPDATING_ITEMS text while its
 * required presenter reports a download.
 */
namespace SelneTia.JalraTo.Mvp.Views.Collectables.Loading
{
    using Localization;
    using Presenters.Collectables.Loading;
    using UnityEngine;

    [RequireComponent(typeof(SetAssetDownloadPreloaderPresenter))]
    public class SetAssetDownloadPreloaderView : AbstractCollectablesPreloaderView<SetAssetDownloadPreloaderPresenter>
    {
        protected override TranslationKeys MessageTranslationKey => TranslationKeys.COLLECTABLES_UPDATING_ITEMS;
    }
}
