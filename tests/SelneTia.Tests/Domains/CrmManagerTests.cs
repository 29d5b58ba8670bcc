/*
 * Drives CrmManager with offers parsed from server JSON. It uses a file-backed CrmCache under a
 * temporary root and a fake deferred-call scheduler, so no real time passes. Manager builds a new
 * manager over the same root on each call, so a second call acts as a restart that reads what
 * earlier ones cached. Listen records each shown offer as a tag plus its id and keeps the item, so
 * tests can call Shown or Clicked on it. The tests cover routing by delivery and target type,
 * expiry, removal, paused banners, the popup queue, dropped offers, listener faults and restoring
 * shown offers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Crm;
using SelneTia.CyleBex.Infrastructure.FileSystem;
using Xunit;

namespace SelneTia.Tests.Domains
{
    /// <summary>
    /// The CRM manager as CrmFactory builds it (server time, the file cache under the root path),
    /// fed offers read from the server's JSON.
    /// </summary>
    public class CrmManagerTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "crm-" + Guid.NewGuid().ToString("N"));
        private readonly Timers _timers = new Timers();
        private readonly List<string> _shown = new List<string>();
        private readonly List<string> _removed = new List<string>();
        /// <summary>
        /// Holds the latest item per offer id; a restored offer overwrites the one shown before the
        /// restart.
        /// </summary>
        private readonly Dictionary<string, ICrmItem> _items = new Dictionary<string, ICrmItem>();

        /// <summary>
        /// The deferred call the configuration hands in: holds each action until the test lets
        /// its time pass.
        /// </summary>
        private class Timers : ICrmDeferredCall
        {
            /// <summary>
            /// Execute only records the delay and action; nothing runs until Elapse.
            /// </summary>
            public readonly List<KeyValuePair<TimeSpan, Action>> Pending = new List<KeyValuePair<TimeSpan, Action>>();

            public void Execute(TimeSpan time, Action action)
            {
                Pending.Add(new KeyValuePair<TimeSpan, Action>(time, action));
            }

            public void Elapse()
            {
                // Elapse runs a snapshot and clears Pending first. Actions that schedule again,
                // such as an expiry set when a delayed offer shows, land in Pending for the next
                // Elapse instead of running now.
                var due = new List<KeyValuePair<TimeSpan, Action>>(Pending);
                Pending.Clear();
                due.ForEach(pair => pair.Value());
            }
        }

        public void Dispose()
        {
            if (Directory.Exists(_root))
            {
                Directory.Delete(_root, true);
            }
        }

        private CrmManager Manager(bool listen = true, ITime time = null)
        {
            Directory.CreateDirectory(_root);
            // The cache type is looked up by full name in CrmManager's assembly. If the name no
            // longer matches, GetType returns null and CreateInstance throws.
            var cacheType = typeof(CrmManager).Assembly.GetType("SelneTia.CyleBex.Integration.Crm.Impl.CrmCache");
            var cache = (ICrmCache)Activator.CreateInstance(cacheType, new FileFactory(), _root);
            var manager = new CrmManager(time ?? new Time(), cache);
            // Interval 5 is the wait between queued popups, seen as the 5 s timer after a click.
            manager.OnConfiguration(new CrmConfiguration { DeferredCall = _timers, Interval = 5 });
            if (listen)
            {
                Listen<ICrmInLobbyImageSpecialOfferBannerDeliveryMethod, ICrmShopTarget>(manager);
                Listen<ICrmImagePopupDeliveryMethod, ICrmCoinsTarget>(manager);
            }
            return manager;
        }

        private void Listen<TDelivery, TTarget>(CrmManager manager) where TDelivery : ICrmDeliveryMethod where TTarget : ICrmTarget
        {
            // The tag is "banner " for delivery types whose name contains "Banner" and "popup "
            // for the rest.
            var tag = typeof(TDelivery).Name.Contains("Banner") ? "banner " : "popup ";
            manager.Subscribe<TDelivery, TTarget>(item => { _shown.Add(tag + item.OfferId); _items[item.OfferId] = item; });
            manager.SubscribeToRemoving<TDelivery, TTarget>(item => _removed.Add(tag + item.OfferId));
        }

        /// <summary>
        /// offer adds members at the top level and method adds them inside delivery_method. Every
        /// offer gets the same url and a target with only its type.
        /// </summary>
        private static ICrm Offer(string id, string delivery, string target, string offer = "", string method = "")
        {
            ParseException ex;
            var crm = Factory<ICrm>.Deserialize(("{'offer_id': '" + id + "'" + offer + ", 'delivery_method': {'type': '" + delivery +
                "', 'url': 'http://127.0.0.1:8080/crm.png'" + method + ", 'target': {'type': '" + target + "'}}}").Replace('\'', '"'), out ex);
            Assert.Null(ex);
            return crm;
        }

        [Fact]
        public void OffersGoToTheListenerOfTheirDeliveryAndTargetAndLeaveWhenExpiredOrRemoved()
        {
            var manager = Manager();

            // Only popup/coins and banner/coin_shop have listeners, so the rate_us popup p2 is not
            // shown.
            manager.Add(Offer("p1", "image_popup", "coins", ", 'expiry_in': 60"));
            manager.Add(Offer("b1", "in_lobby_image_special_offer_banner", "coin_shop"));
            manager.Add(Offer("p2", "image_popup", "rate_us"));

            Assert.Equal(new[] { "popup p1", "banner b1" }, _shown);
            // The popup's expiry is timed from when it reached the client; the banner has none.
            Assert.InRange(Assert.Single(_timers.Pending).Key.TotalSeconds, 59, 60.01);
            // Running the expiry timer removes p1 through its removing listener.
            _timers.Elapse();
            Assert.Equal(new[] { "popup p1" }, _removed);

            // A banner the client has shown goes when the server sends a removal for its kind.
            _items["b1"].Shown();
            // A remove_banner offer with a banner_type removes the shown banner of that kind.
            manager.Add(Offer("r1", "remove_banner", "blank", "", ", 'banner_type': 'in_lobby_image_special_offer_banner'"));
            Assert.Equal(new[] { "popup p1", "banner b1" }, _removed);
        }

        [Fact]
        public void ABannerHeldWhileBannersArePausedIsShownOnResume_ThoughTheOneOnScreenLeftMeanwhile()
        {
            var manager = Manager();
            manager.Add(Offer("b1", "in_lobby_image_special_offer_banner", "coin_shop"));
            _items["b1"].Shown();
            // While banners are paused, b2 is held instead of being shown.
            manager.IsBannersCollectionEnabled = false;
            manager.Add(Offer("b2", "in_lobby_image_special_offer_banner", "coin_shop"));
            Assert.Equal(new[] { "banner b1" }, _shown);

            // The server removes the banner on screen while the other one waits.
            manager.Add(Offer("r1", "remove_banner", "blank", "", ", 'banner_type': 'in_lobby_image_special_offer_banner'"));
            Assert.Equal(new[] { "banner b1" }, _removed);
            // Resuming shows the held b2 even though b1 was removed meanwhile.
            manager.IsBannersCollectionEnabled = true;
            Assert.Equal(new[] { "banner b1", "banner b2" }, _shown);
        }

        [Fact]
        public void PopupsQueueOneAtATimeByPriorityAndWaitForAListener()
        {
            // No listeners yet, so the popups wait in the queue.
            var manager = Manager(false);
            manager.Add(Offer("low", "image_popup", "coins", ", 'priority': 5"));
            manager.Add(Offer("high", "image_popup", "coins", ", 'priority': 1"));
            // The offer added with true is shown first despite its larger priority number; the
            // rest follow lowest number first, high (1) then low (5).
            manager.Add(Offer("top", "image_popup", "coins", ", 'priority': 9"), true);
            Assert.Empty(_shown);
            Assert.True(manager.IsQueuedCrmPending);

            Listen<ICrmImagePopupDeliveryMethod, ICrmCoinsTarget>(manager);
            Assert.Equal(new[] { "popup top" }, _shown);
            // A click closes the popup on screen; the next one waits out the queue's interval.
            _items["top"].Clicked();
            Assert.Equal(5, Assert.Single(_timers.Pending).Key.TotalSeconds);
            Assert.Single(_shown);
            _timers.Elapse();
            _items["high"].Clicked();
            // Each click schedules one interval timer, and elapsing it shows the next popup, until
            // the queue is empty.
            _timers.Elapse();

            Assert.Equal(new[] { "popup top", "popup high", "popup low" }, _shown);
            Assert.False(manager.IsQueuedCrmPending);
        }

        [Fact]
        public void OffersThatCannotBeShownAreDroppedAndListenerFaultsReported()
        {
            var manager = Manager();
            var faults = new List<Exception>();
            manager.InvocationError += faults.Add;
            manager.Subscribe<ICrmImagePopupDeliveryMethod, ICrmRateUsTarget>(item => { throw new InvalidOperationException(item.OfferId); });

            // A delivery method the client does not know, and a delay that outlasts the expiry.
            manager.Add(Offer("unknown", "video_popup", "coins"));
            manager.Add(Offer("late", "in_lobby_image_special_offer_banner", "coin_shop", ", 'delivery_delay': 60, 'expiry_in': 60"));
            Assert.Empty(_timers.Pending);
            manager.Add(Offer("delayed", "in_lobby_image_special_offer_banner", "coin_shop", ", 'delivery_delay': 30, 'expiry_in': 60"));
            // A 30 s delay within a 60 s expiry schedules delivery. Because the fake timer spends
            // no real time, the expiry set on showing is still about 60 s.
            Assert.Equal(30, Assert.Single(_timers.Pending).Key.TotalSeconds);
            _timers.Elapse();
            Assert.Equal(new[] { "banner delayed" }, _shown);
            Assert.InRange(Assert.Single(_timers.Pending).Key.TotalSeconds, 59, 60.01);

            // The listener's exception goes to InvocationError instead of out of Add, and the
            // offer is not recorded as shown.
            manager.Add(Offer("faulty", "image_popup", "rate_us"));
            Assert.Equal("faulty", Assert.Single(faults).Message);
            Assert.Equal(new[] { "banner delayed" }, _shown);
        }

        [Fact]
        public void ShownOffersWithAPerUserExpiryComeBackAfterARestartUntilRemovedOrExpired()
        {
            // The per-user expiry makes the cache keep this offer for a later manager.
            Manager().Add(Offer("kept", "in_lobby_image_special_offer_banner", "coin_shop", ", 'expiry_in_per_user': 3600"));

            // The restarted manager shows the cached offer again, with about 3600 s left.
            var restarted = Manager();
            Assert.Equal(new[] { "banner kept", "banner kept" }, _shown);
            Assert.InRange(_items["kept"].TimeLeft.TotalSeconds, 3590, 3600);
            _items["kept"].Shown();

            // Two hours on, the offer's per-user time is over and it is not restored.
            Manager(true, new Time(DateTime.UtcNow.AddHours(2)));
            Assert.Equal(2, _shown.Count);

            // Removal through a live manager also clears the cache, so the next restart restores
            // nothing.
            restarted.Add(Offer("r1", "remove_banner", "blank", "", ", 'banner_type': 'in_lobby_image_special_offer_banner'"));
            Assert.Equal(new[] { "banner kept" }, _removed);
            Manager();
            Assert.Equal(2, _shown.Count);
        }

        [Fact]
        public void ShownOffersWhoseTextHasTheStoresSeparatorComeBackAfterARestart()
        {
            // The offer's text contains the character the cache uses as a separator, and the offer
            // must still be restored whole.
            Manager().Add(Offer("kept", "in_lobby_image_special_offer_banner", "coin_shop", ", 'expiry_in_per_user': 3600, 'name': 'Coins | Gems'"));

            Manager();
            Assert.Equal(new[] { "banner kept", "banner kept" }, _shown);
        }
    }
}
