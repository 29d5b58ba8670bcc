/*
 * Delivery that removes a banner, naming the banner type both parsed and raw.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ICrmRemoveBannerDeliveryMethod : ICrmDeliveryMethod
    {
        CrmDeliveryType BannerType { get; }

        string RawBannerType { get; }
    }
}
