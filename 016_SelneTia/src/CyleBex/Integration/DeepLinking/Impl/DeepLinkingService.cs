/*
 * Checks for a pending deep link when init data arrives and whenever the application resumes. When
 * a link exists, its parameters minus any excluded names are published on the router and sent to
 * the atlas service. The exclusion set can be changed at any time and is read afresh on each post.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Deeplinking;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Routing;
using System.Collections.Generic;
using System.Linq;

namespace SelneTia.CyleBex.Integration.DeepLinking.Impl {

    internal class DeepLinkingService : IDeepLinkingService {

        /// <summary>
        /// Router message type; Parameters holds the filtered copy built in PostDeepLink.
        /// </summary>
        public class DeepLink {
            public IDictionary<string, string> Parameters;
        }

        private IDataRouterService _router;
        private IAtlasService _atlas;
        /// <summary>
        /// A hash set, so adding a name twice has no effect and each key lookup during filtering is
        /// cheap.
        /// </summary>
        private readonly ICollection<string> _exclusions = new HashSet<string>();

        /// <summary>
        /// Names of link parameters that are neither published nor sent.
        /// </summary>
        public ICollection<string> Exclusions {
            get { return _exclusions; }
        }

        public DeepLinkingService(IDataRouterService router, IAtlasService atlas) {
            _router = router;
            _atlas = atlas;
            _router.Subscribe<IInitData>(CheckForDeepLink);
        }

        private void PostDeepLink() {
            // The parameters less the excluded ones go on in one dictionary, so router subscribers
            // and the atlas payload share it.
            var msg = new DeepLink { Parameters = Infrastructure.Deeplinking.DeepLinking.DeepLink
                .Where(pair => !_exclusions.Contains(pair.Key)).ToDictionary(pair => pair.Key, pair => pair.Value) };
            // Subscribers and the atlas call get the same dictionary instance; for a link {a=1,
            // b=2} with exclusions {b}, both see {a=1}.
            _router.Publish<DeepLink>(msg);
            _atlas.SendDeeplinkMobilePayload(msg.Parameters);
        }

        /// <summary>
        /// The data argument is unused, and its null default lets the resume path call this without
        /// init data.
        /// </summary>
        private void CheckForDeepLink(IInitData data = null) {
            // Each call posts again while a link is reported, so a link still present at the next
            // resume is posted a second time.
            if (Infrastructure.Deeplinking.DeepLinking.HasDeepLink()) {
                PostDeepLink();
            }
        }

        public void OnDestroy() {
            // Removes the handler added in the constructor, matched by the same method.
            _router.Unsubscribe<IInitData>(CheckForDeepLink);
        }

        public void OnApplicationPause(bool paused) {
            // Only a resume (paused false) triggers a check; pausing does nothing.
            if (!paused) {
                CheckForDeepLink();
            }
        }
    }
}
