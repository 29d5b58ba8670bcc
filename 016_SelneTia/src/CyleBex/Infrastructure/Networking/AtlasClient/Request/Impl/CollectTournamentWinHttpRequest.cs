/*
 * Default request carrying one tournament win id, added to its form data as an int under
 * uncollected_win_id.
 */
namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
    class CollectTournamentWinHttpRequest : DefaultHttpRequest
    {
        private const string UncollectedWinIdKey = "uncollected_win_id";

        public CollectTournamentWinHttpRequest(string apiToken, string client, string version, int uncollectedTournamentWinId) : base(apiToken, client, version)
        {
            this.FormData.Add(UncollectedWinIdKey, uncollectedTournamentWinId);
        }
    }
}
