/*
 * Encodes the gdk_params of a feature-total-win-changed call. It adds win, wager_per_level,
 * mission_results, feature_name, feature_win_changed_count and accumulated_win to the base fields,
 * and writes each one only when its value is present.
 */
using SelneTia.CyleBex.Core.Types;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
    internal class FeatureTotalWinChangedHttpRequest : GdkHttpRequest<FeatureTotalWinChangedRequest>
    {
        #region .ctor

        public FeatureTotalWinChangedHttpRequest(FeatureTotalWinChangedRequest request) 
            : base(request)
        {
        }

        #endregion //.ctor

        #region methods

        /// <summary>
        /// The base fields are written first, but the order does not show in the output, because
        /// GdkHttpRequest sorts the keys afterwards. When JsonPayload is set, this method is not
        /// called at all.
        /// </summary>
        public override void EncodeGdkParams(IJSonWriter json)
        {
            base.EncodeGdkParams(json);
            EncodeWin(json, request.Win);
            EncodeWagerPerLevel(json);
            EncodeMissionResults(json, request.MissionResults);
            EncodeFeatureWinCount(json);
            EncodeAccumulatedWin(json);
        }

        private void EncodeAccumulatedWin(IJSonWriter json)
        {
            if (request.AccumulatedWin != null)
            {
                json.WriteMember("accumulated_win", request.AccumulatedWin.Value);
            }
        }

        private void EncodeFeatureWinCount(IJSonWriter json)
        {
            // The tuple is written as two sibling members, feature_name from Item1 and
            // feature_win_changed_count from Item2, and it is skipped entirely when null.
            if (request.FeatureNameAndWinChangedCount != null)
            {
                json.WriteMember("feature_name", request.FeatureNameAndWinChangedCount.Item1);
                json.WriteMember("feature_win_changed_count", request.FeatureNameAndWinChangedCount.Item2);
            }
        }

        #endregion //methods
    }
}
