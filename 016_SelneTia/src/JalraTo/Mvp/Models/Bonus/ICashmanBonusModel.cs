/*
 * Extends the base bonus model with several collectible bonus kinds. Each manual bonus and the
 * Facebook connect bonus follow one pattern: a bindable property holding the current bonus, an
 * availability flag, and a property returning a promise of collected-bonus data. The level-up
 * bonus is collected through a method instead.
 */
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Bonus;

namespace JalraTo.Mvp.Models.Bonus
{
  public interface ICashmanBonusModel : IBonusModel, IModel
  {
    BindableProperty<IManualOtherBonus> ManualOtherBonus { get; }
    bool IsManualOtherBonusAvailable { get; }
    IPromise<IBonusesCollectedData> CollectManualOtherBonus { get; }

    BindableProperty<IManualVipWeeklyBonus> ManualVipWeeklyBonus { get; }
    bool IsManualVipWeeklyBonusAvailable { get; }
    IPromise<IBonusesCollectedData> CollectManualVipWeeklyBonus { get; }

    BindableProperty<IManualVipDiscretionaryBonus> ManualVipDiscretionaryBonus { get; }
    bool IsManualVipDiscretionaryBonusAvailable { get; }
    IPromise<IBonusesCollectedData> CollectManualVipDiscretionaryBonus { get; }

    BindableProperty<IFacebookConnectBonus> FacebookConnectBonus { get; }
    IPromise<IBonusesCollectedData> CollectFacebookConnectBonus { get; }
    bool IsFacebookConnectBonusAvailable { get; }
    long FacebookConnectBonusAmount { get; }
    long FacebookConnectBonusDisplayAmount { get; }

    void FakeFacebookConnectBonus(IFacebookConnectBonus fakeBonus);

    IPromise<IBonusesCollectedData> CollectLevelUpBonus();

    /// <summary>
    /// The new modifier hides an inherited RefreshBonusStatus with the same parameters, so calls
    /// made through this interface reach this member.
    /// </summary>
    new IPromise RefreshBonusStatus();
  }
}
