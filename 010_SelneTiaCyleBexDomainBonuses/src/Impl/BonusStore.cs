/*
 * Keeps one bonus per BonusType and answers typed queries over them. Incoming bonuses pass through
 * ExtensionsHelper, which swaps known contract types for this namespace's wrappers, so queries for
 * extension interfaces match what is stored. Update merges and raises BonusDataUpdated, and
 * Populate clears the store before calling Update. The vault overload writes into prize objects
 * already held by stored reward bonuses and leaves the dictionary unchanged.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Assertions;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domain.Bonuses.Impl
{
    internal class BonusStore : IBonusStoreReader
    {
        /// <summary>
        /// Keyed by BonusType, so a later bonus of the same type replaces the earlier one; two
        /// bonuses of one type in a single Update leave only the second.
        /// </summary>
        private readonly IDictionary<BonusType, IBaseBonus> _bonuses = new Dictionary<BonusType, IBaseBonus>();

        public event EventHandler BonusDataUpdated;

        /// <summary>
        /// Scans values in dictionary order and returns the first that casts to TBonus, or null;
        /// other matches are reachable only through EnumerateBonusWithType.
        /// </summary>
        public TBonus GetBonusWithType<TBonus>() where TBonus : class, IBaseBonus
        {
            foreach (var item in _bonuses)
            {
                var bonus = item.Value as TBonus;

                if (bonus != null)
                {
                    return bonus;
                }
            }

            return null;
        }

        public IEnumerable<TBonus> EnumerateBonusWithType<TBonus>() where TBonus : class, IBaseBonus
        {
            foreach (var item in _bonuses)
            {
                var bonus = item.Value as TBonus;

                if (bonus != null)
                {
                    yield return bonus;
                }
            }
        }

        public TBonus GetClaimedBonusWithType<TBonus>() where TBonus : class, IBaseBonus
        {
            var bonus = GetBonusWithType<TBonus>();

            return bonus != null && bonus.IsCollected ? bonus : null;
        }

        public bool HasBonusOfType<TBonus>() where TBonus : class, IBaseBonus
        {
            return GetBonusWithType<TBonus>() != null;
        }

        public bool IsBonusClaimed<TBonus>() where TBonus : class, IBaseBonus
        {
            return GetClaimedBonusWithType<TBonus>() != null;
        }

        /// <summary>
        /// Ready means the first matching bonus has an ExpirationDate at or before the current UTC
        /// time; a missing bonus is never ready.
        /// </summary>
        public bool IsBonusReady<TBonus>() where TBonus : class, IScheduledBonus, IBaseBonus
        {
            var bonus = GetBonusWithType<TBonus>();

            return bonus != null && bonus.ExpirationDate <= DateTime.UtcNow;
        }

        /// <summary>
        /// Each bonus is wrapped if its type has an extension and stored under its own Type; the
        /// event fires once after the loop, even for an empty sequence.
        /// </summary>
        public void Update(IEnumerable<IBaseBonus> bonuses)
        {
            Assert.IsNotNull(bonuses);

            foreach (var bonus in bonuses)
            {
                _bonuses[bonus.Type] = ExtensionsHelper.ExtendIfNeeded(bonus);
            }

            if (BonusDataUpdated != null)
            {
                BonusDataUpdated(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// First, every VaultRewardPrizeValue among the stored reward bonuses is indexed by Id, and
        /// the last one seen wins on duplicates. Then each matching instance's Value is copied into
        /// that prize object and ReceivedAt is stamped with the UTC time. Null or unknown instances
        /// are skipped, and no event is raised.
        /// </summary>
        public void Update(IEnumerable<IVaultInstance> vaultInstances)
        {
            if (vaultInstances == null)
            {
                return;
            }

            var vaultInstancesByID = new Dictionary<int, DataContracts.Impl.VaultRewardPrizeValue>();

            foreach (var bonus in _bonuses.Values)
            {
                var rewardBonus = bonus as IRewardBonus;

                if (rewardBonus == null || rewardBonus.Prizes == null)
                    continue;

                foreach (var prize in rewardBonus.Prizes)
                {
                    var vaultPrize = prize as DataContracts.Impl.VaultRewardPrizeValue;
                    
                    if (vaultPrize != null)
                        vaultInstancesByID[vaultPrize.Id] = vaultPrize;
                }
            }

            foreach (var instance in vaultInstances)
            {
                DataContracts.Impl.VaultRewardPrizeValue vaultPrize;

                if (instance == null || !vaultInstancesByID.TryGetValue(instance.Id, out vaultPrize))
                    continue;

                vaultPrize.Value = instance.Value;
                vaultPrize.ReceivedAt = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Clearing first drops types that are missing from the new list, which a plain Update
        /// would keep.
        /// </summary>
        public void Populate(IEnumerable<IBaseBonus> bonuses)
        {
            _bonuses.Clear();

            Update(bonuses);
        }

        public IBaseBonus GetBonus(BonusType type)
        {
            return _bonuses.ContainsKey(type) ? _bonuses[type] : null;
        }

        private static class ExtensionsHelper
        {
            private static IDictionary<Type, Func<IBaseBonus, IBaseBonus>> ExtensionMap;

            static ExtensionsHelper()
            {
                ExtensionMap = new Dictionary<Type, Func<IBaseBonus, IBaseBonus>>();
                ExtensionMap[typeof (ISpinWheelBonus)] = bonus => new SpinWheelBonus(bonus as ISpinWheelBonus);
                ExtensionMap[typeof (IDailyReturnBonus)] = bonus => new DailyReturnBonus(bonus as IDailyReturnBonus);
                ExtensionMap[typeof (IFriendsBonus)] = bonus => new FriendsBonus(bonus as IFriendsBonus);
                ExtensionMap[typeof (ITimeBonus)] = bonus => new TimeBonus(bonus as ITimeBonus);
                ExtensionMap[typeof (ICashbackBonus)] = bonus => new CashbackBonus(bonus as ICashbackBonus);
            }

            /// <summary>
            /// Returns the wrapper built by the first map entry, in enumeration order, whose
            /// interface the bonus implements, or the bonus itself when no entry matches.
            /// </summary>
            public static IBaseBonus ExtendIfNeeded(IBaseBonus bonus)
            {
                foreach (var entry in ExtensionMap)
                {
                    if (entry.Key.IsInstanceOfType(bonus))
                    {
                        return entry.Value(bonus);
                    }
                }

                return bonus;
            }
        }
    }
}
