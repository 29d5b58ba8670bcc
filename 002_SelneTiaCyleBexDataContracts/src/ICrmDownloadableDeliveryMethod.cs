/*
 * Delivery method that adds a single URL; the popup, tile, banner and multi-download methods build
 * on it.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ICrmDownloadableDeliveryMethod : ICrmDeliveryMethod
    {
        string Url { get; }
    }
}
