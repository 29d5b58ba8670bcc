/*
 * Response to a logged CRM action: an error slot plus the player.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ICrmActionLoggedData : IErrorableData
    {
        IPlayer User { get; }
    }
}
