/*
 * Reads a pushed contribution result for one player's bet. It takes the account id, the tournament
 * template ids, the round start time, the bet and contribution amounts, and the affected groups.
 * The groups are parsed as Group objects through Impl.Json.ToArray.
 */
using System;
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Tournaments.Impl
{
    using Impl = SelneTia.CyleBex.DataContracts.Impl;
    public class TournamentContributionResultPush : ITournamentContributionResultPush, IJSonReadable
    {
        private const string PlatformAccountIdKey = "platform_account_id";
        private const string TemplateIdsKey       = "template_ids";
        private const string RoundStartTimeKey    = "round_start_time";
        private const string BetAmountKey         = "bet_amount";
        private const string ContributionKey      = "contribution";
        private const string TournamentsKey       = "tournaments";
        
        public string PlatformAccountId { get; private set; }
        public IEnumerable<int> TemplateIds { get; private set; }
        public DateTime RoundStartTime { get; private set; }
        public long BetAmount { get; private set; }
        public long Contribution { get; private set; }
        public IEnumerable<IGroup> Tournaments { get; private set; }

        /// <summary>
        /// Every key is read without a Contains check, so all six are expected in the payload. Each
        /// element of "tournaments" goes through Group.Read, which brings its own required keys.
        /// </summary>
        public void Read(IJSonObject input)
        {
            PlatformAccountId = input[PlatformAccountIdKey].StringValue;
            TemplateIds = Impl.Json.ToArrayPrimitive<int>(TemplateIdsKey, input);
            // The epoch value is converted by the shared Impl.Json helper, the same one
            // TournamentData uses for its times.
            RoundStartTime = Impl.Json.ToDateTimeFromEpoch(input[RoundStartTimeKey]);
            BetAmount = input[BetAmountKey].Int64Value;
            Contribution = input[ContributionKey].Int64Value;
            Tournaments = Impl.Json.ToArray<IGroup, Group>(TournamentsKey, input);
        }
    }
}
