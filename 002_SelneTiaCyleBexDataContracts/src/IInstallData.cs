/*
 * Install response holding only the player, with no error slot.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IInstallData
    {
        IPlayer User { get; }
    }
}
