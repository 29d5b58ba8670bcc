/*
 * Adds popup placement and frame options; the flags are nullable so an absent setting stays
 * distinguishable.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ICrmImagePromotionCodeDeliveryMethod : ICrmDownloadableDeliveryMethod
    {
        int PopupTopPosition { get; }
        string PopupSize { get; }
        bool? ShowCloseButton { get; }
        bool? ShowFrame { get; }
    }
}
