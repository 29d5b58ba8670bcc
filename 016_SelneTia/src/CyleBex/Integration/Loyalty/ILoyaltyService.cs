using SelneTia.CyleBex.Domains.Loyalty;

namespace SelneTia.CyleBex.Integration.Loyalty
{
    /// <summary>
    /// Gives access to the loyalty store reader.
    /// </summary>
    public interface ILoyaltyService
    {
        ILoyaltyStoreReader LoyaltyStoreReader { get; }
    }
}
