/*
 * Reads and writes a cashback bonus balance. The concrete CashbackBonus uses its settable Balance.
 * Any other implementation reads Amount and silently ignores writes.
 */
using SelneTia.CyleBex.Core.Assertions;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Bonuses.v2.Impl;

namespace SelneTia.CyleBex.Domains.Bonuses.v2
{
    public static class CashbackBonusExtensions
    {
        public static long GetBalance(this ICashbackBonus bonus)
        {
            var bonusImpl = bonus as CashbackBonus;
            return (bonusImpl == null) ? bonus.Amount : bonusImpl.Balance;
        }

        public static void SetBalance(this ICashbackBonus bonus, long balance)
        {
            var bonusImpl = bonus as CashbackBonus;
            if (bonusImpl != null)
            {
                bonusImpl.Balance = balance;
            }
        }

        public static bool GetCanCollect(this ICashbackBonus bonus)
        {
            // The comparison is strict, so a balance of 100 with MinCollectValue 100 gives false.
            return bonus.GetBalance() > bonus.MinCollectValue;
        }
    }
}
