/*
 * A bonus that adds a ready flag and a display amount as a long.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IFacebookConnectBonus : IBonus
    {
        bool IsReady { get; }

        long DisplayAmount { get; }
    }
}
