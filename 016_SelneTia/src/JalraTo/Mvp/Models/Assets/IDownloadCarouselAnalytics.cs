/*
 * Reports each game's tile load result for the carousel, and raises an event with game ids for
 * restarting failed downloads.
 */
using System;
using System.Collections.Generic;

namespace SelneTia.JalraTo.Mvp.Models.Assets
{
    public interface IDownloadCarouselAnalytics
    {
        void ReportTileLoadedSuccess(int gameId);
        void ReportTileLoadFailed(int gameId);
        void Reset();
        event Action<IList<int>> OnRestartFailedDownloads;
    }
}
