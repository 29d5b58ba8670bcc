/*
 * Wraps a cashback bonus with a settable Balance that starts at its Amount, and copies its collect
 * limits once.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domain.Bonuses.Impl
{
    internal class CashbackBonus : BonusDecorator, ICashbackBonusExtension
    {
        public CashbackBonus(ICashbackBonus bonus)
            : base(bonus)
        {
            Balance = bonus.Amount;
            MinCollectValue = bonus.MinCollectValue;
            MaxCollectValue = bonus.MaxCollectValue;
        }

        public long MinCollectValue { get; private set; }

        public long MaxCollectValue { get; private set; }

        public long Balance { get; set; }

        public bool CanCollect
        {
            get
            {
                // Strictly greater than the minimum: with MinCollectValue 100, a balance of 100
                // cannot collect and 101 can.
                return Balance > MinCollectValue;
            }
        }
    }
}
