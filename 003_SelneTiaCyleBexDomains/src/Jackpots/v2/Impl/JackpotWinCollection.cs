/*
 * Holds pending jackpot wins grouped by win type, and lets callers query and consume them by the
 * interface they ask for. Asking for IInGameProgressiveJackpotWin covers the Sap, Wap and Fixed
 * buckets together. The bolt-on interfaces each map to one bucket through BoltOnsTypeMap, and any
 * other requested type throws KeyNotFoundException from that lookup. AddWins raises WinsUpdated
 * once per call, even for an empty sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Jackpots.v2.Impl {
    class JackpotWinCollection : IJackpotWinCollection {
        /// <summary>
        /// Lists keep arrival order, so the current win of a type is the earliest one still
        /// unconsumed.
        /// </summary>
        private readonly IDictionary<JackpotWinType, IList<IJackpotWin>> _wins = new Dictionary<JackpotWinType, IList<IJackpotWin>>();

        private static readonly IDictionary<Type, JackpotWinType> BoltOnsTypeMap = new Dictionary<Type, JackpotWinType> {
            {typeof (IJackpotSingleWin), JackpotWinType.Single},
            {typeof (IJackpotMultiTierWin), JackpotWinType.MultiTier}
        };

        public event Action WinsUpdated;

        public void AddWins(IEnumerable<IJackpotWin> wins) {
            foreach (var win in wins) {
                if (!_wins.ContainsKey(win.Type)) {
                    _wins[win.Type] = new List<IJackpotWin>();
                }

                _wins[win.Type].Add(win);
            }

            var handler = WinsUpdated;
            if (handler != null) {
                handler();
            }
        }

        /// <summary>
        /// Removal uses the win's equality, and only the first match is taken out. Consuming a
        /// held win raises WinsUpdated.
        /// </summary>
        public void ConsumeWin<T>(T win) where T : IJackpotWin {
            if (_wins.ContainsKey(win.Type) && _wins[win.Type].Remove(win)) {
                var handler = WinsUpdated;
                if (handler != null) {
                    handler();
                }
            }
        }

        /// <summary>
        /// Raises WinsUpdated once for each win actually removed, not once for the whole batch.
        /// </summary>
        public void ConsumeWins<T>(IEnumerable<T> wins) where T : IJackpotWin {
            foreach (var win in wins) {
                ConsumeWin(win);
            }
        }

        public ICollection<T> GetJackpotWins<T>() where T : IJackpotWin {
            if (IsInGameType<T>()) {
                // Buckets are concatenated in dictionary enumeration order, not necessarily Sap,
                // then Wap, then Fixed.
                return _wins.Where(arg => arg.Key == JackpotWinType.Sap || arg.Key == JackpotWinType.Wap || arg.Key == JackpotWinType.Fixed).SelectMany(arg => arg.Value).Cast<T>().ToList();
            }

            var winType = BoltOnsTypeMap[typeof (T)];

            if (!_wins.ContainsKey(winType)) {
                // ToList returns a new list, so changing the result leaves the held wins
                // untouched.
                return new List<T>();
            }

            return _wins[winType].Cast<T>().ToList();
        }

        public bool HasWins<T>() where T : IJackpotWin {
            if (IsInGameType<T>()) {
                return ((_wins.ContainsKey(JackpotWinType.Sap) && _wins[JackpotWinType.Sap].Count > 0) || (_wins.ContainsKey(JackpotWinType.Wap) && _wins[JackpotWinType.Wap].Count > 0) || (_wins.ContainsKey(JackpotWinType.Fixed) && _wins[JackpotWinType.Fixed].Count > 0));
            }

            var winType = BoltOnsTypeMap[typeof(T)];
            return _wins.ContainsKey(winType) && _wins[winType].Count > 0;
        }

        /// <summary>
        /// Returns the first, and therefore oldest, win in the bucket without removing it.
        /// </summary>
        private bool TryGetWinOfType(JackpotWinType type, out IJackpotWin win) {
            win = null;

            if (_wins.ContainsKey(type) && _wins[type].Count > 0) {
                win = _wins[type][0];
                return true;
            }

            return false;
        }

        public bool TryGetCurrentWin<T>(out T win) where T: IJackpotWin {
            win = default(T);

            if (IsInGameType<T>()) {
                IJackpotWin inGameWin;

                // Short-circuits in a fixed order, so a Wap win is returned only when no Sap win
                // is held, and a Fixed win only when neither is held.
                bool success = TryGetWinOfType(JackpotWinType.Sap, out inGameWin) || TryGetWinOfType(JackpotWinType.Wap, out inGameWin) || TryGetWinOfType(JackpotWinType.Fixed, out inGameWin);

                // On failure inGameWin is null, so the cast yields null for the interface type.
                win = (T) inGameWin;
                return success;
            }

            IJackpotWin boltonWin;

            bool result = TryGetWinOfType(BoltOnsTypeMap[typeof (T)], out boltonWin);
            win = (T) boltonWin;
            return result;
        }

        /// <summary>
        /// Matches the exact type only, so any other type goes through the bolt-on map.
        /// </summary>
        private static bool IsInGameType<T>() where T: IJackpotWin {
            return typeof (T) == typeof (IInGameProgressiveJackpotWin);
        }
    }
}
