/*
 * Payment settings: whether resumption is enabled, and a product id string.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IPaymentsConfiguration
    {
        bool ResumptionEnabled { get; }

        string ProductId { get; }
    }
}
