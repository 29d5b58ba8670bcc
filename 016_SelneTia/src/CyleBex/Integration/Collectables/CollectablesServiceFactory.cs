/*
 * Builds the collectables service on the first call and returns that same instance on later calls.
 * It wires a collectables manager (with a clock and a deferred-call factory), the app from the
 * context, the context itself and a REST-backed API client.
 */
using SelneTia.CyleBex.Collectables.Api;
using SelneTia.CyleBex.Context;
using SelneTia.CyleBex.Core.Async.Impl;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.Domains.Collectables;
using SelneTia.CyleBex.Infrastructure.Jobs;
using SelneTia.CyleBex.Infrastructure.Networking.RestClient;
using SelneTia.CyleBex.Infrastructure.Networking.RestClientBridge;

namespace SelneTia.CyleBex.Integration.Collectables 
{
    public static class CollectablesServiceFactory
    {
        private static ICollectablesService _instance;

        public static ICollectablesService GetOrCreateService(ICoreTechContext coreTechContext)
        {
            // The context passed on later calls is not used; the service keeps the one from the
            // first call.
            if (_instance != null)
            {
                return _instance;
            }

            var time = new Time();
            var collectablesManager = new CollectablesManager(time, new DeferredCallFactory());

            _instance = new Impl.CollectablesService(coreTechContext.App, collectablesManager, coreTechContext, CreateCollectablesApi());
            return _instance;
        }

        private static ICollectablesApi CreateCollectablesApi()
        {
            // Requests go through connections created against the shared scheduler instance.
            var requestFactory = new RestRequestFactory(new RestConnectionFactory(Scheduler.Instance));
            var api = new CollectablesApi(requestFactory);
            return api;
        }
    }
}
