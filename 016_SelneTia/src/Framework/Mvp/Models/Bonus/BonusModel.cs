/*
 * Holds the bonus state that views bind to, and starts bonus collection through the v2 bonus
 * service. Three manual bonus types are seeded from routed init data and then replaced each time
 * the router delivers a new one. The Facebook-connect and friends bonuses are re-read from the
 * service's store reader whenever the store raises BonusDataUpdated. Each Collect property clears
 * or adjusts local state before the service call. A fake Facebook-connect bonus can stand in for
 * the real one: while it is set, store updates leave that property alone and collection completes
 * locally.
 */
using System;
using JetBrains.Annotations;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.Bonuses;
using SelneTia.CyleBex.Integration.Bonuses;
using SelneTia.Framework.Mvp.Models.Facebook;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.Utilities.DataRouting;
using IBonusService = SelneTia.CyleBex.Integration.Bonuses.v2.IBonusService;

namespace SelneTia.Framework.Mvp.Models.Bonus
{
    public class BonusModel : Model, IBonusModel
    {
        /// <summary>
        /// Set by the first read of BonusApi, for example the store subscription in Init.
        /// RefreshBonusStatus reads this field directly rather than through BonusApi.
        /// </summary>
        private IBonusService _bonusService;
        /// <summary>
        /// While non-null, OnBonusUpdated does not overwrite _facebookConnectBonus.
        /// IsFacebookConnectBonusAvailable treats the user as signed in, and
        /// CollectFacebookConnectBonus resolves without calling the service.
        /// </summary>
        private IFacebookConnectBonus _fakeFacebookConnectBonus;

        public BonusModel(IModelLocator modelLocator, IDataRouter router, IErrorModel errorModel) : base(modelLocator, router, errorModel)
        {
        }

        /// <summary>
        /// The store event is hooked first. The manual bonus routes are subscribed only after
        /// OnInitData has seeded the three manual properties.
        /// </summary>
        protected override void Init()
        {
            BonusApi.BonusStoreReader.BonusDataUpdated += OnBonusUpdated;

            Router.Subscribe<IInitData>(OnInitData);
        }

        protected override void Destroy()
        {
            BonusApi.BonusStoreReader.BonusDataUpdated -= OnBonusUpdated;

            // Removes the three routes added by SubscribeToManualBonus.
            Router.Unsubscribe<IManualOtherBonus>(_manualOtherBonus.Set);
            Router.Unsubscribe<IManualVipWeeklyBonus>(_manualVipWeeklyBonus.Set);
            Router.Unsubscribe<IManualVipDiscretionaryBonus>(_manualVipDiscretionaryBonus.Set);
        }

        private bool IsSignedInToFacebook => Locator.Get<IFacebookModel>().IsSignedIn;

        /// <summary>
        /// The bonus service is looked up on first use and cached, so Init can subscribe to the
        /// store without an earlier lookup. It is the backend context's (v2) service, whose store
        /// holds the bonus contracts (IBonus) this model reads.
        /// </summary>
        private IBonusService BonusApi => _bonusService == null ? _bonusService = CoreTechContext.Bonuses : _bonusService;

        private readonly MutableBindableProperty<IManualOtherBonus> _manualOtherBonus = new MutableBindableProperty<IManualOtherBonus>();
        public BindableProperty<IManualOtherBonus> ManualOtherBonus => _manualOtherBonus;
        /// <summary>
        /// True only when a bonus has been received and reports IsReady. It becomes false as soon
        /// as CollectManualOtherBonus is read, because that read nulls the value.
        /// </summary>
        public bool IsManualBonusAvailable => ManualOtherBonus.Value != null && ManualOtherBonus.Value.IsReady;

        public IPromise<IBonusesCollectedData> CollectManualOtherBonus
        {
            get
            {
                // The getter has a side effect: each read clears the bound value, so views see
                // null at once, and then starts a new collection. A later routed IManualOtherBonus
                // fills the property again.
                _manualOtherBonus.Value = null;
                return BonusApi.CollectBonus<IManualOtherBonus>();
            }
        }

        private readonly MutableBindableProperty<IManualVipWeeklyBonus> _manualVipWeeklyBonus = new MutableBindableProperty<IManualVipWeeklyBonus>();
        public BindableProperty<IManualVipWeeklyBonus> ManualVipWeeklyBonus => _manualVipWeeklyBonus;
        public bool IsManualVipWeeklyBonusAvailable => ManualVipWeeklyBonus.Value != null && ManualVipWeeklyBonus.Value.IsReady;

        public IPromise<IBonusesCollectedData> CollectManualVipWeeklyBonus
        {
            get
            {
                // Same pattern as the other manual bonus: the property is cleared first, and each
                // read of the getter issues a new collect request.
                _manualVipWeeklyBonus.Value = null;
                return BonusApi.CollectBonus<IManualVipWeeklyBonus>();
            }
        }

        private readonly MutableBindableProperty<IManualVipDiscretionaryBonus> _manualVipDiscretionaryBonus = new MutableBindableProperty<IManualVipDiscretionaryBonus>();
        public BindableProperty<IManualVipDiscretionaryBonus> ManualVipDiscretionaryBonus => _manualVipDiscretionaryBonus;
        public bool IsManualVipDiscretionaryBonusAvailable => ManualVipDiscretionaryBonus.Value != null && ManualVipDiscretionaryBonus.Value.IsReady;

        public IPromise<IBonusesCollectedData> CollectManualVipDiscretionaryBonus
        {
            get
            {
                _manualVipDiscretionaryBonus.Value = null;
                return BonusApi.CollectBonus<IManualVipDiscretionaryBonus>();
            }
        }

        private readonly MutableBindableProperty<IFriendsBonusExtension> _friendsBonus = new MutableBindableProperty<IFriendsBonusExtension>();
        public BindableProperty<IFriendsBonusExtension> FriendsBonus => _friendsBonus;

        private readonly MutableBindableProperty<IFriendsBonus> _friendsBonusCollected = new MutableBindableProperty<IFriendsBonus>();
        public BindableProperty<IFriendsBonus> FriendsBonusCollected => _friendsBonusCollected;

        private readonly MutableBindableProperty<bool> _isFriendsBonusAvailable = new MutableBindableProperty<bool>(false);
        public BindableProperty<bool> IsFriendsBonusAvailable => _isFriendsBonusAvailable;

        private readonly MutableBindableProperty<bool> _isFriendsBonusCollected = new MutableBindableProperty<bool>(false);
        public BindableProperty<bool> IsFriendsBonusCollected => _isFriendsBonusCollected;

        private readonly MutableBindableProperty<IFacebookConnectBonus> _facebookConnectBonus = new MutableBindableProperty<IFacebookConnectBonus>();
        public BindableProperty<IFacebookConnectBonus> FacebookConnectBonus => _facebookConnectBonus;

        public IPromise<IBonusesCollectedData> CollectFacebookConnectBonus
        {
            get
            {
                // Fake path: the fake is dropped and the real store bonus is restored. An
                // already-dispatched promise carrying null is returned, and no service call is
                // made.
                if (_fakeFacebookConnectBonus != null)
                {
                    _fakeFacebookConnectBonus = null;
                    _facebookConnectBonus.Value = BonusApi.BonusStoreReader.GetBonusWithType<IFacebookConnectBonus>();
                    var promise = new Promise<IBonusesCollectedData>();
                    promise.Dispatch(null);
                    return promise;
                }
                return BonusApi.CollectBonus<IFacebookConnectBonus>();
            }
        }

        public bool IsFacebookConnectBonusAvailable
        {
            get
            {
                // Example: not signed in but with a fake set, this counts as signed in. The bonus
                // must still be non-null, ready and not yet collected.
                bool isSignedInFacebook = IsSignedInToFacebook || _fakeFacebookConnectBonus != null;
                return isSignedInFacebook && FacebookConnectBonus.Value != null && FacebookConnectBonus.Value.IsReady && !FacebookConnectBonus.Value.IsCollected;
            }
        }

        /// <summary>
        /// Returns 0 when no Facebook-connect bonus is held.
        /// </summary>
        public long FacebookConnectBonusAmount => FacebookConnectBonus.Value?.Amount ?? 0;
        public long FacebookConnectBonusDisplayAmount => FacebookConnectBonus.Value?.DisplayAmount ?? 0;

        /// <summary>
        /// Sets the fake and publishes it at once. It stays until CollectFacebookConnectBonus
        /// clears it.
        /// </summary>
        public void FakeFacebookConnectBonus(IFacebookConnectBonus fakeBonus)
        {
            _fakeFacebookConnectBonus = fakeBonus;
            _facebookConnectBonus.Value = fakeBonus;
        }

        /// <summary>
        /// Asks the service to collect the level-up bonus and returns the service's promise.
        /// </summary>
        public IPromise<IBonusesCollectedData> CollectLevelUpBonus<ILevelUpBones>()
        {
            return BonusApi.CollectBonus<ILevelUpBonus>();
        }

        /// <summary>
        /// Each bonus is tested against the three manual types in order, and only the first match
        /// is stored. A later bonus of the same type in the list overwrites an earlier one; bonuses
        /// of other types are ignored.
        /// </summary>
        protected virtual void OnInitData(IInitData initData)
        {
            foreach (IBonus bonus in initData.Bonuses)
            {
                if (bonus is IManualOtherBonus)
                {
                    _manualOtherBonus.Set(bonus as IManualOtherBonus);
                }
                else if (bonus is IManualVipWeeklyBonus)
                {
                    _manualVipWeeklyBonus.Set(bonus as IManualVipWeeklyBonus);
                }
                else if (bonus is IManualVipDiscretionaryBonus)
                {
                    _manualVipDiscretionaryBonus.Set(bonus as IManualVipDiscretionaryBonus);
                }
            }

            // Subscribing after seeding lets routed updates replace the values taken from init
            // data.
            SubscribeToManualBonus();
        }

        private void SubscribeToManualBonus()
        {
            Router.Subscribe<IManualOtherBonus>(_manualOtherBonus.Set);
            Router.Subscribe<IManualVipWeeklyBonus>(_manualVipWeeklyBonus.Set);
            Router.Subscribe<IManualVipDiscretionaryBonus>(_manualVipDiscretionaryBonus.Set);
        }

        /// <summary>
        /// Runs on every store change. It re-reads the Facebook-connect bonus, unless a fake is
        /// active, and all four friends-bonus values from the store reader.
        /// </summary>
        private void OnBonusUpdated()
        {
            if (_fakeFacebookConnectBonus == null)
            {
                _facebookConnectBonus.Value = BonusApi.BonusStoreReader.GetBonusWithType<IFacebookConnectBonus>();
            }
            _friendsBonus.Value = BonusApi.BonusStoreReader.GetBonusWithType<IFriendsBonusExtension>();
            _friendsBonusCollected.Value = BonusApi.BonusStoreReader.GetClaimedBonusWithType<IFriendsBonus>();
            _isFriendsBonusCollected.Value = BonusApi.BonusStoreReader.IsBonusClaimed<IFriendsBonus>();
            _isFriendsBonusAvailable.Value = BonusApi.BonusStoreReader.IsBonusReady<IFriendsBonusExtension>();
        }

        public IPromise<IBonusesStatus> RefreshBonusStatus()
        {
            // Passes null to RefreshBonuses and returns its status promise unchanged.
            return _bonusService.RefreshBonuses(null);
        }
    }
}
