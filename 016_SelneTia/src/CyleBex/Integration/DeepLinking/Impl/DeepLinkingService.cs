using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Deeplinking;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Routing;
using System.Collections.Generic;

namespace SelneTia.CyleBex.Integration.DeepLinking.Impl {

    /// <summary>
    /// Publishes a pending deep link on init data and again on every resume.
    /// </summary>
    internal class DeepLinkingService : IDeepLinkingService {

        public class DeepLink {
            public IDictionary<string, string> Parameters;
        }

        private IDataRouterService _router;
        private IAtlasService _atlas;

        public DeepLinkingService(IDataRouterService router, IAtlasService atlas) {
            _router = router;
            _atlas = atlas;
            // The subscription stays active until OnDestroy, so each init-data message re-posts
            // any deep link still present.
            _router.Subscribe<IInitData>(CheckForDeepLink);
        }

        private void PostDeepLink() {
            // The parameter dictionary is passed on as is, so router subscribers and the atlas
            // payload share the same dictionary.
            var msg = new DeepLink { Parameters = Infrastructure.Deeplinking.DeepLinking.DeepLink };
            _router.Publish<DeepLink>(msg);
            _atlas.SendDeeplinkMobilePayload(msg.Parameters);
        }

        /// <summary>
        /// The default null lets the pause handler reuse the init-data callback.
        /// </summary>
        private void CheckForDeepLink(IInitData data = null) {
            if (Infrastructure.Deeplinking.DeepLinking.HasDeepLink()) {
                PostDeepLink();
            }
        }

        public void OnDestroy() {
            _router.Unsubscribe<IInitData>(CheckForDeepLink);
        }

        public void OnApplicationPause(bool paused) {
            if (!paused) {
                CheckForDeepLink();
            }
        }
    }
}
