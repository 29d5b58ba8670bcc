/*
 * Wraps a friends bonus, asserting it has tiers and copying its tiers and FriendsCount once at
 * construction. Current tier and reward queries are delegated to a TieredBonusHelper over the same
 * sequence, which works them out lazily on first read and caches them.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Assertions;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domain.Bonuses.Impl
{
    internal sealed class FriendsBonus : ScheduledBonusDecorator, IFriendsBonusExtension
    {
        private readonly TieredBonusHelper<IBonusTier> _tierBehaviour;

        public FriendsBonus(IFriendsBonus bonus) : base(bonus)
        {
            // An empty tier list fails here before any member is assigned.
            Assert.HasContents(bonus.Tiers);

            Tiers = bonus.Tiers;
            FriendsCount = bonus.FriendsCount;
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

        public int FriendsCount { get; private set; }

        public IEnumerable<IBonusTier> Tiers { get; private set; }
    }
}
