/*
 * Exposes the GdkModel's debug and advanced-debug flags as bindable properties for a view, read
 * from the model on each access.
 */
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Gdk;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public class GdkDebuggerPresenter : PresenterBehaviour
    {
        protected virtual GdkModel GdkModel => Locator.Get<GdkModel>();

        public BindableProperty<bool> IsDebugEnabled => GdkModel.IsDebugEnabled;
        public BindableProperty<bool> IsAdvancedDebugEnabled => GdkModel.IsAdvancedDebugEnabled;
    }
}
