/*
 * The game update endpoint URL, together with an int interval.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IGameUpdateConfiguration
    {
        string Url { get; }

        int Interval { get; }
    }
}
