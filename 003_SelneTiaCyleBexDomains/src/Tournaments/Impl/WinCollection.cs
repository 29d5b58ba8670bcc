/*
 * Keeps a set of tournament wins that can be added and later consumed, treating two wins as the
 * same when their TournamentWinId matches. Adding raises ConsumablesAdded once per call with only
 * the wins that were new. Consuming removes wins without raising any event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.DataContracts.Tournaments;

namespace SelneTia.CyleBex.Domains.Tournaments.Impl
{
    internal class WinCollection : IConsumableCollection<ITournamentWin>
    {

        #region IConsumableCollection
        public event Action<IEnumerable<ITournamentWin>> ConsumablesAdded;
        #endregion

        /// <summary>
        /// The comparer makes the set key on TournamentWinId, so another object with an id already
        /// held is not added.
        /// </summary>
        private readonly ICollection<ITournamentWin> _winCache = new HashSet<ITournamentWin>(new WinComparer());

        private class WinComparer : EqualityComparer<ITournamentWin>
        {
            public override bool Equals(ITournamentWin x, ITournamentWin y)
            {
                if (x == null || y == null)
                    return false;

                if (x == y)
                    return true;

                return x.TournamentWinId == y.TournamentWinId;
            }
            public override int GetHashCode(ITournamentWin obj)
            {
                // The id itself is the hash, and null hashes to 0.
                return obj == null ? 0 : obj.TournamentWinId;
            }
        }

        public IEnumerator<ITournamentWin> GetEnumerator()
        {
            return _winCache.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Returns false for null or for a win whose id is already held; true means the win was
        /// stored.
        /// </summary>
        private bool AddWin(ITournamentWin win)
        {
            if (win == null)
                return false;

            var added = !_winCache.Contains(win);

            if (added)
                _winCache.Add(win);
            
            return added;
        }

        public bool TryAdd(ITournamentWin win)
        {
            var added = AddWin(win);

            if (added)
                ConsumablesAdded?.Invoke(new[] { win });

            return added;
        }

        public void AddAll(IEnumerable<ITournamentWin> wins)
        {
            // ToList runs AddWin over every input before the event fires, so a repeated id within
            // the input is added only once; no event fires when nothing new was added.
            var added = wins.Where(AddWin).ToList();

            //fire event en-masse so clients can update endpoints
            if (added.Any())
                ConsumablesAdded?.Invoke(added);
        }

        public bool TryConsume(ITournamentWin consumable)
        {
            // Removal matches by TournamentWinId, so a different object with the same id removes
            // the stored win.
            var removed = _winCache.Remove(consumable);

            return removed;
        }

        public void ConsumeAll(IEnumerable<ITournamentWin> wins)
        {
            foreach (var w in wins)
            {
                TryConsume(w);
            }
        }
    }
}
