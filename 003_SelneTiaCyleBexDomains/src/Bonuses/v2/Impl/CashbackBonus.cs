/*
 * Wraps a cashback bonus, copying Amount into a settable Balance and LoyaltyMultipliers into a
 * settable property, which BonusStore fills from the replaced entry when the new one has none.
 */
namespace SelneTia.CyleBex.Domains.Bonuses.v2.Impl
{
    using System.Collections.Generic;
    using DataContracts;

    internal class CashbackBonus : Bonus<ICashbackBonus>, ICashbackBonus
    {
        public CashbackBonus(ICashbackBonus bonus)
            : base(bonus)
        {
            Balance = bonus.Amount;
            LoyaltyMultipliers = bonus.LoyaltyMultipliers;
        }

        #region Implementation of ICashbackBonus

        public IEnumerable<ILoyaltyMultiplier> LoyaltyMultipliers { get; set; }

        public long MinCollectValue
        {
            get { return _bonus.MinCollectValue; }
        }

        public long MaxCollectValue
        {
            get { return _bonus.MaxCollectValue; }
        }

        /// <summary>
        /// The comparison is strict: with MinCollectValue 100, a Balance of 100 cannot be collected
        /// but 101 can.
        /// </summary>
        public bool CanCollect
        {
            get { return Balance > MinCollectValue; }
        }

        public long Balance { get; set; }

        #endregion
    }
}
