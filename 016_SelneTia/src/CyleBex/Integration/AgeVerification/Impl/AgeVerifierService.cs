/*
 * Connects AgeVerifier to the data router. IConfiguration messages supply the age rules through
 * Configure, and IAccountStatus messages go to SetAccountStatus to apply server-side blocking. The
 * overload taking IUserService also restores the retry count whenever the user changes.
 */
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;
using SelneTia.CyleBex.Integration.Routing;
using SelneTia.CyleBex.Integration.User;

namespace SelneTia.CyleBex.Integration.AgeVerification.Impl
{
    internal class AgeVerifierService : AgeVerifier
    {
        public AgeVerifierService(ITime time, IAtlas atlas, IDeferredCallFactory deferredCallFactory, IDataRouterService router)
            :base(time, atlas, deferredCallFactory)
        {
            // Until the first configuration arrives, ShouldValidateAge stays false and Validate
            // passes every age.
            router.Subscribe<IConfiguration>(OnConfiguration);
            router.Subscribe<IAccountStatus>(this.SetAccountStatus);
        }

        public AgeVerifierService(ITime time, IAtlas atlas, IDeferredCallFactory deferredCallFactory, IDataRouterService router, IUserService user)
            :this(time, atlas, deferredCallFactory, router)
        {
            user.UserChanged += player =>
            {
                // Reset only sets RetriesRemaining back to MaxRetries + 1, which is 3 for two
                // allowed retries; IsAgeValidated and any block timer are left as they are.
                Reset();
            };
        }

        /// <summary>
        ///     Updates age limits from configuration
        /// </summary>
        private void OnConfiguration(IConfiguration conf)
        {
            // Logged before the null check, so a null configuration still leaves a trace.
            Log.Debug(this, "OnConfiguration " +conf);

            if(conf == null)
            {
                return;
            }

            Configure(conf.AgeValidation);
        }
    }
}
