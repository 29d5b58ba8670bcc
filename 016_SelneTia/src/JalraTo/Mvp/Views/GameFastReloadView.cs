/*
 * Binds a fast-reload presenter to a view and adds no behaviour of its own.
 */
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Views;

namespace SelneTia.JalraTo.Mvp.Views
{
    public class GameFastReloadView : ViewBehaviour<GameFastReloadPresenter>
    {
    }
}
