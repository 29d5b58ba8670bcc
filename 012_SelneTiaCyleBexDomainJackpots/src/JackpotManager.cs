/*
 * Keeps one shared jackpot object per jackpot template and maps each game to the jackpots it
 * offers, so one status update from the server reaches every game holding that jackpot. Init
 * registers templates first, then builds each game's jackpot list and a reverse index from
 * template id to game ids. The Update overloads refresh statuses, drop templates missing from a
 * full status list, and raise JackpotsUpdated, JackpotDisabled or WinsUpdated. Incoming wins are
 * buffered in a list that is created on first arrival and handed over or emptied by PopWins and
 * the clear methods, while a separate dictionary of seen win ids filters repeats. The query
 * methods pick qualifying jackpots or tiers for a game by comparing a total bet with template
 * wager limits or tier qualifying bets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.Jackpots.Impl;

namespace SelneTia.CyleBex.Domain.Jackpots
{
    // This may seem unnecessarily complex. An alternative solution would be to have
    // the server send down mutable/dialable jackpot objects (with jackpots also pointing
    // to games). An instance would then be required for each jackpot/game combination.
    // This might be necessary in the future (when jackpots may qualify for or work
    // differently with the games), but for now, it is assumed that jackpots will have
    // exactly the same behavior and appearance (properties) on the games that the
    // jackpots are qualified for. Given this assumption, it makes more sense to keep
    // x jackpots, one for each static jackpot template. Jackpot updates from the server
    // are then broadcast to all games that need those jackpots.
    public class JackpotManager
    {
        /// <summary>
        /// One Impl.Jackpot per template id. The same instance is placed in every game list that
        /// references it, so updating it here changes what each of those games sees.
        /// </summary>
        private readonly IDictionary<int, Impl.Jackpot> _jackpotsById 
            = new Dictionary<int, Impl.Jackpot>();

        /// <summary>
        /// Jackpots offered by each game id, in the order of the game's template ids. Only
        /// templates already present in _jackpotsById are included.
        /// </summary>
        private readonly IDictionary<int, List<IJackpot>> _jackpotsByGameId 
            = new Dictionary<int, List<IJackpot>>();

        /// <summary>
        /// Reverse index from template id to the game ids it was added to. It is used to strip a
        /// disabled jackpot out of every game list.
        /// </summary>
        private readonly IDictionary<int, IList<int>> _gameIdsByJackpotId =
            new Dictionary<int, IList<int>>();

        /// <summary>
        /// Pending wins. This is null until the first Update with wins, and null again after
        /// PopWins or ClearAllWins; callers see that null from GetAllWins and GetWinsOfJackpotType.
        /// </summary>
        private List<IJackpotWin> _wins;

        /// <summary>
        /// Win ids already accepted. No entry is removed here, so a win id that was popped or
        /// cleared is still ignored if it arrives again.
        /// </summary>
        private readonly IDictionary<int, bool> _hasReceivedWin = new Dictionary<int, bool>();

        public event EventHandler JackpotsUpdated;

        public event EventHandler WinsUpdated;

        public event EventHandler<JackpotEventArgs> JackpotDisabled;

        /// <summary>
        /// Templates must be registered before games, because the game step looks each template id
        /// up in _jackpotsById and skips ids it does not know. Calling Init again adds new
        /// templates without replacing existing jackpot objects.
        /// </summary>
        public void Init(IEnumerable<IJackpotTemplate> templates, IEnumerable<IGameConfiguration> games)
        {
            Init(templates);
            Init(games);
        }

        private void Init(IEnumerable<IJackpotTemplate> templates)
        {
            foreach (var template in templates)
            {
                // An existing template id keeps its current jackpot object and status, so a
                // repeated template, in the input or in a later Init, does not reset it.
                if (!_jackpotsById.ContainsKey(template.Id))
                {
                    _jackpotsById[template.Id] = new Impl.Jackpot(template);
                }
            }
        }

        private void Init(IEnumerable<IGameConfiguration> games)
        {
            foreach (var game in games)
            {
                // For a game that is already registered, a null template id list never matches the
                // count check and falls through, rebuilding the game with no jackpots. Differing
                // counts also cause a rebuild.
                if (_jackpotsByGameId.ContainsKey(game.GameId))
                {
                    if (game.JackpotTemplateIds != null
                        && game.JackpotTemplateIds.Count == _jackpotsByGameId[game.GameId].Count)
                    {
                        // The game already contains the same amount of jackpots as the jackpot template ids
                        continue;
                    }
                }

                // Template ids with no registered jackpot are skipped, so this list can be shorter
                // than JackpotTemplateIds. On a later Init that difference makes the count check
                // fail and the game is rebuilt.
                var jackpots = new List<IJackpot>();
                if (game.JackpotTemplateIds != null)
                {
                    foreach (int jackpotId in game.JackpotTemplateIds)
                    {
                        Impl.Jackpot jackpot;
                        if (_jackpotsById.TryGetValue(jackpotId, out jackpot))
                        {
                            jackpots.Add(jackpot);
                            IList<int> gameIds;
                            // Creates the reverse list on first use. The assignment inside Add
                            // also stores that list in gameIds, so the Add that follows goes into
                            // the dictionary's list.
                            if (!_gameIdsByJackpotId.TryGetValue(jackpotId, out gameIds))
                            {
                                _gameIdsByJackpotId.Add(jackpotId, gameIds = new List<int>());
                            }
                            gameIds.Add(game.GameId);
                        }
                    }
                }
                // The indexer assignment replaces any earlier list for this game.
                _jackpotsByGameId[game.GameId] = jackpots;
            }
        }

        /// <summary>
        /// The method is invoked when updating jackpot list. The jackpots that are not
        /// in the list will be removed from the game they are installed to.
        /// </summary>
        public void Update(IEnumerable<IJackpotStatus> statuses, int? gameId)
        {
            // Every registered template starts out as disabled, and each one that has a status in
            // the list is cleared; statuses for unknown template ids are ignored. Example:
            // templates 1, 2 and 3 with statuses for 1 and 3 leave {2} to be removed.
            bool updated = false;
            var disabledJackpotIds = new HashSet<int>(_jackpotsById.Keys);
            foreach (var status in statuses)
            {
                Impl.Jackpot jackpot;
                if (_jackpotsById.TryGetValue(status.TemplateId, out jackpot))
                {
                    jackpot.Update(status);
                    updated = true;
                    disabledJackpotIds.Remove(jackpot.Template.Id);
                }
            }

            // With no game id, disabled templates are removed from the manager and from every
            // game. With a game id, only disabled jackpots on that game's list are handled.
            if (gameId == null)
            {
                RemoveDisabledJackpots(disabledJackpotIds);
            }
            else
            {
                RemoveDisabledJackpots(disabledJackpotIds, gameId.Value);
            }

            // JackpotsUpdated is raised after the removals, and only when at least one status
            // matched a jackpot. A call that only disables jackpots raises JackpotDisabled events
            // without it.
            if (updated)
            {
                DispatchJackpotsUpdated();
            }
        }

        /// <summary>
        /// Removes each disabled template from every game list named in the reverse index, from the
        /// index itself and from _jackpotsById, then raises JackpotDisabled with the removed
        /// object. The indexer lookup needs each id to be present in _jackpotsById, which holds
        /// because the set was built from its keys.
        /// </summary>
        private void RemoveDisabledJackpots(IEnumerable<int> disabledJackpotIds)
        {
            foreach (int templateId in disabledJackpotIds)
            {
                Impl.Jackpot disabledJackpot = _jackpotsById[templateId];

                IList<int> gameIds;
                if (_gameIdsByJackpotId.TryGetValue(templateId, out gameIds))
                {
                    foreach (int gameId in gameIds)
                    {
                        List<IJackpot> jackpots;
                        if (_jackpotsByGameId.TryGetValue(gameId, out jackpots))
                        {
                            jackpots.Remove(disabledJackpot);
                        }
                    }
                    _gameIdsByJackpotId.Remove(templateId);
                }
                _jackpotsById.Remove(templateId);
                // The event fires after the jackpot is gone from all maps, so a handler that
                // queries the manager no longer finds it.
                DispatchJackpotDisabled(disabledJackpot);
            }
        }

        /// <summary>
        /// Only disabled templates that appear on this game's list are dropped, but each one is
        /// removed from _jackpotsById and the reverse index as a whole, not just for this game.
        /// Disabled templates absent from this list stay registered.
        /// </summary>
        private void RemoveDisabledJackpots(HashSet<int> disabledJackpotIds, int gameId)
        {
            List<IJackpot> jackpots;
            if (_jackpotsByGameId.TryGetValue(gameId, out jackpots))
            {
                // Matches are collected first and removed afterwards with RemoveAll, because
                // removing from jackpots while the foreach enumerates it would throw.
                var disabledJackpots = new List<IJackpot>();
                foreach (var jackpot in jackpots)
                {
                    var templateId = jackpot.Template.Id;
                    if (disabledJackpotIds.Contains(templateId))
                    {
                        _gameIdsByJackpotId.Remove(templateId);
                        _jackpotsById.Remove(templateId);
                        disabledJackpots.Add(jackpot);
                    }
                }
                jackpots.RemoveAll((jackpot) => disabledJackpotIds.Contains(jackpot.Template.Id));

                // Events are raised only after the list is updated, once per removed jackpot.
                foreach (var jackpot in disabledJackpots)
                {
                    DispatchJackpotDisabled(jackpot);
                }
            }
        }

        /// <summary>
        /// Copies the delegate to a local before the null check, so a handler unsubscribing between
        /// the check and the call cannot cause a null invocation.
        /// </summary>
        protected virtual void DispatchJackpotDisabled(IJackpot jackpot)
        {
            var handler = JackpotDisabled;
            if (handler != null)
            {
                handler(this, new JackpotEventArgs(jackpot));
            }
        }

        /// <summary>
        /// Unlike the overload that takes a game id, this one never disables jackpots missing from
        /// the list. It only refreshes matched ones and raises JackpotsUpdated once if any matched.
        /// </summary>
        public void Update(IEnumerable<IJackpotStatus> statuses)
        {
            var updated = false;
            foreach (var status in statuses)
            {
                Impl.Jackpot jackpot;
                if (_jackpotsById.TryGetValue(status.TemplateId, out jackpot))
                {
                    jackpot.Update(status);
                    updated = true;
                }
            }
            if (updated)
            {
                DispatchJackpotsUpdated();
            }
        }

        /// <summary>
        /// A status for an unknown template is ignored. Otherwise the jackpot is updated and
        /// JackpotsUpdated is raised on every call.
        /// </summary>
        public void Update(IJackpotStatus status)
        {
            if (_jackpotsById.ContainsKey(status.TemplateId))
            {
                _jackpotsById[status.TemplateId].Update(status);
                DispatchJackpotsUpdated();
            }
        }

        /// <summary>
        /// Same lookup as Update(status), but it calls the jackpot's UpdateWinningJackpot instead.
        /// </summary>
        public void UpdateWinningJackpot(IJackpotStatus status)
        {
            if (_jackpotsById.ContainsKey(status.TemplateId))
            {
                _jackpotsById[status.TemplateId].UpdateWinningJackpot(status);
                DispatchJackpotsUpdated();
            }
        }

        protected virtual void DispatchJackpotsUpdated()
        {
            var jackpotsUpdated = JackpotsUpdated;
            if (jackpotsUpdated != null)
            {
                jackpotsUpdated(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Appends only wins whose id has not been seen, so a duplicate id within the same batch is
        /// also dropped after its first occurrence. WinsUpdated is raised once per call when at
        /// least one new win was added.
        /// </summary>
        public void Update(IEnumerable<IJackpotWin> wins)
        {
            // Recreates the buffer if a pop or clear left it null. An empty batch still creates
            // it, so afterwards GetAllWins returns an empty list rather than null.
            if (_wins == null)
            {
                _wins = new List<IJackpotWin>();
            }

            bool updated = false;
            foreach (var win in wins)
            {
                if (!_hasReceivedWin.ContainsKey(win.Id))
                {
                    // The chained assignment marks the id as seen and sets updated to true in one
                    // step.
                    _hasReceivedWin[win.Id] = updated = true;    
                    _wins.Add(win);    
                }
            }

            if (updated)
            {
                DispatchWinsUpdated();
            }
        }

        protected virtual void DispatchWinsUpdated()
        {
            var handler = WinsUpdated;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// If not found, or no corresponding jackpot object created for this object yet, null is returned
        /// </summary>
        public IJackpot GetJackpotByTemplateId(int templateId)
        {
            // Returns null for templates that were never registered or were removed as disabled.
            return _jackpotsById.ContainsKey(templateId) ? _jackpotsById[templateId] : null;
        }

        /// <summary>
        /// If not found, an empty list is returned
        /// </summary>
        public ICollection<IJackpot> GetJackpotsByGameId(int gameId)
        {
            List<IJackpot> jackpots;
            // The wrapper is read-only but views the live list, so later removals for this game
            // show through it. Unknown games get a fresh empty array wrapper.
            return _jackpotsByGameId.TryGetValue(gameId, out jackpots) ? jackpots.AsReadOnly() : Array.AsReadOnly(new IJackpot[0]);
        }

        public bool HasJackpotTemplate(int templateId)
        {
            return _jackpotsById.ContainsKey(templateId);
        }

        public bool HasGame(int gameId)
        {
            // True even when the game has zero jackpots left; HasJackpots checks the count too.
            return _jackpotsByGameId.ContainsKey(gameId);
        }

        public ICollection<IJackpotTierTuple> GetTiers(int gameId)
        {
            // Every MinWager is at or below long.MaxValue, so this returns the tiers of the
            // jackpot with the largest MinWager.
            return GetHighestQualifyingTiers(gameId, long.MaxValue);
        }

        public ICollection<IJackpotTierTuple> GetHighestQualifyingTiers(int gameId, long totalBet)
        {
            // Starting at long.MinValue lets any qualifying MinWager, including a negative one,
            // replace the initial value.
            IJackpot highestQualifyingJackpot = null;
            long highestQualifyingLevel = long.MinValue;
            foreach (IJackpot jackpot in GetJackpotsByGameId(gameId))
            {
                IJackpotTemplate template = jackpot.Template;
                if (template.MinWager <= totalBet && template.MinWager > highestQualifyingLevel)
                {
                    highestQualifyingLevel = template.MinWager;
                    highestQualifyingJackpot = jackpot;
                }
            }
            // Only jackpots whose MinWager does not exceed totalBet are considered, and the one
            // with the largest MinWager gives the tiers. Example: MinWagers 100 and 500 with
            // totalBet 300 give the 100 jackpot's tiers; totalBet 600 gives the 500 jackpot's tiers.
            // Ties keep the first jackpot because the comparison is strict.
            ICollection<IJackpotTierTuple> tiers = (highestQualifyingJackpot == null
                                                   || highestQualifyingLevel > totalBet
                                                   ? null : GetTiers(highestQualifyingJackpot.Template, highestQualifyingJackpot.Status));
            // Callers get an empty array instead of null when no jackpot qualifies or the chosen
            // template has no tier list. MaxWager is not checked here, unlike in
            // GetQualifyingTiers.
            return tiers == null ? new IJackpotTierTuple[0] : tiers;
        }

        /// <summary>
        /// Gets the tiers across all qualifying jackpot templates for a game configuration. When a tier
        /// position occurs in multiple jackpot templates, the tier of the first template that has it is used.
        /// </summary>
        /// <param name="gameId">The game id</param>
        /// <param name="totalBet">The total bet made for the current game</param>
        /// <returns>A list of IJackpotTierTuple objects ordered by position</returns>
        public ICollection<IJackpotTierTuple> GetQualifyingTiers(int gameId, long totalBet)
        {
            // Jackpots are visited in the game's list order, which decides which template is first
            // for a shared position.
            var jackpots = GetJackpotsByGameId(gameId);
            if (jackpots.Count == 0)
            {
                return new IJackpotTierTuple[0];
            }

            var positionToTier = new Dictionary<int, IJackpotTierTuple>();
            foreach (var jackpot in jackpots)
            {
                // A jackpot contributes tiers only when totalBet lies within its inclusive
                // MinWager to MaxWager range. Otherwise GetTiers returns null and AddTiers skips
                // it.
                AddTiers(positionToTier, GetTiers(jackpot.Template, jackpot.Status, totalBet));
            }

            var tiers = new List<IJackpotTierTuple>();
            // Positions are sorted ascending, so tiers found at positions 3, 1 and 2 come back as
            // 1, 2, 3 regardless of template order.
            var positions = new List<int>(positionToTier.Keys);
            positions.Sort();
            foreach (var position in positions)
            {
                tiers.Add(positionToTier[position]);
            }
            return tiers;
        }

        /// <summary>
        /// Returns null when betLevel is outside the inclusive range. Example: with MinWager 100
        /// and MaxWager 500, bets of 100 and 500 qualify, while 99 and 501 do not.
        /// </summary>
        private static IEnumerable<IJackpotTierTuple> GetTiers(
            IJackpotTemplate template, IJackpotStatus status, long betLevel)
        {
            return (template.MinWager > betLevel || betLevel > template.MaxWager
                    ? null : GetTiers(template, status));
        }

        /// <summary>
        /// Pairs the template's tiers with the status's tier statuses. A null status gives every
        /// tuple a null tier status, and a template without tiers gives null.
        /// </summary>
        private static ICollection<IJackpotTierTuple> GetTiers(
            IJackpotTemplate template, IJackpotStatus status)
        {
            var tiers = GetTiers(template);
            return tiers == null ? null : GetTiers(Cast(tiers), status == null ? null : status.JackpotTierStatuses);
        }

        /// <summary>
        /// Returns the raw Tiers collection as a non-generic IEnumerable so the three tiered
        /// template interfaces share one path. StandAlone and Promo give null, as does a tiered
        /// type whose object lacks the matching interface, and an unlisted enum value throws.
        /// </summary>
        private static IEnumerable GetTiers(IJackpotTemplate template)
        {
            switch (template.Type)
            {
                case JackpotTemplateType.StandAlone:
                case JackpotTemplateType.Promo:
                    break;

                case JackpotTemplateType.MultiTier:
                    var multiTierTemplate = template as IJackpotMultiTierTemplate;
                    return (multiTierTemplate == null ? null : multiTierTemplate.Tiers);

                case JackpotTemplateType.Sap:
                    var sapTemplate = template as IJackpotSapTemplate;
                    return (sapTemplate == null ? null : sapTemplate.Tiers);

                case JackpotTemplateType.Wap:
                    var wapTemplate = template as IJackpotWapTemplate;
                    return (wapTemplate == null ? null : wapTemplate.Tiers);

                default:
                    throw new ArgumentOutOfRangeException();
            }
            return null;
        }

        /// <summary>
        /// Elements that are not IJackpotTier become null through the as cast; the next step skips
        /// them.
        /// </summary>
        private static IEnumerable<IJackpotTier> Cast(IEnumerable tiers)
        {
            var result = new List<IJackpotTier>();
            foreach (var tier in tiers)
            {
                result.Add(tier as IJackpotTier);
            }
            return result;
        }

        /// <summary>
        /// Statuses are keyed by Position, and a later status at the same position overwrites an
        /// earlier one. Example: tiers at positions 1 and 2 with one status at position 2 give
        /// (tier1, null) and (tier2, status2), in tier order.
        /// </summary>
        private static ICollection<IJackpotTierTuple> GetTiers(
            IEnumerable<IJackpotTier> tiers, IEnumerable<IJackpotTierStatus> statuses)
        {
            var positionToStatus = new Dictionary<int, IJackpotTierStatus>();
            if (statuses != null)
            {
                foreach (var status in statuses)
                {
                    if (status != null)
                    {
                        positionToStatus[status.Position] = status;
                    }
                }
            }

            var result = new List<IJackpotTierTuple>();
            foreach (var tier in tiers)
            {
                if (tier != null)
                {
                    IJackpotTierStatus status;
                    positionToStatus.TryGetValue(tier.Position, out status);
                    result.Add(new JackpotTierTuple(tier, status));
                }
            }
            return result;
        }

        /// <summary>
        /// Adds a tuple only when its position is not yet in the map, which is how the first
        /// jackpot keeps a shared position.
        /// </summary>
        private static void AddTiers(
            IDictionary<int, IJackpotTierTuple> positionToTier, IEnumerable<IJackpotTierTuple> tiers)
        {
            if (tiers == null)
            {
                return;
            }
            foreach (var tier in tiers)
            {
                IJackpotTier template = tier.Tier;
                if (!positionToTier.ContainsKey(template.Position))
                {
                    positionToTier[template.Position] = tier;
                }
            }
        }

        /// <summary>
        /// Hands over the pending wins and resets the buffer to null, so the next Update with wins
        /// starts a new list. The read-only wrapper keeps viewing the detached list. Returns null
        /// when nothing is pending, and seen ids stay in _hasReceivedWin.
        /// </summary>
        public ICollection<IJackpotWin> PopWins()
        {
            if (_wins == null)
            {
                return null;
            }
            var wins = _wins.AsReadOnly();
            _wins = null;
            return wins;
        }

        /// <summary>
        /// Returns the internal list itself, or null, so changes made later by Update or
        /// ClearWinsOfJackpotType show through it.
        /// </summary>
        public ICollection<IJackpotWin> GetAllWins()
        {
            return _wins;
        }

        public void ClearAllWins()
        {
            _wins = null;
        }

        /// <summary>
        /// A win's type comes from looking up its TemplateId. Wins whose template was removed from
        /// the manager are left out of the result.
        /// </summary>
        public ICollection<IJackpotWin> GetWinsOfJackpotType(JackpotTemplateType type)
        {
            if (_wins == null)
            {
                return null;
            }

            var result = new List<IJackpotWin>();
            foreach (var win in _wins)
            {
                Impl.Jackpot jackpot;
                if (_jackpotsById.TryGetValue(win.TemplateId, out jackpot))
                {
                    if (jackpot.Template.Type == type)
                    {
                        result.Add(win);
                    }
                }
            }

            return result.AsReadOnly();
        }

        public void ClearWinsOfJackpotType(JackpotTemplateType type)
        {
            if (_wins == null)
            {
                return;
            }

            // The index is not advanced after RemoveAt, because the next element shifts into
            // position i. Example: types [A, B, B] with B cleared are handled as i=0 kept, i=1
            // removed, i=1 removed, then done.
            int i = 0;
            while (i < _wins.Count)
            {
                Impl.Jackpot jackpot;

                var win = _wins[i];

                if (_jackpotsById.TryGetValue(win.TemplateId, out jackpot))
                {
                    if (jackpot.Template.Type == type)
                    {
                        _wins.RemoveAt(i);
                        continue;
                    }
                }

                ++i;
            }
        }

        /// <summary>
        /// Uses the same template lookup as GetWinsOfJackpotType and returns true at the first
        /// match.
        /// </summary>
        public bool HasWins(JackpotTemplateType type)
        {
            if (_wins == null)
            {
                return false;
            }

            foreach (var win in _wins)
            {
                Impl.Jackpot jackpot;
                if (_jackpotsById.TryGetValue(win.TemplateId, out jackpot))
                {
                    if (jackpot.Template.Type == type)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <param name="wins">Wins</param>
        /// <returns>0 if the list of wins is null or empty. Otherwise the accumulated value of all the jackpot wins.</returns>
        public long AccumulateJackpotWins(ICollection<IJackpotWin> wins)
        {
            if (wins == null || wins.Count == 0)
            {
                return 0;
            }

            // Null entries are skipped. Example: values 50, null and 25 give 75.
            long total = 0;
            foreach (var win in wins)
            {
                if (win != null)
                {
                    total += win.Value;
                }
            }
            return total;
        }

        /// <summary>
        /// Calculates the total amount for all jackpot wins the manager currently has.
        /// </summary>
        public long AccumulateAllJackpotWins()
        {
            // Sums pending wins only, so after PopWins or ClearAllWins this returns 0.
            return AccumulateJackpotWins(_wins);
        }

        /// <summary>
        /// Checks if In-Game Progressive is the only jackpot type installed.
        /// </summary>
        /// <param name="gameId">The game id</param>
        /// <returns>true if In-Game Progressive is the only jackpot type installed.</returns>
        public bool AllSaps(int gameId)
        {
            // True only if the game has at least one jackpot and every one is of type Sap. A game
            // with no jackpots gives false.
            return HasAllTemplatesOfType(gameId, JackpotTemplateType.Sap);
        }

        /// <summary>
        /// Checks if there are any jackpots for the game with the given
        /// id.
        /// </summary>
        public bool HasJackpots(int gameId)
        {
            List<IJackpot> jackpots;
            // Unlike HasGame, this returns false for a registered game whose jackpots were all
            // removed.
            return _jackpotsByGameId.TryGetValue(gameId, out jackpots) && jackpots != null && jackpots.Count > 0;
        }

        /// <summary>
        /// Checks if there are any jackpots installed to a game of the given jackpot type.
        /// </summary>
        /// <param name="gameId">GameId</param>
        /// <param name="type">    The jackpot type to check for.</param>
        /// <returns>true if the game has any jackpots of the given jackpot type.</returns>
        public bool HasJackpotsOfType(int gameId, JackpotTemplateType type)
        {
            List<IJackpot> jackpots;
            // An unknown game id gives false.
            if (_jackpotsByGameId.TryGetValue(gameId, out jackpots))
            {
                foreach (var jackpot in jackpots)
                {
                    if (jackpot.Template.Type == type)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Checks the jackpot type for the given jackpot.
        /// </summary>
        /// <param name="jackpot">The jackpot to query for jackpot type</param>
        /// <param name="type">   The jackpot type to check for.</param>
        /// <returns>true if the jackpot is of the given jackpot type. Otherwise false.</returns>
        public bool IsJackpotOfType(IJackpot jackpot, JackpotTemplateType type)
        {
            if (jackpot == null)
            {
                return false;
            }

            // Compares only the template type. The jackpot does not need to be registered with
            // this manager.
            return jackpot.Template.Type == type;
        }

        /// <summary>
        /// Checks if the given jackpot is qualified for bonus with the given
        /// total bet.
        /// </summary>
        public bool IsQualifiedForJackpot(IJackpot jackpot, long totalBet)
        {
            if (jackpot == null)
            {
                return false;
            }

            var template = jackpot.Template;

            // A template that implements IJackpotMultiTierTemplate and has tiers qualifies as soon
            // as totalBet reaches any tier's QualifyingBet, and its MinWager and MaxWager are not
            // checked. Example: tiers at 100 and 500 qualify any bet from 100 up. A null Tiers
            // list falls through to the wager range.
            var multiTierTemplate = template as IJackpotMultiTierTemplate;
            if (multiTierTemplate != null && multiTierTemplate.Tiers != null)
            {
                foreach (var tier in multiTierTemplate.Tiers)
                {
                    if (tier != null)
                    {
                        if (totalBet >= tier.QualifyingBet)
                        {
                            return true;
                        }                        
                    }
                }
                return false;
            }

            // The range is inclusive at both ends.
            return template.MinWager <= totalBet && totalBet <= template.MaxWager;
        }

        /// <summary>
        /// Gets all the current values of a given jackpot.
        /// </summary>
        /// <param name="jackpot">The jackpot to query</param>
        /// <returns>A list of values - empty if there are no values</returns>
        public ICollection<long> GetTierStatusValues(IJackpot jackpot)
        {
            // A null anywhere along the jackpot, status and tier-status chain gives an empty
            // array.
            if (jackpot == null || jackpot.Status == null || jackpot.Status.JackpotTierStatuses == null)
            {
                return new long[0];
            }

            var statuses = jackpot.Status.JackpotTierStatuses;
            var values = new List<long>(statuses.Count);
            // Values follow the status list order and null entries are skipped, so the result can
            // be shorter than statuses.Count.
            foreach (var tier in statuses)
            {
                if (tier != null)
                {
                    values.Add(tier.Value);
                }
            }

            return values;
        }

        /// <summary>
        /// Checks if all jackpots installed on the game with the given
        /// game id are of the given jackpot type.
        /// </summary>
        public bool HasAllTemplatesOfType(int gameId, JackpotTemplateType type)
        {
            var templates = GetJackpotsByGameId(gameId);

            // An empty game returns false, so a game with no jackpots never counts as all of one
            // type.
            if (templates.Count == 0)
            {
                return false;
            }

            foreach (var template in templates)
            {
                if (template.Template.Type != type)
                {
                    return false;
                }
            }

            return true;
        }


        public ICollection<int> GetGameIdsForJackpot(IJackpot jackpot)
        {
            if (jackpot == null)
            {
                return new int[0];
            }

            IList<int> result;
            // For a jackpot not in the reverse index, TryGetValue leaves result null and null is
            // returned, unlike the empty array given for a null jackpot. Otherwise the live index
            // list is returned.
            _gameIdsByJackpotId.TryGetValue(jackpot.Template.Id, out result);

            return result;
        }

        public ICollection<IJackpot> GetQualifyingJackpots(int gameId, long totalBet)
        {
            var jackpots = GetJackpotsByGameId(gameId);
            if (jackpots.Count == 0)
            {
                return new IJackpot[0];
            }

            var result = new List<IJackpot>();
            foreach (var jackpot in jackpots)
            {
                // Keeps game list order and applies the same tier or wager-range rule as
                // IsQualifiedForJackpot.
                if (IsQualifiedForJackpot(jackpot, totalBet))
                {
                    result.Add(jackpot);
                }
            }

            return result;
        }

        public IJackpot GetHighestQualifyingJackpot(int gameId, long totalBet)
        {
            var jackpots = GetJackpotsByGameId(gameId);
            if (jackpots.Count == 0)
            {
                return null;
            }

            // The level is the largest reachable QualifyingBet for a multi-tier template,
            // otherwise MinWager when totalBet is in range. Example: a jackpot at 200..1000 and a
            // multi-tier one with tiers 100 and 300, with totalBet 400, give levels 200 and 300,
            // so the multi-tier one is returned. Strict comparisons keep the earlier jackpot on
            // ties.
            var highestBetLevel = long.MinValue;
            IJackpot highestLevelJackpot = null;

            foreach (var jackpot in jackpots)
            {
                if (jackpot == null)
                {
                    continue;
                }

                var template = jackpot.Template;

                var multiTierTemplate = template as IJackpotMultiTierTemplate;
                if (multiTierTemplate != null && multiTierTemplate.Tiers != null)
                {
                    foreach (var tier in multiTierTemplate.Tiers)
                    {
                        if (tier != null && 
                            totalBet >= tier.QualifyingBet && 
                            tier.QualifyingBet > highestBetLevel)
                        {
                            highestBetLevel = tier.QualifyingBet;
                            highestLevelJackpot = jackpot;
                        }
                    }
                }
                else
                {
                    var minWager = jackpot.Template.MinWager;
                    if (highestBetLevel < minWager &&
                        minWager <= totalBet &&
                        totalBet <= jackpot.Template.MaxWager)
                    {
                        highestBetLevel = minWager;
                        highestLevelJackpot = jackpot;
                    }
                }
            }

            return highestLevelJackpot;
        }

        public IJackpot GetLowestQualifyingJackpot(int gameId, long totalBet)
        {
            var jackpots = GetJackpotsByGameId(gameId);

            if (jackpots.Count == 0)
            {
                return null;
            }

            // The level is the smallest reachable QualifyingBet for a multi-tier template,
            // otherwise MaxWager, not MinWager, when totalBet is in range. Example: jackpots at
            // 100..500 and 200..1000 with totalBet 300 give levels 500 and 1000, so the first is
            // returned. Null is returned if none qualify.
            var smallestBetLevel = long.MaxValue;
            IJackpot smallestLevelJackpot = null;

            foreach (var jackpot in jackpots)
            {
                if (jackpot == null)
                {
                    continue;
                }

                var template = jackpot.Template;

                var multiTierTemplate = template as IJackpotMultiTierTemplate;
                if (multiTierTemplate != null && multiTierTemplate.Tiers != null)
                {
                    foreach (var tier in multiTierTemplate.Tiers)
                    {
                        if (tier != null &&
                            totalBet >= tier.QualifyingBet && 
                            tier.QualifyingBet < smallestBetLevel)
                        {
                            smallestBetLevel = tier.QualifyingBet;
                            smallestLevelJackpot = jackpot;
                        }
                    }
                }
                else
                {
                    var maxWager = jackpot.Template.MaxWager;
                    if (jackpot.Template.MinWager <= totalBet &&
                        totalBet <= maxWager &&
                        maxWager < smallestBetLevel)
                    {
                        smallestBetLevel = maxWager;
                        smallestLevelJackpot = jackpot;
                    }
                }
            }

            return smallestLevelJackpot;
        }
    }
}
