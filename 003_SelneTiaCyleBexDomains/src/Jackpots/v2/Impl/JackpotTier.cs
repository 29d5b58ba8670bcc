/*
 * Represents one tier of a jackpot template. It resolves the tier definition at construction and
 * then tracks the live value pushed in through Update. Games attached with AssignGame each
 * contribute per-bet-level top-ups and scalable multipliers. Every assign or unassign rebuilds
 * flattened lists of those values across all games and clears the lookup caches. The bet queries
 * work in two modes: with a game id they read that game's tables, and without one they take the
 * highest value across all assigned games. Int64.MaxValue, the default bet, means the maximum over
 * every bet level. Update also turns the value into a percentage of the template maximum and
 * selects the highest notification threshold reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Jackpots.v2.Impl {
    class JackpotTier : IMutableTier {
        /// <summary>
        /// Substituted in ReinstateCaches for games whose top-up or multiplier table is null, so
        /// those games contribute nothing.
        /// </summary>
        private static Dictionary<long, long> EmptyDictionary = new Dictionary<long, long>();

        /// <summary>
        /// CreateHash indexes this array by the enum's integer value, so the entry order is tied to
        /// that enum's values.
        /// </summary>
        private static String[] EnumStrings = new String[] { "Unknown", "Single", "MultiTier", "Sap", "Wap", "Fixed" };
        private readonly IJackpotTemplate _template;
        private float _currentPercentage;

        /// <summary>
        /// The four fields below are rebuilt only by ReinstateCaches. They are read only when
        /// _games is non-empty, which means AssignGame has already run.
        /// </summary>
        private IList<KeyValuePair<long, long>> _flattenedTierWinTopups;
        private IList<KeyValuePair<long, long>> _flattenedMultipliers;
        private long _maxTierWinTopup;
        private long _maxMultiplier;

        private class GameVariables {
            public IDictionary<long, long> TierWinTopups;
            public IDictionary<long, long> ScalableMultipliers;
        }

        /// <summary>
        /// Keyed by game id. More than one entry makes the tier count as linked.
        /// </summary>
        private readonly IDictionary<int, GameVariables> _games = new Dictionary<int, GameVariables>();
        /// <summary>
        /// Keyed by bet per line; each entry holds the maximum over all assigned games for that
        /// bet.
        /// </summary>
        private readonly IDictionary<long, long> _maxMultiplierCache = new Dictionary<long, long>();
        private readonly IDictionary<long, long> _maxTopupCache = new Dictionary<long, long>();

        /// <summary>
        /// Keyed by game id; each entry holds the maximum over that game's table, used for the
        /// Int64.MaxValue bet.
        /// </summary>
        private readonly IDictionary<int, long> _maxMultiplierForGameIdCache = new Dictionary<int, long>();
        private readonly IDictionary<int, long> _maxTopupForGameIdCache = new Dictionary<int, long>();

        public long CurrentValue {
            get;
            private set;
        }

        public INotificationThreshold CurrentNotificationThreshold {
            get;
            private set;
        }

        public JackpotDisplayType DisplayType {
            get {
                return _template.DisplayType;
            }
        }
        public string Hash {
            get;
            private set;
        }
        public bool HasValidStatus {
            get;
            private set;
        }
        public IJackpotTier TierTemplate {
            get;
            private set;
        }
        public bool IsLightningLink {
            get {
                return TierTemplate.Type == JackpotTemplateType.Wap && IsLinked;
            }
        }
        public bool IsLinked {
            get {
                return _games.Count > 1;
            }
        }
        public bool IsScalable {
            get {
                return _template.IsScalable;
            }
        }
        public string Name {
            get;
            private set;
        }
        public int Position {
            get {
                return TierTemplate.Position;
            }
        }
        public long StartingFund {
            get;
            private set;
        }
        public JackpotTemplateType Type {
            get {
                return TierTemplate.Type;
            }
        }
        public int TemplateId {
            get {
                return _template.Id;
            }
        }
        public LinkType LinkType {
            get {
                return _template.LinkType;
            }
        }

        public ICollection<IRequirement> Requirements {
            get {
                return _template.Requirements;
            }
        }

        /// <summary>
        /// Single templates get a tier definition built from the template's minimum wager. Other
        /// listed types look up the tier at the given position. A type not listed leaves
        /// TierTemplate null, which is caught by the check below.
        /// </summary>
        public JackpotTier(IJackpotTemplate template, int position = 0) {
            _template = template;

            switch(template.Type) {
                case JackpotTemplateType.Single:
                    TierTemplate = new TierTemplate {
                        Position = position,
                        Type = template.Type,
                        QualifyingBet = template.MinWager
                    };
                    break;
                case JackpotTemplateType.MultiTier:
                    TierTemplate = (template as IJackpotMultiTierTemplate).Tiers.FirstOrDefault(arg => arg.Position == position);
                    break;
                case JackpotTemplateType.Sap:
                case JackpotTemplateType.Wap:
                case JackpotTemplateType.Fixed:
                    TierTemplate = (template as IInGameProgressiveJackpotTemplate).Tiers.FirstOrDefault(arg => arg.Position == position);
                    break;
            }

            // Also fires when a multi-tier or in-game template has no tier at the requested
            // position.
            if (TierTemplate == null) {
                throw new NullReferenceException(string.Format("There is no tier at position {0} for template {1}", position, template.Id));
            }

            Name = TierTemplate.Name;
            // For template 42 at position 2, the hash is 42, a hyphen, the type's EnumStrings
            // entry, a hyphen, and 2.
            Hash = CreateHash(template.Id, TierTemplate.Type, position);
        }

        /// <summary>
        /// All bounds are inclusive. Example: template min 100, tier qualifying bet 200 and max
        /// 1000 give false for 150, true for 200 and true for 1000.
        /// </summary>
        public bool DoesQualify(long totalBet) {
            return totalBet >= _template.MinWager && totalBet >= TierTemplate.QualifyingBet && totalBet <= _template.MaxWager;
        }

        /// <summary>
        /// A factor of 1, the fallback when nothing matches, leaves CurrentValue unchanged.
        /// </summary>
        public long GetScaledValueForBet(long betPerLine = Int64.MaxValue, int? gameId = null) {
            return CurrentValue * GetScalingFactorForBet(betPerLine, gameId);
        }

        public long GetTotalCurrentValueForBet(long betPerLine = Int64.MaxValue, int? gameId = null) {
            return GetScaledValueForBet(betPerLine, gameId) + GetTopupForBet(betPerLine, gameId);
        }

        /// <summary>
        /// With a game id, it returns that game's exact entry for the bet, or that game's largest
        /// multiplier when the bet is Int64.MaxValue. An unknown game, a null table or an unlisted
        /// specific bet gives 1. Without an id, it takes maxima across all games. Example: game A
        /// {100:2, 200:3} and game B {100:5} give 5 for bet 100, 1 for bet 300, 5 for MaxValue, and
        /// 3 for MaxValue on game A.
        /// </summary>
        public long GetScalingFactorForBet(long betPerLine = Int64.MaxValue, int? gameId = null) {
            if (gameId.HasValue) {
                if (_games.ContainsKey(gameId.Value) && _games[gameId.Value].ScalableMultipliers != null) {
                    if (_games[gameId.Value].ScalableMultipliers.ContainsKey(betPerLine)) {
                        return _games[gameId.Value].ScalableMultipliers[betPerLine];
                    } else if (betPerLine == Int64.MaxValue && _games[gameId.Value].ScalableMultipliers.Count > 0) {
                        return GetMaxValueForBetAndGameId(gameId.Value, _games[gameId.Value].ScalableMultipliers, _maxMultiplierForGameIdCache);
                    }
                }
            } else if (_games.Count > 0) {
                var flattendMultipliers = _flattenedMultipliers;
                // An empty flattened list means no assigned game has multipliers.
                if (!flattendMultipliers.Any()) {
                    return 1;
                }
                return betPerLine == Int64.MaxValue ? _maxMultiplier : GetMaxValueForBet(betPerLine, flattendMultipliers, 1, _maxMultiplierCache);
            }

            return 1;
        }

        private long GetMaxValueForBetAndGameId(int gameId, IDictionary<long, long> values, IDictionary<int, long> cache) {
            if (!cache.ContainsKey(gameId)) {
                // Callers check Count > 0 first, so Max never runs on an empty table.
                cache[gameId] = values.Max(arg => arg.Value);
            }
            return cache[gameId];
        }

        private long GetMaxValueForBet(long betPerLine, IList<KeyValuePair<long, long>> values, long defaultValue, IDictionary<long, long> cache) {
            if (!cache.ContainsKey(betPerLine)) {
                // Several games may list the same bet level, so all matching pairs are collected
                // before taking the maximum.
                var validValues = values.Where(arg => arg.Key == betPerLine).ToList();
                // A bet with no entries caches the default, so repeated misses skip the scan.
                cache[betPerLine] = validValues.Any() ? validValues.Max(arg => arg.Value) : defaultValue;
            }
            return cache[betPerLine];
        }

        /// <summary>
        /// Same lookup rules as GetScalingFactorForBet, but the neutral value is 0 because top-ups
        /// are added rather than multiplied.
        /// </summary>
        public long GetTopupForBet(long betPerLine = Int64.MaxValue, int? gameId = null) {
            if (gameId.HasValue) {
                if (_games.ContainsKey(gameId.Value) && _games[gameId.Value].TierWinTopups != null) {
                    if (_games[gameId.Value].TierWinTopups.ContainsKey(betPerLine)) {
                        return _games[gameId.Value].TierWinTopups[betPerLine];
                    } else if (betPerLine == Int64.MaxValue && _games[gameId.Value].TierWinTopups.Count > 0) {
                        return GetMaxValueForBetAndGameId(gameId.Value, _games[gameId.Value].TierWinTopups, _maxTopupForGameIdCache);
                    }
                }
            } else if (_games.Count > 0) {
                var flattendTierWinTopups = _flattenedTierWinTopups;
                if (!flattendTierWinTopups.Any()) {
                    return 0;
                }
                return betPerLine == Int64.MaxValue ? _maxTierWinTopup : GetMaxValueForBet(betPerLine, flattendTierWinTopups, 0, _maxTopupCache);
            }

            return 0;
        }

        public void AssignGame(int id, IGameJackpotTemplate gameTemplate) {
            // Takes each bet level's top-up for this tier's Position, or 0 when that position is
            // absent. A duplicate BetLevel makes ToDictionary throw ArgumentException.
            _games[id] = new GameVariables {
                TierWinTopups = gameTemplate.WinTopups == null ? null : gameTemplate.WinTopups.ToDictionary(key => key.BetLevel, val => val.TopupsPerTier.ContainsKey(Position) ? val.TopupsPerTier[Position] : 0),
                ScalableMultipliers = gameTemplate.ScalableMultipliers
            };

            // Reassigning an existing id replaces its tables. The flattened lists and maxima
            // depend on every game, so they must be rebuilt.
            ReinstateCaches();
        }

        public void UnassignGame(int id) {
            _games.Remove(id);
            ReinstateCaches();
        }

        private void ReinstateCaches() {
            // Games with null tables are flattened through EmptyDictionary, so they add no pairs.
            _flattenedTierWinTopups = _games.SelectMany(arg => arg.Value.TierWinTopups ?? EmptyDictionary).ToList();
            _maxTierWinTopup = _flattenedTierWinTopups.Any() ? _flattenedTierWinTopups.Max(arg => arg.Value) : 0;
            _flattenedMultipliers = _games.SelectMany(arg => arg.Value.ScalableMultipliers ?? EmptyDictionary).ToList();
            // Defaults are 1 for multipliers and 0 for top-ups, the neutral values for multiplying
            // and adding.
            _maxMultiplier = _flattenedMultipliers.Any() ? _flattenedMultipliers.Max(arg => arg.Value) : 1;

            // The caches hold maxima computed from the previous set of games and would return
            // stale results if kept.
            _maxMultiplierCache.Clear();
            _maxTopupCache.Clear();

            _maxMultiplierForGameIdCache.Clear();
            _maxTopupForGameIdCache.Clear();
        }

        public bool IsAssignedToGame(int id) {
            return _games.ContainsKey(id);
        }

        public void Update(IJackpotTierStatus status) {
            // A null status marks the tier invalid but leaves the previous value, fund, name and
            // threshold in place.
            HasValidStatus = status != null;

            if (HasValidStatus) {
                StartingFund = status.StartingFund;
                CurrentValue = status.Value;
                // Cast to float before dividing so the percentage keeps its fraction. Example:
                // value 2500 against a maximum of 10000 gives 25.
                _currentPercentage = (float) (CurrentValue * 100) / _template.MaxJackpotAmount;

                UpdateNotificationThreshold();

                // Without a name in the status, the tier keeps its template name or the name from
                // an earlier status.
                if (status.TierName != null) {
                    Name = status.TierName;
                }
            }
        }

        /// <summary>
        /// Picks the highest threshold at or below the current percentage. Example: thresholds 50,
        /// 75 and 90 at 80 percent give 75. When none is reached the result is null, while a null
        /// threshold list returns early and keeps the old threshold.
        /// </summary>
        private void UpdateNotificationThreshold() {
            if (_template.NotificationThresholds == null) {
                return;
            }

            INotificationThreshold closestThreshold = null;
            foreach (INotificationThreshold notificationThreshold in _template.NotificationThresholds) {
                if (notificationThreshold.ThresholdPercentage <= _currentPercentage) {
                    if (closestThreshold == null || closestThreshold.ThresholdPercentage < notificationThreshold.ThresholdPercentage) {
                        closestThreshold = notificationThreshold;
                    }
                }
            }
            CurrentNotificationThreshold = closestThreshold;
        }

        private static string CreateHash(int id, JackpotTemplateType type, int position) {
            var hash = new StringBuilder();
            hash.Append(id);
            hash.Append("-");
            hash.Append(EnumStrings[(int) type]);
            hash.Append("-");
            hash.Append(position);
            return hash.ToString();
        }
    }
}
