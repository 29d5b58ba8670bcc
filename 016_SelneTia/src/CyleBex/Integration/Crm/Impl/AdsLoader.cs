/*
 * Loads a CRM interstitial ad by forwarding to the IronSource service with its one flag set to
 * false, returning that service's promise unchanged.
 */
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Domains.Crm;
using SelneTia.CyleBex.Integration.IronSource;

namespace SelneTia.CyleBex.Integration.Crm.Impl
{
    public class AdsLoader : ICrmAdsLoader
    {
        private readonly IIronSourceService _ironSource;

        public AdsLoader(IIronSourceService ironSource)
        {
            _ironSource = ironSource;
        }

        public IPromise LoadInterstitial()
        {
            return _ironSource.LoadInterstitial(false);
        }
    }
}
