using SelneTia.CyleBex.Domains.Loyalty;

namespace SelneTia.CyleBex.Integration.Loyalty
{
    /// <summary>
    /// Gives access to the loyalty store reader, and to its writer for the debug console.
    /// </summary>
    public interface ILoyaltyService
    {
        ILoyaltyStoreReader LoyaltyStoreReader { get; }

        ILoyaltyStoreWriter LoyaltyStoreWriter { get; }
    }
}
