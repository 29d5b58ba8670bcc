/*
 * An end location that points at one game by id.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ICrmGameEndLocation : ICrmEndLocation
    {
        int GameId { get; }
    }
}
