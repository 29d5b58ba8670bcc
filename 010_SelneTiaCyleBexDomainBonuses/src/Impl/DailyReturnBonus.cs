/*
 * Wraps a daily return bonus, asserting it has tiers and copying its tiers and VisitCount once at
 * construction. Tier queries go to a TieredBonusHelper built over the same tier sequence, which
 * finds the current tier and the sorted rewards lazily and caches them.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Assertions;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domain.Bonuses.Impl
{
    internal sealed class DailyReturnBonus : ScheduledBonusDecorator, IDailyReturnBonusExtension
    {
        private readonly TieredBonusHelper<IBonusTier> _tierBehaviour;

        public DailyReturnBonus(IDailyReturnBonus bonus) : base(bonus)
        {
            // An empty tier list fails here before any member is assigned.
            Assert.HasContents(bonus.Tiers);

            Tiers = bonus.Tiers;
            VisitCount = bonus.VisitCount;
            _tierBehaviour = new TieredBonusHelper<IBonusTier>(bonus.Tiers);
        }

        public IBonusTier CurrentTier
        {
            get { return _tierBehaviour.CurrentTier; }
        }

        public IEnumerable<long> BonusRewards
        {
            get { return _tierBehaviour.Rewards; }
        }

        public bool HasCurrentTier
        {
            get { return _tierBehaviour.HasCurrentTier; }
        }

        public int VisitCount { get; private set; }

        public IEnumerable<IBonusTier> Tiers { get; private set; }
    }
}
