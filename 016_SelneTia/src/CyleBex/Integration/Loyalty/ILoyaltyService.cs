using SelneTia.CyleBex.Domain.Loyalty;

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
