/*
 * Tracks one tournament's schedule, groups and game assignments, and turns server data into a
 * state and change events. Each Update stores the new data and recomputes groups through
 * GroupCollection. It then aborts pending deferred calls and schedules a fresh one for each future
 * boundary (start, end, grace end, next start), and each of these re-runs RefreshState.
 * GroupCollection works out the highest pot and which payout tier the user's rank reaches in each
 * group. It records that tier in the static GroupPayoutTier map, which every instance shares.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Tournaments;

namespace SelneTia.CyleBex.Domains.Tournaments.Impl
{
    internal class Tournament : ITournamentWritable
    {

        private readonly ITime _time;
        /// <summary>
        /// Keyed by game id; holds the latest configuration passed for each game.
        /// </summary>
        private readonly IDictionary<int, IGameConfiguration> _assignedGames = new Dictionary<int, IGameConfiguration>();
        private readonly GroupCollection _groups = new GroupCollection();
        private ITournamentTemplate _template;
        private readonly IDeferredCallFactory _deferredCallFactory;
        private ITournamentData _tournamentData;

        /// <summary>
        /// Timers from the last Update, each calling RefreshState when it fires; they are aborted
        /// before rescheduling, on disqualification and on Dispose.
        /// </summary>
        private IDeferredCall _startDeferredCall;
        private IDeferredCall _endDeferredCall;
        private IDeferredCall _graceDeferredCall;
        private IDeferredCall _nextStartDeferredCall;

        private TournamentState _state;

        #region ITournamentWritable
        public event Action<IGameConfiguration> GameRemoved;
        public event Action<IGameConfiguration> GameAdded;

        public IEnumerable<IGameConfiguration> AssignedGames => _assignedGames.Values;
        public IEnumerable<IGroup> ActiveGroups => _groups;
        public IEnumerable<IPayoutTier> UserPayoutTiers => _groups.UserPayoutTiers;
        public long HighestPotAmount => _groups.HighestPotAmount;
        public bool UserEligibleForPayout => _groups.UserEligibleForPayout;
        public ContributionType Contribution => _template.Contribution;

        /// <summary>
        /// Set true by each non-null Update and false by Disqualify.
        /// </summary>
        public bool HasQualified { get; private set; }
        #endregion

        #region ITournament
        public TimeSpan UntilStart => _tournamentData.StartTime - _time.Now;
        public TimeSpan UntilEnd => _tournamentData.EndTime - _time.Now;
        public TimeSpan UntilGracePeriodEnd => _tournamentData.GracePeriodEnd - _time.Now;
        /// <summary>
        /// Null when NextStartTime is null, because subtracting from a null value gives null.
        /// </summary>
        public TimeSpan? UntilNextStart => _tournamentData.NextStartTime - _time.Now;
        public TimeSpan TotalRunTime => _tournamentData.EndTime - _tournamentData.StartTime;
        /// <summary>
        /// Negative before start; for example, 15 minutes before start it is minus 15 minutes.
        /// </summary>
        public TimeSpan CurrentRunTime => -UntilStart;
        /// <summary>
        /// Fraction of the run elapsed, taken from tick counts: a 2 hour run that started 1 hour
        /// ago gives 1h / 2h = 0.5; it is below zero before start and above one after end.
        /// </summary>
        public float RunTimePercentage => (float)CurrentRunTime.Ticks / TotalRunTime.Ticks;

        public event Action<TournamentState> StateChanged;
        public event Action Updated;
        public event Action<IEnumerable<IGroup>> GroupsUpdated;

        public TournamentState State
        {
            get { return _state; }
            private set
            {
                // StateChanged fires only on an actual change, so repeated RefreshState calls with
                // the same result raise nothing.
                if (_state == value)
                    return;

                _state = value;
                StateChanged?.Invoke(value);
            }
        }

        public void Disqualify()
        {
            // Aborting the timers first stops a later boundary from running RefreshState and
            // moving the state off Disqualified; only a new Update schedules them again.
            TeardownStateEvents();

            HasQualified = false;
            State = TournamentState.Disqualified;
        }
        #endregion ITournament
        #region ITournamentReadonly
        public int TemplateId => _template.TemplateId;
        #endregion

        public Tournament(ITime time, ITournamentTemplate template, IDeferredCallFactory deferredCallFactory)
        {
            if (time == null) throw new ArgumentNullException(nameof(time));
            if (template == null) throw new ArgumentNullException(nameof(template));
            if (deferredCallFactory == null) throw new ArgumentNullException(nameof(deferredCallFactory));

            _time = time;
            _template = template;
            _deferredCallFactory = deferredCallFactory;
        }

        public void Update(ITournamentData update)
        {
            // A null update is ignored and leaves the current data, timers and state unchanged.
            if (update == null)
                return;

            HasQualified = true;
            _tournamentData = update;

            // Groups are refreshed first, so the payout data is already current when StateChanged
            // and Updated fire.
            UpdateGroups(_tournamentData.Groups);

            // The old timers were scheduled from the previous data; aborting them first keeps
            // stale boundaries from firing RefreshState.
            TeardownStateEvents();
            ScheduleStateChangeEvents();
            // Sets the state at once, since no timer fires for boundaries that have already
            // passed.
            RefreshState();

            Updated?.Invoke();
        }

        private void ScheduleStateChangeEvents()
        {
            // Only boundaries still in the future get a deferred call, and each one runs
            // RefreshState when it is reached.
            if (UntilStart > TimeSpan.Zero)
            {
                _startDeferredCall = _deferredCallFactory.Execute(UntilStart, RefreshState, false, true);
            }

            if (UntilEnd > TimeSpan.Zero)
            {
                _endDeferredCall = _deferredCallFactory.Execute(UntilEnd, RefreshState, false, true);
            }

            if (UntilGracePeriodEnd > TimeSpan.Zero)
            {
                _graceDeferredCall = _deferredCallFactory.Execute(UntilGracePeriodEnd, RefreshState, false, true);
            }

            // A null UntilNextStart makes this comparison false, so nothing is scheduled when
            // there is no next start.
            if (UntilNextStart > TimeSpan.Zero)
            {
                _nextStartDeferredCall = _deferredCallFactory.Execute(UntilNextStart.Value, RefreshState, false, true);
            }
        }

        /// <summary>
        /// Checks the boundaries in time order and uses the first one not yet passed: before start
        /// gives Pending, before end gives Running, before grace end gives Grace.
        /// </summary>
        private void RefreshState()
        {
            if (UntilStart > TimeSpan.Zero)
            {
                State = TournamentState.Pending;
                return;
            }

            if (UntilEnd > TimeSpan.Zero)
            {
                State = TournamentState.Running;
                return;
            }

            if (UntilGracePeriodEnd > TimeSpan.Zero)
            {
                State = TournamentState.Grace;
                return;
            }

            // Reached only after grace ends; a next start that has already passed gives Limbo,
            // while a null next start fails this comparison and falls through.
            if (UntilNextStart <= TimeSpan.Zero)
            {
                State = TournamentState.Limbo;
                return;
            }

            // The next start is now either in the future or absent; for example, grace ended an
            // hour ago and the next start is in two hours gives Pending, while no next start gives
            // Disqualified.
            State = _tournamentData.NextStartTime.HasValue ? TournamentState.Pending : TournamentState.Disqualified;
        }

        private void TeardownStateEvents()
        {
            _startDeferredCall?.Abort();
            _endDeferredCall?.Abort();
            _graceDeferredCall?.Abort();
            _nextStartDeferredCall?.Abort();
        }

        /// <summary>
        /// Replaces the template, which changes TemplateId and Contribution; data, timers and state
        /// are not touched.
        /// </summary>
        public void UpdateTemplate(ITournamentTemplate template)
        {
            _template = template;
        }

        public void UpdateGroups(IEnumerable<IGroup> groups)
        {
            // A null group list is not applied, so GroupsUpdated is not raised for it.
            if (_groups.TryUpdateGroups(groups))
            {
                GroupsUpdated?.Invoke(groups);
            }
        }

        public void AssignToGame(IGameConfiguration game)
        {
            // GameAdded fires only the first time a game id is assigned; assigning it again just
            // replaces the stored configuration.
            var alreadyExists = _assignedGames.ContainsKey(game.GameId);

            //rewrite with latest config
            _assignedGames[game.GameId] = game;

            if (!alreadyExists)
                GameAdded?.Invoke(game);
        }

        public void RemoveFromGame(int gameId)
        {
            // Unknown ids are ignored, so GameRemoved fires only for a game that was assigned.
            if (!_assignedGames.ContainsKey(gameId))
                return;

            // The configuration is read before removal so the event can pass it to handlers.
            var configuration = _assignedGames[gameId];

            _assignedGames.Remove(gameId);

            GameRemoved?.Invoke(configuration);
        }

        public bool Equals(ITournament tournament)
        {
            // Two tournaments are equal when both are writable and share a template id, whatever
            // their data or state.
            var other = tournament as ITournamentWritable;

            return other != null && other.TemplateId == TemplateId;
        }

        public void Dispose()
        {
            // Aborts pending deferred calls so none of them runs RefreshState after disposal.
            TeardownStateEvents();
        }
    }

    /// <summary>
    /// Holds the current group list and values derived from it: the highest pot, the user's payout
    /// tier in each group and whether any tier was reached.
    /// </summary>
    internal class GroupCollection : IEnumerable<IGroup>
    {
        private IEnumerable<IGroup> _activeGroups = Enumerable.Empty<IGroup>();

        /// <summary>
        /// Starts at -1 and stays -1 after an update with no groups.
        /// </summary>
        public long HighestPotAmount { get; private set; } = -1;
        public IEnumerable<IPayoutTier> UserPayoutTiers { get; private set; } = Enumerable.Empty<IPayoutTier>();
        public bool UserEligibleForPayout { get; private set; }

        public IEnumerator<IGroup> GetEnumerator()
        {
            return _activeGroups.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private int FindUserTier(IGroup group)
        {
            // -1 means no tier; it is returned for a null group, a rank of zero or below, missing
            // payout tiers, or a rank past every paid place.
            var userTier = -1;

            if (group == null || group.UserRank <= 0 || group.PayoutTiers == null)
                return userTier;

            // Sorted by tier number so places are counted in tier order; a duplicate tier number
            // in one group makes SortedList.Add throw.
            var tiers = new SortedList<int, int>();

            var totalComparedUsers = 0;

            foreach (var t in group.PayoutTiers)
            {
                tiers.Add(t.Tier, t.UsersCount);

                totalComparedUsers += t.UsersCount;
            }

            // Subtracts each tier's user count from the rank in tier order, and the tier where the
            // rank reaches zero or below holds the user. For example, tiers 1, 2 and 3 with 1, 3
            // and 6 users and rank 3: 3-1=2, then 2-3=-1, so tier 2. Rank 11 is more than the 10
            // paid places.
            var remainingRank = group.UserRank;

            //user isn't eligible for any payouts
            if (remainingRank > totalComparedUsers)
                return userTier;

            foreach (var tier in tiers)
            {
                remainingRank -= tier.Value;

                if (remainingRank <= 0)
                {
                    userTier = tier.Key;
                    break;
                }
            }

            return userTier;
        }

        private void CalculateUserPayoutTiers()
        {
            var userPayoutTiers = new List<IPayoutTier>();

            foreach (var group in _activeGroups)
            {
                var tierNumber = FindUserTier(group);

                if (tierNumber == -1)
                    continue;

                // Takes the tier object from the group's own list, matched by the tier number
                // found.
                var userTier = group.PayoutTiers.First(t => t.Tier == tierNumber);

                // Records the tier in the static GroupPayoutTier map so it can be looked up per
                // group or per tier.
                group.SetUserTier(userTier);

                userPayoutTiers.Add(userTier);
            }

            // The user is eligible when at least one group yielded a tier.
            UserEligibleForPayout = userPayoutTiers.Any();
            UserPayoutTiers = userPayoutTiers;
        }

        private void CalculateHighestPotAmount()
        {
            var highestPotAmount = -1L;

            foreach (var group in _activeGroups)
            {
                // Keeps the largest pot seen so far; for example, pots 50, 200 and 120 give 200.
                highestPotAmount = highestPotAmount < group.PotAmount ? group.PotAmount : highestPotAmount;
            }

            HighestPotAmount = highestPotAmount;
        }

        public bool TryUpdateGroups(IEnumerable<IGroup> groups)
        {
            // A null list returns false and leaves the previous groups and derived values in
            // place.
            if (groups == null)
                return false;

            //wipe existing tiers
            foreach (var g in _activeGroups)
            {
                // The tier map is static and keyed by group, so entries for the outgoing groups
                // are cleared before the list is replaced.
                g.SetUserTier(null);
            }

            // The sequence is kept as given and is enumerated again by each calculation and by
            // callers.
            _activeGroups = groups;

            CalculateHighestPotAmount();
            CalculateUserPayoutTiers();

            return true;
        }
    }

    /// <summary>
    /// Static map from each group to the tier the user reached in it, plus a set of those tiers;
    /// every tournament shares it, and it is written only through SetUserTier.
    /// </summary>
    public static class GroupPayoutTier
    {
        private static readonly IDictionary<IGroup, IPayoutTier> UserPayoutMap = new Dictionary<IGroup, IPayoutTier>();
        private static readonly ICollection<IPayoutTier> UserTiers = new HashSet<IPayoutTier>();

        public static bool IsUserInTier(this IPayoutTier tier)
        {
            return UserTiers.Contains(tier);
        }

        public static IEnumerable<IPayoutTier> GetUserPayoutTier(this IGroup group)
        {
            // Gives an empty sequence for a group with no recorded tier, otherwise a one-element
            // sequence.
            if (!UserPayoutMap.ContainsKey(group))
                return Enumerable.Empty<IPayoutTier>();

            IEnumerable<IPayoutTier> tierList = new[] { UserPayoutMap[group] };

            return tierList;
        }

        /// <summary>
        /// A non-null tier is recorded for the group; null removes the group's entry and takes its
        /// tier out of the set.
        /// </summary>
        internal static void SetUserTier(this IGroup group, IPayoutTier tier)
        {
            if (tier != null)
            {
                UserPayoutMap[group] = tier;
                UserTiers.Add(tier);
            }
            else
            {
                if (UserPayoutMap.ContainsKey(group))
                    UserTiers.Remove(UserPayoutMap[group]);

                UserPayoutMap.Remove(group);
            }
        }
    }
}
