namespace SelneTia.CyleBex.Integration.GDPR
{
    using System;
    using SelneTia.CyleBex.Core.Promises;

    // These two are combibed into one service's implementation here:
    //   Sometimes the IAP service is initialized before GDPR and the re-initialization
    //   has to happen (to include full consent data in the initialization), this produces
    //   a known bug in Unity's IAP plugin that prevents the store from returning from its
    //   initialization method. Because getting consent will always produce this bug
    //   when the service is already initialized, we should avoid using waits for store
    //   initialization and cross fingers that normally the initialization will be done in
    //   normal operational mode, or error-out in the worst case.
    //   The benefit of this is that the GDPR service doesn't directly depend on the IAP
    //   service and doesn't have to trigger re-initialization in that case.
    public interface IGDPRService
    {
        /// <summary>
        /// popupDelegate receives a url and returns a promise that settles when the popup closes;
        /// when it is null, the service shows its own popup.
        /// </summary>
        IPromise RequestConsent(Func<string, IPromise> popupDelegate = null);

        /// <summary>
        /// Check this before calling ReviewConsent.
        /// </summary>
        bool CanReviewConsent { get; }
        IPromise ReviewConsent();
    }
}
