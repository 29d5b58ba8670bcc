/*
 * Decides whether to warn before a game download.
 */
using SelneTia.JalraTo.Mvp.Models.Game;
using System.Collections.Generic;
using SelneTia.JalraTo.Mvp.Components;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Mvp.Presenters.GameInfo
{
    public class GameInfoGameSizeWarning : IGameInfoGameSizeWarning
    {
        private readonly ICashmanGameAssetsModel _gameAssetsModel;
        private readonly List<string> _gamesSizeBlackList;

        public GameInfoGameSizeWarning(ICashmanGameAssetsModel gameAssetsModel)
        {
            _gameAssetsModel = gameAssetsModel;
        }

        public bool CheckGameDownloadWarning(IGameConfiguration selectedGame)
        {
            // Warns only when all three conditions hold: not on Wi-Fi, the game asks for size
            // warnings, and its latest assets aren't loaded. On Wi-Fi it is always false.
            return !NetworkStatusWatcher.IsNetworkReachabilityWifi && selectedGame.ShowSizeWarning && !_gameAssetsModel.IsLatestAssetLoaded(selectedGame);
        }
    }
}
