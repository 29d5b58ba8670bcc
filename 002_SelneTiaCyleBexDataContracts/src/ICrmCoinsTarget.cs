/*
 * A CRM target carrying a coin amount as a long.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ICrmCoinsTarget : ICrmTarget
    {
        long CoinsAmount { get; }
    }
}
