/*
 * Works out tier information from a fixed tier sequence and caches it: the first tier flagged
 * Current, and all tier Totals ordered by Number.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domain.Bonuses.Impl
{
    internal class TieredBonusHelper<T> where T : IBonusTier
    {
        private readonly IEnumerable<T> _innerCollection;
        private IEnumerable<long> _rewards;
        /// <summary>
        /// Cached current tier. It stays at default while no tier is flagged Current, so each read
        /// scans the sequence again until one is found.
        /// </summary>
        private T _current;

        public TieredBonusHelper(IEnumerable<T> collection)
        {
            _innerCollection = collection;
            _current = default(T);
        }

        public T CurrentTier
        {
            get
            {
                if (_current == null)
                {
                    foreach (var tier in _innerCollection)
                    {
                        if (tier.Current)
                        {
                            _current = tier;

                            break;
                        }
                    }
                }

                return _current;
            }
        }

        public bool HasCurrentTier
        {
            get { return CurrentTier != null; }
        }

        /// <summary>
        /// Built once on first read, so later changes to the tier sequence are not reflected. Tiers
        /// numbered 3 and 1 with Totals 50 and 10 yield 10, 50.
        /// </summary>
        public IEnumerable<long> Rewards
        {
            get
            {
                if (_rewards == null)
                {
                    var rewardsByNumber = new SortedList<int, long>();

                    foreach (var tier in _innerCollection)
                    {
                        // Throws if two tiers share the same Number, or if a tier has no Total.
                        rewardsByNumber.Add(tier.Number, tier.Total.Value);
                    }

                    _rewards = rewardsByNumber.Values;
                }

                return _rewards;
            }
        }
    }
}
