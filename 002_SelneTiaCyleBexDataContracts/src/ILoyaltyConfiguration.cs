/*
 * Loyalty configuration holding just one flag, Show.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ILoyaltyConfiguration
    {
        bool Show { get; }
    }
}
