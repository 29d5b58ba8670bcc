/*
 * A CRM target holding a single game id and, separately, a collection of game ids.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ICrmGameTarget : ICrmTarget
    {
        int GameId { get; }
        System.Collections.Generic.ICollection<int> GameIds { get; }
    }
}
