/*
 * Ties Lobby3DScenePresenter to a PreloaderView and adds nothing of its own.
 */
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.Mvp.Views;

namespace SelneTia.JalraTo.Views
{
    public class Lobby3DSceneView : PreloaderView<Lobby3DScenePresenter>
    {
    }
}
