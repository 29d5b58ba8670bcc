/*
 * Pairs a tier id with a float multiplier value for leagues.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ILeaguesMultiplier
    {
        int TierId { get; }
        float Value { get; }
    }
}
