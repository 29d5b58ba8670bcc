/*
 * Exposes OnDownloadStarted as a bindable bool, not an event, despite the On prefix.
 */
using SelneTia.Framework.Mvp;

namespace SelneTia.JalraTo.Mvp.Presenters.Collectables.Loading
{
    public interface ICollectablesAssetDownloadPreloaderPresenter
    {
        BindableProperty<bool> OnDownloadStarted { get; }
    }
}
