/*
 * Gives views typed access to the presenter component on their own GameObject. The presenter is
 * looked up once and cached; if none is found, the lookup runs again on the next access.
 */
using JetBrains.Annotations;
using SelneTia.JalraTo.Mvp.Presenters;

namespace SelneTia.JalraTo.Mvp.Views
{
    [UsedImplicitly]
    public class CashmanViewBehaviour<TPresenter> : BasicCashmanViewBehaviour where TPresenter : PresenterBehaviour
    {
        private TPresenter _presenter;

        protected TPresenter Presenter
        {
            get
            {
                if (_presenter == null)
                {
                    _presenter = ((TPresenter)GetComponent(typeof(TPresenter)));
                }

                return _presenter;
            }
        }
    }
}
