/*
 * Delivery method for interstitial ads that adds its own offer id string.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ICrmDisplayInterstitialAdDeliveryMethod : ICrmDeliveryMethod
    {
		string OfferId { get; }
    }
}
