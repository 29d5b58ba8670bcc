/*
 * Holds the bonus state the UI binds to. For manual, VIP weekly, VIP discretionary, friends and
 * Facebook connect bonuses, it exposes the current bonus and an availability flag, and for four of
 * the five a collect promise. RefreshBonusStatus returns the bonus status as a promise.
 */
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.Bonuses;
using SelneTia.Framework.Mvp.Models.Application;

namespace SelneTia.Framework.Mvp.Models.Bonus
{
    public interface IBonusModel : IModel
    {
        BindableProperty<IManualOtherBonus> ManualOtherBonus { get; }
        bool IsManualBonusAvailable { get; }
        IPromise<IBonusesCollectedData> CollectManualOtherBonus { get; }

        BindableProperty<IManualVipWeeklyBonus> ManualVipWeeklyBonus { get; }
        bool IsManualVipWeeklyBonusAvailable { get; }
        IPromise<IBonusesCollectedData> CollectManualVipWeeklyBonus { get; }

        BindableProperty<IManualVipDiscretionaryBonus> ManualVipDiscretionaryBonus { get; }
        bool IsManualVipDiscretionaryBonusAvailable { get; }
        IPromise<IBonusesCollectedData> CollectManualVipDiscretionaryBonus { get; }

        BindableProperty<IFriendsBonusExtension> FriendsBonus { get; }
        BindableProperty<IFriendsBonus> FriendsBonusCollected { get; }
        BindableProperty<bool> IsFriendsBonusAvailable { get; }
        BindableProperty<bool> IsFriendsBonusCollected { get; }

        BindableProperty<IFacebookConnectBonus> FacebookConnectBonus { get; }
        IPromise<IBonusesCollectedData> CollectFacebookConnectBonus { get; }
        bool IsFacebookConnectBonusAvailable { get; }
        long FacebookConnectBonusAmount { get; }
        long FacebookConnectBonusDisplayAmount { get; }
        void FakeFacebookConnectBonus(IFacebookConnectBonus fakeBonus);

        /// <summary>
        /// ILevelUpBones is a type parameter of the method, not a type. With no argument to infer
        /// it from, every caller must name it explicitly.
        /// </summary>
        IPromise<IBonusesCollectedData> CollectLevelUpBonus<ILevelUpBones>();
        IPromise<IBonusesStatus> RefreshBonusStatus();
    }
}
