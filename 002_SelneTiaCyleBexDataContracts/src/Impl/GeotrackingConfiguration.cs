/*
 * Reads whether geotracking is on and the URL to report to; enabled and track_url are both
 * required keys.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class GeotrackingConfiguration : IGeotrackingConfiguration
    {
        public bool Enabled { get; private set; }

        public string TrackUrl { get; private set; }

        public void Read(IJSonObject input)
        {
            Enabled = input["enabled"].BooleanValue;
            TrackUrl = input["track_url"].StringValue;
        }
    }
}
