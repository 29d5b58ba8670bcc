/*
 * Sorts the jackpots configured for one game into in-game progressive ones (SapOnly and
 * LightningLink templates) and bolt-on ones, keyed by template id, and builds IJackpotGameTier
 * views of them for a given bet. AssignJackpots is the only place that fills both maps from the
 * game configuration's template ids, so the queries see nothing until it has run. A separate list
 * of linked template ids is changed through LinkTemplate, UnlinkTemplate and RemoveJackpot. That
 * list sets IsLinked on every tier built and decides IsLightningLinkGame. Top-ups for each tier
 * come from the game configuration, matched by template id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.Jackpots;
using SelneTia.CyleBex.Domain.Jackpots.Impl;

namespace SelneTia.CyleBex.Domain.Jackpots.v2.Impl
{
    internal class JackpotGame : IJackpotGame
    {
        public JackpotGame(IGameConfiguration game)
        {
            _gameConfiguration = game;
        }

        public event Action JackpotRemoved;

        public void AssignJackpots(IDictionary<int, SelneTia.CyleBex.Domain.Jackpots.Impl.Jackpot> jackpots)
        {
            // Starts true only when the configuration lists at least one template, then is ANDed
            // with each found template being SapOnly. Ids missing from jackpots are skipped and do
            // not change it. For example, ids {1,2} where only 1 exists and is SapOnly give true.
            IsSapOnlyGame = _gameConfiguration.JackpotTemplateIds.Count > 0;
            foreach (int templateId in _gameConfiguration.JackpotTemplateIds)
            {
                SelneTia.CyleBex.Domain.Jackpots.Impl.Jackpot jackpot;
                if (!jackpots.TryGetValue(templateId, out jackpot))
                {
                    continue;
                }
                IsSapOnlyGame &= jackpot.Template.Type == JackpotTemplateType.SapOnly;
                // SapOnly and LightningLink go to the in-game map and every other type goes to the
                // bolt-on map. A repeated id just rewrites the same entry.
                if (IsInGameProgressive(jackpot.Template.Type))
                {
                    _inGameProgressiveJackpots[templateId] = jackpot;
                }
                else
                {
                    _boltOnJackpots[templateId] = jackpot;
                }
            }
        }

        /// <summary>
        /// Returns one tier per position, ordered by position. A position offered by a jackpot the
        /// bet qualifies for uses the qualifying jackpot with the highest MinWager. A position
        /// offered only by jackpots above the bet uses the one with the lowest MinWager. For
        /// example, with bet 50, A (min 10) and B (min 40) at position 1, and C (min 100) at
        /// position 2, position 1 comes from B and position 2 from C. The default bet makes every
        /// jackpot qualify.
        /// </summary>
        public ICollection<IJackpotGameTier> GetInGameProgressiveTiers(long betLevel = Int64.MaxValue)
        {
            //use a map so there are no duplicates between overlapping jackpot templates
            var tierMap = new Dictionary<int,int>();

            //Get all jackpots that are elgible for this wager
            foreach (var position in _inGameProgressiveJackpots.Values.Where(arg=>arg.Template.MinWager <= betLevel)
                .SelectMany(arg =>
                {
                    // Every in-game jackpot's template must be an
                    // IInGameProgressiveJackpotTemplate for this cast to succeed.
                    var template = (IInGameProgressiveJackpotTemplate) arg.Template;
                    return template.Tiers.Select(
                        tier => new {Position = tier.Position, TemplateId = template.Id});
                }))
            {
                //Add to the map by position - so we only see 1 tier per level regardless of the number of jackpots in use.
                //Use the highest min bet jackpot
                if (!tierMap.ContainsKey(position.Position) || 
                    (_inGameProgressiveJackpots[position.TemplateId].Template.MinWager >
                    _inGameProgressiveJackpots[tierMap[position.Position]].Template.MinWager))
                {
                    tierMap[position.Position] = position.TemplateId;
                }
            }

            // Snapshot of the qualifying positions, taken before the second pass so that pass only
            // fills positions still missing.
            var eligiblePositions = new HashSet<int>(tierMap.Keys);

            //Now include any tier positions that are not in the map yet
            foreach (var position in _inGameProgressiveJackpots.Values.Where(arg => arg.Template.MinWager > betLevel)
                .SelectMany(arg =>
                {
                    var template = (IInGameProgressiveJackpotTemplate)arg.Template;
                    return template.Tiers.Select(
                        tier => new { Position = tier.Position, TemplateId = template.Id });
                }).Where(arg=>!eligiblePositions.Contains(arg.Position)))
            {
                //Add to the map by position - so we only see 1 tier per level regardless of the number of jackpots in use.
                //Use the lowest min bet jackpot
                if (!tierMap.ContainsKey(position.Position) ||
                    (_inGameProgressiveJackpots[position.TemplateId].Template.MinWager <
                    _inGameProgressiveJackpots[tierMap[position.Position]].Template.MinWager))
                {
                    tierMap[position.Position] = position.TemplateId;
                }
            }
            // SortedList orders the result by position. Keys cannot clash because they come from
            // tierMap's keys.
            var tiers = new SortedList<int,IJackpotGameTier>();
            foreach (var entry in tierMap)
            {
                tiers.Add(entry.Key, GameTierFromTierMapEntry(entry.Key, entry.Value, betLevel));
            }
            return tiers.Values;
        }

        /// <summary>
        /// Returns null when GetBoltOnJackpot finds no SingleTier bolt-on for this bet.
        /// </summary>
        public IJackpotGameTier GetSingleTierJackpot(long totalBet = Int64.MaxValue)
        {
            IJackpot boltOn = GetBoltOnJackpot(JackpotTemplateType.SingleTier, totalBet);
            return boltOn == null ? null : new JackpotGameTier(boltOn)
            {
                IsLinked = SharedTemplates.Contains(boltOn.Template.Id),
                Topups = GetTopups(boltOn.Template)
            };
        }


        public ICollection<IJackpotGameTier> GetMultiLevelProgressiveTiers(long totalBet = Int64.MaxValue)
        {
            var jackpot = GetBoltOnJackpot(JackpotTemplateType.MultiLevelProgressive, totalBet);
            var retVal = new List<IJackpotGameTier>();
            if(jackpot != null)
            {
                var tem = (IJackpotMultiTierTemplate) jackpot.Template;
                foreach (var tier in tem.Tiers)
                {
                    // A jackpot with no status gives tiers without a status, and a tier whose
                    // position has no status entry also gets null.
                    var stat = jackpot.Status == null ? null : jackpot.Status.JackpotTierStatuses.FirstOrDefault(arg => arg.Position == tier.Position);
                    retVal.Add(new JackpotGameTier(tem, tier, stat)
                    {
                        IsLinked = SharedTemplates.Contains(tem.Id),
                        Topups = GetTopups(tem)
                    });
                }
            }
            return retVal;
        }

        public bool HasTemplate(int templateId)
        {
            return _inGameProgressiveJackpots.ContainsKey(templateId) || _boltOnJackpots.ContainsKey(templateId);
        }

        public bool IsLightningLinkGame
        {
            get {
                // True when any linked template id belongs to an in-game jackpot. Linking only
                // bolt-on templates leaves it false.
                return SharedTemplates.Any(t => _inGameProgressiveJackpots.ContainsKey(t));
            }
        }

        public bool IsSapOnlyGame { get; private set; }

        public bool HasInGameProgressives
        {
            get { return _inGameProgressiveJackpots.Count > 0; }
        }

        public bool HasBoltOnJackpots
        {
            get { return _boltOnJackpots.Count > 0; }
        }   

        public int GameId
        {
            get { return _gameConfiguration.GameId; }
        }

        public bool HasQualifyingJackpots(long betLevel)
        {
            return HasQualifyingJackpot(_inGameProgressiveJackpots.Values, betLevel) || HasQualifyingJackpot(_boltOnJackpots.Values, betLevel);
        }

        public bool HasJackpotsOfType(JackpotTemplateType type)
        {
            // Uses the same in-game test as AssignJackpots, so only the map that could hold the
            // type is searched.
            return IsInGameProgressive(type) ? 
                HasJackpotsOfType(type, _inGameProgressiveJackpots.Values) : 
                HasJackpotsOfType(type, _boltOnJackpots.Values);
        }

        public ICollection<IJackpotGameTier> GetAllTiers()
        {
            var retVal = new List<IJackpotGameTier>();
            foreach (var jackpot in _inGameProgressiveJackpots.Values)
            {
                var template = (IInGameProgressiveJackpotTemplate)jackpot.Template;
                // Unlike GetInGameProgressiveTiers, this applies no bet filter and keeps tiers
                // from every jackpot, including repeats of the same position.
                retVal.AddRange(JoinTiers(jackpot, template.Tiers, jackpot.Status == null ? null : jackpot.Status.JackpotTierStatuses));
            }

            foreach (var jackpot in _boltOnJackpots.Values)
            {
                // Bolt-on types other than SingleTier and MultiLevelProgressive add nothing.
                switch (jackpot.Template.Type)
                {
                    case JackpotTemplateType.SingleTier:
                        retVal.Add(CreateTier(jackpot));
                        break;
                    case JackpotTemplateType.MultiLevelProgressive:

                        var template = (IJackpotMultiTierTemplate) jackpot.Template;
                        retVal.AddRange(JoinTiers(jackpot, template.Tiers, jackpot.Status == null ? null : jackpot.Status.JackpotTierStatuses));
                        break;
                }
            }
            return retVal;
        }

        public void RemoveJackpot(IJackpot jackpot)
        {
            // The link is dropped even when the id is in neither map.
            SharedTemplates.Remove(jackpot.Template.Id);
            //sanity - may be in either, could just remove from both tbh.
            var handlers = JackpotRemoved;
            // The short-circuit skips the bolt-on map once the in-game map held the id.
            // JackpotRemoved fires only when an entry was actually removed.
            bool removedJackpot = _inGameProgressiveJackpots.Remove(jackpot.Template.Id) ||
                                    _boltOnJackpots.Remove(jackpot.Template.Id);
            if(removedJackpot && handlers != null)
            {
                handlers();
            }
        }

        public bool HasLinkedTemplate(int templateId)
        {
            return SharedTemplates.Contains(templateId);
        }

        public void LinkTemplate(int templateId)
        {
            // The list allows repeats: linking an id twice stores it twice, and one UnlinkTemplate
            // then removes only one copy, so HasLinkedTemplate stays true.
            SharedTemplates.Add(templateId);
        }

        public void UnlinkTemplate(int templateId)
        {
            SharedTemplates.Remove(templateId);
        }

        public bool HasTemplates
        {
            get { return (_inGameProgressiveJackpots.Count + _boltOnJackpots.Count) > 0; }
        }

        public IEnumerable<int> Templates
        {
            // Yields in-game ids first, then bolt-on ids. The sequence is lazy and reflects the
            // maps at the time it is enumerated.
            get { return _inGameProgressiveJackpots.Keys.Concat(_boltOnJackpots.Keys); }
        }

        private readonly IDictionary<int, IJackpot> _boltOnJackpots = new Dictionary<int, IJackpot>();
        private readonly IDictionary<int, IJackpot> _inGameProgressiveJackpots = new Dictionary<int, IJackpot>();
        private ICollection<int> SharedTemplates = new List<int>();
        private IGameConfiguration _gameConfiguration;

        private static bool IsInGameProgressive(JackpotTemplateType type)
        {
            return type == JackpotTemplateType.SapOnly || type == JackpotTemplateType.LightningLink;
        }

        private static bool HasJackpotsOfType(JackpotTemplateType type, IEnumerable<IJackpot> jackpots)
        {
            return jackpots.FirstOrDefault(arg => arg.Template.Type == type) != null;
        }

        /// <summary>
        /// With the default bet, returns the matching bolt-on with the highest MinWager and ignores
        /// MaxWager. With a real bet, returns the first match, in map enumeration order, whose
        /// MinWager..MaxWager range holds the bet. For example, with ranges 0-99 and 100-500, the
        /// default picks the second and bet 50 picks the first.
        /// </summary>
        private IJackpot GetBoltOnJackpot(JackpotTemplateType type, long totalBet = Int64.MaxValue)
        {
            //If provided max bet, take the highest eligble jackpot
            if (totalBet == Int64.MaxValue)
            {
                return _boltOnJackpots.Values.Where(arg => arg.Template.Type == type && arg.Template.MinWager <= totalBet)
                    .OrderByDescending(arg=>arg.Template.MinWager)
                    .FirstOrDefault();
            }
            return _boltOnJackpots.Values.FirstOrDefault(arg => arg.Template.Type == type && arg.Template.MinWager <= totalBet && totalBet <= arg.Template.MaxWager);
        }

        private ICollection<IJackpotWinTopups> GetTopups(IJackpotTemplate template)
        {
            // A missing configuration entry or a null WinTopups gives an empty list, so tiers
            // built here never get null Topups.
            var gameTemplate = _gameConfiguration.GameJackpotTemplates.FirstOrDefault(arg => arg.Id == template.Id);
            if (gameTemplate != null && gameTemplate.WinTopups != null)
            {
                return gameTemplate.WinTopups;
            }
            return new List<IJackpotWinTopups>();
        }

        private IJackpotGameTier GameTierFromTierMapEntry(int tierPosition, int templateId, long totalBet){
            var template = ((IInGameProgressiveJackpotTemplate)_inGameProgressiveJackpots[templateId].Template);
            var tier = template.Tiers.FirstOrDefault(t=>t.Position == tierPosition);
            // Positions passed from GetInGameProgressiveTiers always come from this template's own
            // tiers, so they are found.
            if (tier == null)
            {
                throw new ArgumentException("No tier for tier position: " + tierPosition);
            }
            IJackpotTierStatus tierStatus = null;
            if (_inGameProgressiveJackpots[templateId].Status != null)
            {
                tierStatus = _inGameProgressiveJackpots[templateId].Status.JackpotTierStatuses.FirstOrDefault(t => t.Position == tierPosition);
            }
            return new JackpotGameTier(template, tier, tierStatus){
                IsLinked = SharedTemplates.Contains(template.Id),
                Topups = GetTopups(template)
            };
        }

        private IEnumerable<IJackpotGameTier> JoinTiers<T>(IJackpot jackpot, IEnumerable<T> tiers, IEnumerable<IJackpotTierStatus> statuses = null) where T : IJackpotTier
        {
            if (statuses == null)
            {
                return tiers.Select(arg => CreateTier(jackpot.Template, arg, null)).ToList();
            }
            // This is an inner join on Position, so tiers with no matching status are dropped,
            // whereas the null-statuses branch keeps every tier.
            return tiers.Join(jackpot.Status.JackpotTierStatuses, tier=>tier.Position, status=>status.Position,
                (arg1, arg2) => new {Tier=arg1, Status=arg2}).Select(arg=>CreateTier(jackpot.Template, arg.Tier, arg.Status)).ToList();
        }

        /// <summary>
        /// Single-tier view: position 0, with the value taken from the jackpot-level status.
        /// </summary>
        private IJackpotGameTier CreateTier(IJackpot jackpot)
        {
            return new JackpotGameTier(jackpot)
            {
                IsLinked = HasLinkedTemplate(jackpot.Template.Id),
                Topups = GetTopups(jackpot.Template)
            };
        }

        private IJackpotGameTier CreateTier(IJackpotTemplate template, IJackpotTier tier, IJackpotTierStatus status)
        {
            return new JackpotGameTier(template, tier, status)
            {
                IsLinked = HasLinkedTemplate(template.Id),
                Topups = GetTopups(template)
            };
        }

        /// <summary>
        /// A jackpot qualifies when MinWager &lt;= betLevel &lt;= MaxWager, inclusive at both ends.
        /// </summary>
        private static bool HasQualifyingJackpot(IEnumerable<IJackpot> jackpots, long betLevel)
        {
            return jackpots.FirstOrDefault(arg => arg.Template.MinWager <= betLevel && betLevel <= arg.Template.MaxWager) != null;
        }
    }
}
