/*
 * Logout response: an error slot plus the resulting player.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IFacebookLogout : IErrorableData
    {
        IPlayer User { get; }
    }
}
