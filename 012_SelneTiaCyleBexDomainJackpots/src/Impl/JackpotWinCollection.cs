/*
 * Keeps pending jackpot wins grouped by win type, in the order they were added, and raises
 * WinsUpdated whenever wins are added or one is removed. Callers query by win interface. The
 * in-game progressive interface reads the InGame and LightningLink groups together, while the
 * single-win and multi-tier interfaces each map to one group through BoltOnsTypeMap. The current
 * win of a kind is the oldest one still held, so removing it with ConsumeWin brings the next one
 * forward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domain.Jackpots.Impl
{
    internal class JackpotWinCollection : IJackpotWinCollection
    {
        public JackpotWinCollection()
        {
        }

        public event Action WinsUpdated;

        public void AddWins(IEnumerable<IJackpotWin> wins)
        {
            foreach (var win in wins)
            {
                // A list is created the first time its type is seen and is kept after it empties,
                // so later checks test Count as well as key presence.
                if (!_wins.ContainsKey(win.Type))
                {
                    _wins[win.Type] = new List<IJackpotWin>();
                }
                _wins[win.Type].Add(win);
            }
            // Fires once per call, after the whole batch, even when wins was empty. Copying to a
            // local keeps the null check and the call on the same delegate.
            var handlers = WinsUpdated;
            if (handlers != null) handlers();
        }

        public void ConsumeWin<T>(T win) where T : IJackpotWin
        {
            if (_wins.ContainsKey(win.Type))
            {
                // Removes by equality and fires WinsUpdated. A win that is not held is ignored.
                if (_wins[win.Type].Remove(win))
                {
                    var handlers = WinsUpdated;
                    if (handlers != null) handlers();
                }
            }
        }

        public void ConsumeWins<T>(IEnumerable<T> wins) where T : IJackpotWin
        {
            foreach (T win in wins)
            {
                // Each removed win raises WinsUpdated on its own, so consuming N held wins gives N
                // notifications.
                ConsumeWin(win);
            }
        }

        public ICollection<T> GetJackpotWins<T>() where T : IJackpotWin
        {
            if (IsInGameType<T>())
            {
                // Merges both in-game groups, then Cast<T> views each stored win as the requested
                // interface.
                return _wins.Where(arg => arg.Key == JackpotWinType.InGame || arg.Key == JackpotWinType.LightningLink).SelectMany(arg=>arg.Value).Cast<T>().ToList();
            }
            // Any other T must be a key of BoltOnsTypeMap, or the indexer throws
            // KeyNotFoundException.
            JackpotWinType type = BoltOnsTypeMap[typeof (T)];
            return _wins.ContainsKey(type) ? _wins[type].Cast<T>().ToList() : new List<T>();
        }

        public bool HasWins<T>() where T : IJackpotWin
        {
            if (IsInGameType<T>())
            {
                return (_wins.ContainsKey(JackpotWinType.InGame) && _wins[JackpotWinType.InGame].Count > 0) ||
                       (_wins.ContainsKey(JackpotWinType.LightningLink) && _wins[JackpotWinType.LightningLink].Count > 0);
            }
            JackpotWinType type = BoltOnsTypeMap[typeof(T)];
            return _wins.ContainsKey(type) && _wins[type].Count > 0;
        }

        bool TryGetWinOfType(JackpotWinType type, out IJackpotWin win)
        {
            win = null;
            if (_wins.ContainsKey(type) && _wins[type].Count > 0)
            {
                // Index 0 is the earliest added win still held, because AddWins appends and
                // ConsumeWin removes.
                win = _wins[type][0];
                return true;
            }
            return false;
        }

        public bool TryGetCurrentWin<T>(out T win) where T :IJackpotWin
        {
            win = default(T);
            IJackpotWin currentWin;
            if (IsInGameType<T>())
            {
                // InGame is checked first, and the short-circuit means a LightningLink win is
                // reported only when no InGame win is held. On failure currentWin is null, so win
                // stays default.
                var retVal = TryGetWinOfType(JackpotWinType.InGame, out currentWin) || TryGetWinOfType(JackpotWinType.LightningLink, out currentWin);
                win = (T)currentWin;
                return retVal;
            }
            var success = TryGetWinOfType(BoltOnsTypeMap[typeof (T)], out currentWin);
            win = (T)currentWin;
            return success;
        }

        static bool IsInGameType<T>() where T : IJackpotWin
        {
            return typeof (T) == typeof (IInGameProgressiveJackpotWin);
        }

        private readonly IDictionary<JackpotWinType, IList<IJackpotWin>> _wins =
            new Dictionary<JackpotWinType, IList<IJackpotWin>>();

        /// <summary>
        /// Maps bolt-on win interfaces to their storage group. The in-game interface is handled by
        /// IsInGameType and is absent here.
        /// </summary>
        private static readonly IDictionary<Type, JackpotWinType> BoltOnsTypeMap = new Dictionary<Type, JackpotWinType>
        {
            {typeof (IJackpotSingleWin), JackpotWinType.SingleTier},
            {typeof (IJackpotMultiTierWin), JackpotWinType.MultiLevelProgressive}
        };
    }
}
