/*
 * Keeps at most one bonus per BonusType in a dictionary and answers type-based lookups over it.
 * Update passes each incoming bonus through Decorations, which can wrap it in a local mutable
 * class. It then stores the result under its BonusType and raises BonusDataUpdated. Populate
 * clears the dictionary first, while the vault overload patches prizes inside stored reward
 * bonuses in place. All typed lookups build on GetBonusWithType.
 */
namespace SelneTia.CyleBex.Domains.Bonuses.v2.Impl
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Core.Assertions;
    using DataContracts;

    internal class BonusStore : IBonusStoreReader
    {
        public event Action BonusDataUpdated;

        /// <summary>
        /// This is keyed by each bonus's Type, so a later bonus with the same Type overwrites the
        /// earlier one. Values are the wrappers Decorations returns, not the objects passed in.
        /// </summary>
        private readonly IDictionary<BonusType, IBonus> _bonuses = new Dictionary<BonusType, IBonus>();

        public IBonusConfiguration Configuration { get; private set; }

        /// <summary>
        /// Scans in dictionary enumeration order and returns the first value castable to TBonus, or
        /// null if there is none. If several stored bonuses implement TBonus, the key does not
        /// decide which one is returned.
        /// </summary>
        public TBonus GetBonusWithType<TBonus>() where TBonus : class, IBonus
        {
            foreach (var pair in _bonuses)
            {
                var bonus = pair.Value as TBonus;
                if (bonus != null)
                {
                    return bonus;
                }
            }

            return default(TBonus);
        }

        public IEnumerable<TBonus> EnumerateBonusWithType<TBonus>() where TBonus : class, IBonus
        {
            foreach (var pair in _bonuses)
            {
                var bonus = pair.Value as TBonus;
                if (bonus != null)
                {
                    yield return bonus;
                }
            }
        }

        /// <summary>
        /// Only the first match from GetBonusWithType is checked. If that one is not collected, the
        /// result is null even when another stored TBonus is collected.
        /// </summary>
        public TBonus GetClaimedBonusWithType<TBonus>() where TBonus : class, IBonus
        {
            var bonus = GetBonusWithType<TBonus>();

            if (bonus != null && bonus.IsCollected)
            {
                return bonus;
            }

            return default(TBonus);
        }

        public bool HasBonusOfType<TBonus>() where TBonus : class, IBonus
        {
            return GetBonusWithType<TBonus>() != null;
        }

        public bool IsBonusClaimed<TBonus>() where TBonus : class, IBonus
        {
            return GetClaimedBonusWithType<TBonus>() != null;
        }

        public bool IsBonusReady<TBonus>() where TBonus : class, IScheduledBonus, IBonus
        {
            var bonus = GetBonusWithType<TBonus>();
            return bonus != null && bonus.GetIsReady();
        }

        public void Update(IEnumerable<IBonus> bonuses)
        {
            Assert.IsNotNull(bonuses);

            // Add/Update bonuses
            foreach (var bonus in bonuses)
            {
                // The entry being replaced is passed as existing so a factory can carry data over.
                // For example, a new cashback bonus with null LoyaltyMultipliers keeps the old
                // entry's list.
                _bonuses[bonus.Type] = Decorations.Apply(bonus, _bonuses.ContainsKey(bonus.Type) ? _bonuses[bonus.Type] : null);
            }

            // Raised once per call, after all entries are written, even when the sequence was
            // empty.
            if (BonusDataUpdated != null)
            {
                BonusDataUpdated();
            }
        }

        public void Update(IEnumerable<IVaultInstance> vaultInstances)
        {
            if (vaultInstances == null)
            {
                return;
            }

            // Every vault is offered to every mutable reward bonus. The result is ignored, so a
            // vault that matches no prize changes nothing. No update event is raised.
            foreach (var bonus in _bonuses.Values.OfType<IMutableRewardBonus>())
            {
                foreach (var vault in vaultInstances)
                {
                    bonus.TryUpdateVaultPrize(vault);
                }
            }
        }

        public void Init(IBonusConfiguration configuration)
        {
            Configuration = configuration;
        }

        /// <summary>
        /// Clearing first drops bonuses missing from the new list. It also means no existing entry
        /// reaches the factories, so carried-over loyalty multipliers are lost.
        /// </summary>
        public void Populate(IEnumerable<IBonus> bonuses)
        {
            _bonuses.Clear();
            Update(bonuses);
        }

        public IBonus GetBonus(BonusType type)
        {
            return _bonuses.ContainsKey(type) ? _bonuses[type] : null;
        }

        private static class Decorations
        {
            private static IDictionary<Type, Func<IBonus, IBonus, IBonus>> Factories =
                new Dictionary<Type, Func<IBonus, IBonus, IBonus>>();

            static Decorations()
            {
                Factories[typeof(ICashbackBonus)] = (bonus, existing) =>
                {
                    var cashbackBonus = new CashbackBonus(bonus as ICashbackBonus);
                    if (existing != null && cashbackBonus.LoyaltyMultipliers == null && existing.LoyaltyMultipliers != null)
                    {
                        cashbackBonus.LoyaltyMultipliers = existing.LoyaltyMultipliers;
                    }
                    return cashbackBonus;
                };

                Factories[typeof(IInstantRewardBonus)] = (bonus, existing) => new InstantRewardBonus(bonus as IInstantRewardBonus);
                Factories[typeof(ITurboRewardBonus)] = (bonus, existing) => new TurboRewardBonus(bonus as ITurboRewardBonus);
                Factories[typeof(IDailyRewardBonus)] = (bonus, existing) => new DailyRewardBonus(bonus as IDailyRewardBonus);
            }

            /// <summary>
            /// The first registered type the bonus is an instance of wins. A bonus of no registered
            /// type is stored as given, unwrapped.
            /// </summary>
            public static IBonus Apply(IBonus bonus, IBonus existing = null)
            {
                foreach (var factory in Factories)
                {
                    if (factory.Key.IsInstanceOfType(bonus))
                    {
                        return factory.Value(bonus, existing);
                    }
                }

                return bonus;
            }
        }
    }
}
