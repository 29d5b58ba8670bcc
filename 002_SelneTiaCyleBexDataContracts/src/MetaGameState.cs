/*
 * Meta game enabled or disabled, with Unknown as the zero default.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public enum MetaGameState
    {
        Unknown,
        Enabled,
        Disabled
    }
}
