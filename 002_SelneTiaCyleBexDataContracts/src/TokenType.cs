/*
 * Token kinds: only Jackpot, besides the zero-valued Unknown.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public enum TokenType
    {
        Unknown,
        Jackpot
    }
}
