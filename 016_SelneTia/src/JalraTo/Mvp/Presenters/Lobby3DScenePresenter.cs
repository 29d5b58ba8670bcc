/*
 * Loads the lobby3d scene from Awake, after reporting a lobby load with download progress already
 * at 1. It passes the ToLobby trigger to LoadScene.
 */
using SelneTia.JalraTo.Mvp.Views;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public class Lobby3DScenePresenter : SceneLoaderPresenter
    {
        private void Awake()
        {
            InitializePreloader();
            LoadScene("lobby3d/lobby3d", StateMachineEvents.Triggers.ToLobby);
        }

        public override void InitializePreloader()
        {
            ReportLoadingType(LoadType.Lobby);
            ReportDownloadProgress(1);
        }
    }
}
