/*
 * Lets reward popup presenters show coin amounts for each multiplier level the player has reached.
 * A subclass supplies the base prize value. GetRewardBands scales that value by each achieved
 * multiplier from the rewards model. Subclasses also decide how the popup closes and how an
 * invalid reward is reported.
 */
using System.Collections.Generic;
using SelneTia.Cashman.CashmanRewards.Models;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.JalraTo.StateMachine;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Errors;

namespace SelneTia.JalraTo.Mvp.Presenters.Rewards
{
    /// <summary>
    /// One display row: a label such as "x3" and the coin amount that multiplier gives.
    /// </summary>
    public class CashmanRewardBand
    {
        public readonly string Multiplier;
        public readonly long Coins;

        public CashmanRewardBand(string multiplier, long coins)
        {
            Multiplier = multiplier;
            Coins = coins;
        }
    }

    public abstract class AbstractCashmanRewardPresenter : PresenterBehaviour
    {
        protected ICashmanRewardsModel RewardsModel
        {
            get { return Locator.Get<ICashmanRewardsModel>(); }
        }

        protected abstract ICoinRewardPrizeValue CoinRewardPrizeValue { get; }

        public List<CashmanRewardBand> GetRewardBands()
        {
            // One band is produced per achieved level, in the model's order, so no achieved levels
            // means an empty list.
            var multiplierLevels = RewardsModel.RewardMultiplier.MultiplierLevelsAchieved; 
            // The value and multiplier are multiplied as doubles, then rounded to the nearest
            // long, with halves going to the even number. For example, 1500 × 3 gives "x3" and
            // 4500, and 1001 × 1.5 = 1501.5 gives 1502.
            return multiplierLevels.ConvertAll(level => new CashmanRewardBand("x" + level.Multiplier, System.Convert.ToInt64(System.Convert.ToDouble(CoinRewardPrizeValue.Value)*System.Convert.ToDouble(level.Multiplier))));
        }

        public abstract void Close();
        public abstract void RaiseNotValidRewardError();
    }
}
