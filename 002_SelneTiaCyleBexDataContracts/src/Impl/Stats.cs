/*
 * Reads profile statistics: current-season and all-time lightning stats. Both are parsed as
 * LightningSeasonStats through Json.ToObject, and each is left null when its key is missing.
 */
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts.Impl;

namespace SelneTia.CyleBex.DataContracts.Impl {
    public class Stats : IStats, IJSonReadable {
        private const string CurrentSeasonKey = "current_season";
        private const string AllTimeKey = "all_time";

        public ILightningSeasonStats CurrentLightningSeason { get; private set; }
        /// <summary>
        /// AllTime uses the same season-stats type as the current season.
        /// </summary>
        public ILightningSeasonStats AllTime { get; private set; }

        public void Read(IJSonObject input) {
            if (input.Contains(CurrentSeasonKey)) {
                CurrentLightningSeason = Json.ToObject<LightningSeasonStats>(input[CurrentSeasonKey]);
            }
            if (input.Contains(AllTimeKey)) {
                AllTime = Json.ToObject<LightningSeasonStats>(input[AllTimeKey]);
            }
        }
    }
}
