/*
 * Identifiers that tie a purchasable product to its catalog, offer and internal id.
 */
namespace SelneTia.CyleBex.Infrastructure.Payments
{
    public interface IProductMetadata
    {
        string CatalogId { get; }

        string OfferId { get; }

        string InternalProductId { get; }
    }
}
