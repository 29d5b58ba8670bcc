/*
 * Tracks the player's bonuses as bindable properties that views can observe, and collects them
 * through the bonus service. The three manual bonuses are first filled from the init data and then
 * kept current by router messages. The Facebook connect and friends bonuses are refreshed from the
 * bonus store each time it reports an update. Initialize must run before either source can feed
 * the properties, and Dispose removes the store handler and the manual-bonus router handlers. A
 * value set through FakeFacebookConnectBonus overrides the store's Facebook connect bonus until it
 * is collected.
 */
using SelneTia.CyleBex.Core.Promises;
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.Bonuses;
using SelneTia.Framework.Mvp;
using SelneTia.CyleBex.Integration.Routing;
using SelneTia.Framework.Mvp.Models.Bonus;
using SelneTia.Framework.Mvp.Models.Bonus.Impl;
using BonusModel = SelneTia.Framework.Mvp.Models.Bonus.Impl.BonusModel;
using System;

namespace JalraTo.Mvp.Models.Bonus
{
    /// <summary>
    /// Provides bonus information and control via an MVP compatible interface.
    /// </summary>
    public class CashmanBonusModel : BonusModel, ICashmanBonusModel
    {
        /// <summary>
        /// Non-null while a value from FakeFacebookConnectBonus is active. It stops store updates
        /// from replacing the Facebook connect property and makes collection skip the service.
        /// </summary>
        private IFacebookConnectBonus _fakeFacebookConnectBonus;

        /// <summary>
        /// Each manual bonus property is written first by OnInitData and then by router messages,
        /// and is cleared to null when collected.
        /// </summary>
        private readonly MutableBindableProperty<IManualOtherBonus> _manualOtherBonus =
            new MutableBindableProperty<IManualOtherBonus>();

        private readonly MutableBindableProperty<IManualVipWeeklyBonus> _manualVipWeeklyBonus =
            new MutableBindableProperty<IManualVipWeeklyBonus>();

        private readonly MutableBindableProperty<IManualVipDiscretionaryBonus> _manualVipDiscretionaryBonus =
            new MutableBindableProperty<IManualVipDiscretionaryBonus>();

        private readonly MutableBindableProperty<IFacebookConnectBonus> _facebookConnectBonus =
            new MutableBindableProperty<IFacebookConnectBonus>();

        /// <summary>
        /// The friends properties are written only by OnBonusUpdated, each from its own store
        /// query.
        /// </summary>
        private readonly MutableBindableProperty<IFriendsBonusExtension> _friendsBonus = new MutableBindableProperty<IFriendsBonusExtension>();
        private readonly MutableBindableProperty<IFriendsBonus> _friendsBonusCollected = new MutableBindableProperty<IFriendsBonus>();
        /// <summary>
        /// Both flags stay false until the first store update arrives.
        /// </summary>
        private readonly MutableBindableProperty<bool> _isFriendsBonusAvailable = new MutableBindableProperty<bool>(false);
        private readonly MutableBindableProperty<bool> _isFriendsBonusCollected = new MutableBindableProperty<bool>(false);

        private SelneTia.CyleBex.Integration.Bonuses.v2.IBonusService BonusService
        {
            get { return CoreTechContext.Bonuses; }
        }

        private IDataRouterService Router
        {
            get { return CoreTechContext.Router; }
        }

        protected override void Initialize()
        {
            // The store handler is added here, but the manual-bonus router subscriptions wait
            // until init data has arrived.
            BonusService.BonusStoreReader.BonusDataUpdated += OnBonusUpdated;
            Router.Subscribe<IInitData>(OnInitData);
        }

        protected virtual void OnInitData(IInitData initData)
        {
            // Bonuses matching none of the three types are ignored, and when the list holds two of
            // one type the later one wins. The if-else chain checks types in this order, so a
            // bonus implementing several of these interfaces fills only the first match.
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

            // Subscribing after the init values are set means later router messages replace them.
            SubscribeToManualBonus();
        }

        protected override void Dispose()
        {
            BonusService.BonusStoreReader.BonusDataUpdated -= OnBonusUpdated;
            // Unsubscribing with a new method-group delegate works because .NET delegates with the
            // same target and method compare equal.
            Router.Unsubscribe<IManualOtherBonus>(_manualOtherBonus.Set);
            Router.Unsubscribe<IManualVipWeeklyBonus>(_manualVipWeeklyBonus.Set);
            Router.Unsubscribe<IManualVipDiscretionaryBonus>(_manualVipDiscretionaryBonus.Set);
        }

        private void OnBonusUpdated()
        {
            // While an overriding value is set, store updates leave the Facebook connect property
            // unchanged.
            if (_fakeFacebookConnectBonus == null)
            {
                _facebookConnectBonus.Value = BonusService.BonusStoreReader.GetBonusWithType<IFacebookConnectBonus>();
            }

            _friendsBonus.Value = BonusService.BonusStoreReader.GetBonusWithType<IFriendsBonusExtension>();
            _friendsBonusCollected.Value = BonusService.BonusStoreReader.GetClaimedBonusWithType<IFriendsBonus>();
            _isFriendsBonusCollected.Value = BonusService.BonusStoreReader.IsBonusClaimed<IFriendsBonus>();
            _isFriendsBonusAvailable.Value = BonusService.BonusStoreReader.IsBonusReady<IFriendsBonusExtension>();
        }

        private void SubscribeToManualBonus()
        {
            Router.Subscribe<IManualOtherBonus>(_manualOtherBonus.Set);
            Router.Subscribe<IManualVipWeeklyBonus>(_manualVipWeeklyBonus.Set);
            Router.Subscribe<IManualVipDiscretionaryBonus>(_manualVipDiscretionaryBonus.Set);
        }

        #region IManualOtherBonus

        public BindableProperty<IManualOtherBonus> ManualOtherBonus
        {
            get { return _manualOtherBonus; }
        }

        public bool IsManualOtherBonusAvailable
        {
            get { return ManualOtherBonus.Value != null && ManualOtherBonus.Value.IsReady; }
        }

        public IPromise<IBonusesCollectedData> CollectManualOtherBonus
        {
            get
            {
                // Reading this property has side effects. It clears the bonus at once, so
                // IsManualOtherBonusAvailable turns false before the service replies, and each
                // read starts another collect request.
                _manualOtherBonus.Value = null;
                return BonusService.CollectBonus<IManualOtherBonus>();
            }
        }

        #endregion

        #region IManualVipWeeklyBonus

        public BindableProperty<IManualVipWeeklyBonus> ManualVipWeeklyBonus
        {
            get { return _manualVipWeeklyBonus; }
        }

        public bool IsManualVipWeeklyBonusAvailable
        {
            get { return ManualVipWeeklyBonus.Value != null && ManualVipWeeklyBonus.Value.IsReady; }
        }

        public IPromise<IBonusesCollectedData> CollectManualVipWeeklyBonus
        {
            get
            {
                // Follows the same pattern as the other manual bonus: clear the value first, then
                // request collection.
                _manualVipWeeklyBonus.Value = null;
                return BonusService.CollectBonus<IManualVipWeeklyBonus>();
            }
        }

        #endregion

        #region IManualVipDiscretionaryBonus

        public BindableProperty<IManualVipDiscretionaryBonus> ManualVipDiscretionaryBonus
        {
            get { return _manualVipDiscretionaryBonus; }
        }

        public bool IsManualVipDiscretionaryBonusAvailable
        {
            get { return ManualVipDiscretionaryBonus.Value != null && ManualVipDiscretionaryBonus.Value.IsReady; }
        }

        public IPromise<IBonusesCollectedData> CollectManualVipDiscretionaryBonus
        {
            get
            {
                _manualVipDiscretionaryBonus.Value = null;
                return BonusService.CollectBonus<IManualVipDiscretionaryBonus>();
            }
        }

        #endregion

        #region IFacebookConnectBonus

        private bool IsLoggedInToFacebook
        {
            get { return Get<ICashmanFacebookModel>().IsLoggedIn; }
        }

        public BindableProperty<IFacebookConnectBonus> FacebookConnectBonus
        {
            get { return _facebookConnectBonus; }
        }

        public IPromise<IBonusesCollectedData> CollectFacebookConnectBonus
        {
            get
            {
                // With an overriding value set, no service call is made. The override is dropped,
                // the property is reloaded from the store, and a promise already dispatched with
                // null is returned, so handlers must accept a null result.
                if (_fakeFacebookConnectBonus != null)
                {
                    _fakeFacebookConnectBonus = null;
                    _facebookConnectBonus.Value = BonusService.BonusStoreReader.GetBonusWithType<IFacebookConnectBonus>();
                    var promise = new Promise<IBonusesCollectedData>();
                    promise.Dispatch(null);
                    return promise;
                }

                // Unlike the manual bonuses, the property is not cleared here; it changes on the
                // next store update.
                return BonusService.CollectBonus<IFacebookConnectBonus>();
            }
        }

        public bool IsFacebookConnectBonusAvailable
        {
            get
            {
                // An overriding value counts as a valid login, so the bonus can show as available
                // while logged out. The bonus must also be non-null, ready and not yet collected.
                bool validLogin = IsLoggedInToFacebook || _fakeFacebookConnectBonus != null;
                return validLogin && _facebookConnectBonus.Value != null && _facebookConnectBonus.Value.IsReady &&
                       !_facebookConnectBonus.Value.IsCollected;
            }
        }

        public long FacebookConnectBonusAmount
        {
            get
            {
                // Returns 0 instead of dereferencing when no bonus is known; the display amount
                // below does the same.
                if (_facebookConnectBonus.Value == null)
                {
                    return 0;
                }

                return _facebookConnectBonus.Value.Amount;
            }
        }

        public long FacebookConnectBonusDisplayAmount
        {
            get
            {
                if (_facebookConnectBonus.Value == null)
                {
                    return 0;
                }
                return _facebookConnectBonus.Value.DisplayAmount;
            }
        }

        /// <summary>
        /// Sets both fields. Passing null clears the override and the shown bonus, which is
        /// refilled by the next store update.
        /// </summary>
        public void FakeFacebookConnectBonus(IFacebookConnectBonus fakeBonus)
        {
            _fakeFacebookConnectBonus = fakeBonus;
            _facebookConnectBonus.Value = fakeBonus;
        }

        #endregion

        /// <summary>
        /// Goes straight to the service, since no local property tracks the level-up bonus.
        /// </summary>
        public IPromise<IBonusesCollectedData> CollectLevelUpBonus()
        {
            return BonusService.CollectBonus<ILevelUpBonus>();
        }

        #region IBonusModel members the base model does not have

        /// <summary>
        /// The manual "other" bonus, when the server marks it ready.
        /// </summary>
        public bool IsManualBonusAvailable
        {
            // Gives the same result as IsManualOtherBonusAvailable: the bonus must be non-null
            // with IsReady set.
            get { return ManualOtherBonus.Value != null && ManualOtherBonus.Value.IsReady; }
        }

        public BindableProperty<IFriendsBonusExtension> FriendsBonus
        {
            get { return _friendsBonus; }
        }

        public BindableProperty<IFriendsBonus> FriendsBonusCollected
        {
            get { return _friendsBonusCollected; }
        }

        public BindableProperty<bool> IsFriendsBonusAvailable
        {
            get { return _isFriendsBonusAvailable; }
        }

        public BindableProperty<bool> IsFriendsBonusCollected
        {
            get { return _isFriendsBonusCollected; }
        }

        /// <summary>
        /// The type argument plays no part: every call forwards to CollectLevelUpBonus and so
        /// collects ILevelUpBonus.
        /// </summary>
        public IPromise<IBonusesCollectedData> CollectLevelUpBonus<ILevelUpBones>()
        {
            return CollectLevelUpBonus();
        }

        IPromise<IBonusesStatus> IBonusModel.RefreshBonusStatus()
        {
            // As an explicit interface implementation, this is reachable only through an
            // IBonusModel reference; it passes null to RefreshBonuses.
            return BonusService.RefreshBonuses(null);
        }

        #endregion
    }
}
