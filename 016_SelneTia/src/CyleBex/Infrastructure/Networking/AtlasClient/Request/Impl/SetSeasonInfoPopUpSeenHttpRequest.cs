/*
 * Builds a form request that reports whether the season info popup has been seen. The flag is sent
 * as "true" or "false".
 */
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
    internal class SetSeasonInfoPopUpSeenHttpRequest : DefaultHttpRequest
    {
        #region constants
	    private const string SeasonInfoPopupSeenKey = "season_info_popup_seen";
	    #endregion

        #region .ctor

        public SetSeasonInfoPopUpSeenHttpRequest(bool isPopUpSeen, string apiToken, string client, string version)
            : base(apiToken, client, version, null)
	    {
            // This is the only extra field. True becomes "True" and then "true" after ToLower.
            FormData.Add(SeasonInfoPopupSeenKey, isPopUpSeen.ToString().ToLower());
	    }

        #endregion //.ctor
    }
}
