/*
 * Declares loading an interstitial ad, with completion reported through a promise.
 */
namespace SelneTia.CyleBex.Domains.Crm
{
    using Core.Promises;

    public interface ICrmAdsLoader
    {
        IPromise LoadInterstitial();
    }
}
