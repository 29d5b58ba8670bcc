/*
 * Geotracking settings: an enabled switch and the tracking URL.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IGeotrackingConfiguration
    {
        bool Enabled { get; }

        string TrackUrl { get; }
    }
}
