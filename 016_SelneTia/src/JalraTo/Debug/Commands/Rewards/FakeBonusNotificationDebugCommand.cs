/*
 * Builds hard-coded bonus win records and passes them to
 * CashmanRewardsModel.FakeBonusNotification. Each single-type command stores a FakeWinInfo of its
 * bonus type in _push and schedules ShowNotification through SetTimeout with a 3f argument. When
 * that callback runs, it fetches the model and sends whatever _push holds at that moment. The
 * multiple-notification command schedules FakeMultipleRewards instead, which builds its own
 * records and never reads or writes _push. Every FakeWinInfo reports a FakeUser and a single
 * FakePrize.
 */
using System;
using System.Collections.Generic;
using Selderen.CommandHandlerSystem;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.CyleBex.DataContracts;
using SelneTia.JalraTo;
using SelneTia.Framework.Debug;
using SelneTia.Framework.Utility.Timer;

using UnityEngine;

namespace SelneTia.JalraTo.Debug.Commands.Rewards
{
    /// <summary>
    /// Every getter returns a constant, so all instances report identical account id, name and
    /// image values.
    /// </summary>
    internal class FakeUser : IRewardBonusWinningUser
    {
        public string GameAccountId { get { return "bingo"; } }
        public string Name { get { return "Kitty K."; } }
        public string Image { get { return "http://placekitten.com/g/200/200"; } }
    }

    /// <summary>
    /// Holds only the bonus type given to the constructor; User and Prizes are created on first
    /// read and cached, so later reads return the same objects.
    /// </summary>
    internal class FakeWinInfo : IRewardBonusWinInfo
    {
        IRewardBonusWinningUser _user;
        BonusType _type;
        List<ICoinRewardPrizeValue> _prizes;

        public FakeWinInfo(BonusType type)
        {
            _type = type;
        }

        #region IRewardBonusWinInfo implementation

        public IRewardBonusWinningUser User
        {
            get {
                if (_user == null)
                {
                    _user = new FakeUser();
                }
                return _user;
            }
        }

        public BonusType Type { get { return _type; } }

        public IEnumerable<ICoinRewardPrizeValue> Prizes
        {
            get
            {
                if (_prizes == null)
                {
                    _prizes = new List<ICoinRewardPrizeValue> {new FakePrize()};
                }
                return _prizes;
            }
        }

        #endregion
    }

    internal class FakePrize : ICoinRewardPrizeValue
    {
        #region ICoinRewardPrizeValue implementation

        /// <summary>
        /// The setter discards writes, so Value always reads 100000 whatever is assigned;
        /// MultipliedValue matches it, and ShowWinPopup stays false because nothing in the class
        /// sets it.
        /// </summary>
        public long Value
        {
            get { return 100000; }
            set { }
        }

        public long MultipliedValue { get { return 100000; } }

        public RewardPrizeType Type { get { return RewardPrizeType.Vault; } }

        public bool ShowWinPopup { get; private set; }

        #endregion
    }

    public class FakeBonusNotificationDebugCommand : DebugBehaviour
    {
        /// <summary>
        /// Win info chosen by the most recent single-type command; ShowNotification reads it when
        /// the callback runs, so a newer command replaces what an already scheduled callback will
        /// send.
        /// </summary>
        FakeWinInfo _push;

        [CommandHandler(Description = "Fake instant reward notification")]
        public void FakeInstantRewardNotification()
        {
            _push = new FakeWinInfo(BonusType.InstantRewardBonus);
            this.SetTimeout(ShowNotification, 3f);
        }

        [CommandHandler(Description = "Fake turbo reward notification")]
        public void FakeTurboRewardNotification()
        {
            _push = new FakeWinInfo(BonusType.TurboRewardBonus);
            this.SetTimeout(ShowNotification, 3f);
        }

        [CommandHandler(Description = "Fake daily reward notification")]
        public void FakeDailyRewardNotification()
        {
            _push = new FakeWinInfo(BonusType.DailyRewardBonus);
            this.SetTimeout(ShowNotification, 3f);
        }

        [CommandHandler(Description = "Fake multiple reward notifications")]
        public void FakeMultipleRewardNotifications()
        {
            this.SetTimeout(FakeMultipleRewards, 3f);
        }

        /// <summary>
        /// Sends nine notifications in one call, cycling Daily, Turbo, Instant three times, each
        /// with a new FakeWinInfo.
        /// </summary>
        void FakeMultipleRewards()
        {
            var model = Locator.Get<CashmanRewardsModel>();
            model.FakeBonusNotification(new FakeWinInfo(BonusType.DailyRewardBonus));
            model.FakeBonusNotification(new FakeWinInfo(BonusType.TurboRewardBonus));
            model.FakeBonusNotification(new FakeWinInfo(BonusType.InstantRewardBonus));
            model.FakeBonusNotification(new FakeWinInfo(BonusType.DailyRewardBonus));
            model.FakeBonusNotification(new FakeWinInfo(BonusType.TurboRewardBonus));
            model.FakeBonusNotification(new FakeWinInfo(BonusType.InstantRewardBonus));
            model.FakeBonusNotification(new FakeWinInfo(BonusType.DailyRewardBonus));
            model.FakeBonusNotification(new FakeWinInfo(BonusType.TurboRewardBonus));
            model.FakeBonusNotification(new FakeWinInfo(BonusType.InstantRewardBonus));
        }

        /// <summary>
        /// Fetches the model at call time and forwards _push; if no single-type command has run
        /// yet, _push is still null.
        /// </summary>
        void ShowNotification()
        {
            var model = Locator.Get<CashmanRewardsModel>();
            model.FakeBonusNotification(_push);
        }
    }
}
