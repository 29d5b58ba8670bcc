/*
 * Fills one tournament group from a CodeTitans JSON object: the pot, thresholds, player counts and
 * the user's rank and points, plus two optional leaderboards and a list of payout tiers. Read sets
 * every property, and the private setters mean nothing else changes them afterwards. Optional keys
 * that are absent are skipped, so those properties keep their previous value (0 or null on a new
 * instance). Leaderboard arrays are turned into TournamentLeaderboardEntry objects by
 * ParseLeaderboard. Payout tiers are built by the shared Impl.Json.ToArray helper with PayoutTier
 * as the concrete type.
 */
using System;
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Tournaments.Impl
{
    using Impl = SelneTia.CyleBex.DataContracts.Impl;
    internal class Group : IGroup, IJSonReadable
    {
        private const string GroupNumberKey = "group_number";
        private const string PotAmountKey = "pot_amount";
        private const string ParticipationPointsThresholdKey = "participation_points_threshold";
        private const string PayoutStructureIdKey = "payout_structure_id";
        private const string PlayersCountKey = "players_count";
        private const string PlayersAboveThresholdKey = "players_above_threshold";
        private const string UserRankKey = "user_rank";
        private const string UserPointsKey = "user_points";
        private const string UserLeaderboardKey = "user_leaderboard";
        private const string TopLeaderboardKey = "top_leaderboard";
        private const string PayoutTiersKey = "payout_tiers";

        public int GroupNumber { get; private set; }
        public long PotAmount { get; private set; }
        public long ParticipationPointsThreshold { get; private set; }
        public int PayoutStructureId { get; private set; }
        public int PlayersCount { get; private set; }
        public int PlayersAboveThreshold { get; private set; }
        public int UserRank { get; private set; }
        public int UserPoints { get; private set; }
        public IEnumerable<ITournamentLeaderboardEntry> TopLeaderboard { get; private set; }
        public IEnumerable<ITournamentLeaderboardEntry> UserLeaderboard { get; private set; }
        public IEnumerable<IPayoutTier> PayoutTiers { get; private set; }
        
        /// <summary>
        /// pot_amount, players_count, players_above_threshold, user_rank and user_points are read
        /// without a Contains check, so the input is expected to carry them. group_number,
        /// participation_points_threshold and payout_structure_id are guarded and stay 0 on a fresh
        /// instance when missing.
        /// </summary>
        public void Read(IJSonObject input)
        {
            if (input.Contains(GroupNumberKey))
            {
                GroupNumber = input[GroupNumberKey].Int32Value;
            }
            
            PotAmount = input[PotAmountKey].Int64Value;

            if (input.Contains(ParticipationPointsThresholdKey))
            {
                ParticipationPointsThreshold = input[ParticipationPointsThresholdKey].Int64Value;
            }
            
            if (input.Contains(PayoutStructureIdKey))
            {
                PayoutStructureId = input[PayoutStructureIdKey].Int32Value;
            }
            
            PlayersCount = input[PlayersCountKey].Int32Value;
            PlayersAboveThreshold = input[PlayersAboveThresholdKey].Int32Value;

            UserRank = input[UserRankKey].Int32Value;
            UserPoints = input[UserPointsKey].Int32Value;

            // A leaderboard is parsed only when its key exists and holds an array. For example,
            // "user_leaderboard": null leaves UserLeaderboard unset (null on a new instance)
            // instead of an empty list, so consumers must check for null.
            if (input.Contains(UserLeaderboardKey) && input[UserLeaderboardKey].IsArray)
            {
                UserLeaderboard = ParseLeaderboard(input, UserLeaderboardKey);
            }

            if (input.Contains(TopLeaderboardKey) && input[TopLeaderboardKey].IsArray)
            {
                TopLeaderboard = ParseLeaderboard(input, TopLeaderboardKey);
            }

            PayoutTiers = Impl.Json.ToArray<IPayoutTier, PayoutTier>(PayoutTiersKey, input);
        }

        /// <summary>
        /// Walks the array at the given key in order and returns a List. An empty array gives an
        /// empty list. Each item is read through Impl.Json.ToObject, which feeds it to
        /// TournamentLeaderboardEntry.Read.
        /// </summary>
        private IEnumerable<ITournamentLeaderboardEntry> ParseLeaderboard(IJSonObject input, string key)
        {
            List<ITournamentLeaderboardEntry> edges = new List<ITournamentLeaderboardEntry>();
            foreach (var item in input[key].ArrayItems)
            {
                // Null references in the array are skipped, so the result can be shorter than the
                // JSON array.
                if (item != null)
                {
                    TournamentLeaderboardEntry node = Impl.Json.ToObject<TournamentLeaderboardEntry>(item);
                    edges.Add(node);
                }
            }

            return edges;
        }
    }
}
