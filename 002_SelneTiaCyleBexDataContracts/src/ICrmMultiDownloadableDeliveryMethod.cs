/*
 * Downloadable delivery that adds a secondary URL beside the inherited one.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ICrmMultiDownloadableDeliveryMethod : ICrmDownloadableDeliveryMethod, ICrmDeliveryMethod
    {
        string SecondaryUrl { get; }
    }
}
