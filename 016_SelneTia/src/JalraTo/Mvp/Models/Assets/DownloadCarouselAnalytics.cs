namespace SelneTia.JalraTo.Mvp.Models.Assets
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Analytics;
    using CyleBex.DataContracts;
    using Game;

    /// <summary>
    /// Responsible for handling the restart of any failed downloads of game tiles in the carousel
    /// for a specific game category.
    /// 
    /// Invokes an event when conditions are met to restart failed downloads.
    /// </summary>
    internal class DownloadCarouselAnalytics : IDownloadCarouselAnalytics
    {
        #region Private Variables
        /// <summary>
        /// Kept static so the same selector is reused each time Reset rebuilds the id list.
        /// </summary>
        private static readonly Func<IGameConfiguration, int> _selectorGamesId = arg => arg.GameId;

        private readonly ICashmanGameModel _gameModel;
        private readonly ICashmanAnalyticsModel _analyticsModel;
        private readonly IApplicationFlowModel _applicationFlowModel;
        /// <summary>
        /// Fixed for the lifetime of the instance; Reset only refreshes which games this category
        /// holds.
        /// </summary>
        private readonly GameCategory _category;

        /// <summary>
        /// Game ids whose game tiles have been successfully downloaded
        /// </summary>
        private readonly IList<int> _loadedGameIds;

        /// <summary>
        /// Game ids whose game tiles have either been cancelled/aborted or had a network error
        /// preventing download success.
        /// </summary>
        private readonly IList<int> _failedGameIds;

        /// <summary>
        /// All game ids within the current game category
        /// </summary>
        private IEnumerable<int> _gamesIdsInCategory;
        #endregion

        #region Public Event
        /// <summary>
        /// Event invoked when download counts match in light of previously
        /// failed game tile downloads.
        /// 
        /// Parameter value is an list of game ids who should be restarted.
        /// </summary>
        public event Action<IList<int>> OnRestartFailedDownloads;
        #endregion

        #region Constructors

        public DownloadCarouselAnalytics(GameCategory category, ICashmanGameModel gameModel, ICashmanAnalyticsModel analyticsModel,
            IApplicationFlowModel applicationFlowModel)
        {
            _gameModel = gameModel;
            _analyticsModel = analyticsModel;
            _applicationFlowModel = applicationFlowModel;
            _category = category;

            _loadedGameIds = new List<int>();
            _failedGameIds = new List<int>();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Report a game tile under the current category has successfully loaded
        /// </summary>
        /// <param name="gameId">game tile game id</param>
        public void ReportTileLoadedSuccess(int gameId)
        {
            // Duplicates are not filtered, but Except compares set-wise, so a repeated id does not
            // change the outstanding count.
            _loadedGameIds.Add(gameId);

            // Are there outstanding downloads?
            var originalGameIds = _gamesIdsInCategory.Except(_loadedGameIds);
            // The completion event is logged at most once while the flow model flag stays set.
            // Here the id of the last tile that loaded is passed as the argument.
            if (!_applicationFlowModel.IsAllTilesDownloadedReported.Value && !originalGameIds.Any())
            {
                // Complete (report the category has been completely downloaded)
                _analyticsModel.LogAllGameTilesDownloadCompleted(gameId.ToString());
                _applicationFlowModel.SetAllTilesDownloadedReported(true);
            }
            else if (_failedGameIds.Count > 0)
            {
                CheckReportRestartFailures();
            }
        }

        /// <summary>
        /// Report a game tile failed to download
        /// </summary>
        /// <param name="gameId">game tile game id</param>
        public void ReportTileLoadFailed(int gameId)
        {
            _failedGameIds.Add(gameId);
            CheckReportRestartFailures();
        }

        /// <summary>
        /// Double checks loaded/failed counts.
        /// 
        /// Fires event relay which callers can hook into.
        /// </summary>
        private void CheckReportRestartFailures()
        {
            // Guards against firing an empty restart list.
            if (_failedGameIds.Count == 0) return;

            // Filter failed game ids by what we know is already loaded
            var remainingGameIds = _gamesIdsInCategory.Except(_loadedGameIds);
            // Filter failed game ids by what we know has failed.
            remainingGameIds = remainingGameIds.Except(_failedGameIds);

            // Fires only when every game in the category has either loaded or failed. For example,
            // with games {1,2,3}, loaded {1} and failed {2,3}, the remainder is empty and [2,3] is
            // sent.
            if (!remainingGameIds.Any() && OnRestartFailedDownloads != null)
            {
                // Failed ids are copied and then cleared before the event is raised, so handlers
                // that report new failures start a fresh batch. With no subscriber, the failures
                // are kept for a later check.
                var gameIdsToRestart = new List<int>(_failedGameIds);
                _failedGameIds.Clear();
                OnRestartFailedDownloads(gameIdsToRestart);
            }
        }

        /// <summary>
        /// Resets the loaded and failed ids and rebuild the game id list.
        /// </summary>
        public void Reset()
        {
            _loadedGameIds.Clear();
            _failedGameIds.Clear();

            // Current category has changed, update collection of all relevant game ids
            _gamesIdsInCategory = _gameModel.GetGamesInCategory(_category).Select(_selectorGamesId);
        }

        /// <summary>
        /// Textural information regarding collections in this instance.
        /// </summary>
        /// <returns>Collection counts as a string</returns>
        public override string ToString()
        {
            var count = _loadedGameIds.Count + _failedGameIds.Count;
            // Unreported equals category size minus loaded plus failed. For example, 10 games with
            // 6 loaded and 2 failed gives 2.
            return string.Format("[DownloadCarouselAnalytics] loaded: {0} > failed: {1} > total: {2} > unreported: {3}", 
                _loadedGameIds.Count, _failedGameIds.Count, count, _gamesIdsInCategory != null ? _gamesIdsInCategory.Count() - count + "" : "Null");
        }
        #endregion
    }
}
