/*
 * Two live-ops URL strings, one for the server and one for shows.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ILiveOpsConfiguration
    {
        string LiveOpsServerURL { get; }

        string LiveOpsShowURL { get; }
    }
}
