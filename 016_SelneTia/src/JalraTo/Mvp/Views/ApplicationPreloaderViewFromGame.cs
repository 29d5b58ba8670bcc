/*
 * Binds the in-game preloader view to its presenter, and RequireComponent makes Unity add that
 * presenter alongside it.
 */
using SelneTia.Framework.Mvp.Presenters;

using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views
{
    [RequireComponent(typeof(ApplicationPreloaderPresenterFromGame))]
    public class ApplicationPreloaderViewFromGame : PreloaderView<ApplicationPreloaderPresenterFromGame>
    {
    }
}
