/*
 * Reads a tournament template's id, name, run time and run delay. It also maps two string codes
 * onto the GroupingModeType and ContributionType enums. TournamentData calls Read on the same JSON
 * object it reads itself.
 */
using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Tournaments.Impl
{
    internal class TournamentTemplate : ITournamentTemplate, IJSonReadable
    {
        private const string RunTimeKey = "run_time";
        private const string RunDelayKey = "run_delay";
        
        public int TemplateId { get; private set; }
        public string TournamentName { get; private set; }
        public TimeSpan RunTime { get; private set; }
        public TimeSpan RunDelay { get; private set; }
        public GroupingModeType GroupingMode { get; private set; }
        public ContributionType Contribution { get; private set; }

        public void Read(IJSonObject input)
        {
            TemplateId = input["template_id"].Int32Value;
            TournamentName = input["tournament_name"].StringValue;
            
            // run_time and run_delay are whole seconds. For example, 3600 becomes a one-hour
            // TimeSpan. When a key is absent, the value stays TimeSpan.Zero on a new instance.
            if (input.Contains(RunTimeKey))
            {
                RunTime = TimeSpan.FromSeconds(input[RunTimeKey].Int64Value);
            }
            
            if (input.Contains(RunDelayKey))
            {
                RunDelay = TimeSpan.FromSeconds(input[RunDelayKey].Int64Value);
            }

            string grouping = input["grouping"].StringValue;
            // Only "by_tier" and "by_bet" are recognised. Any other string leaves GroupingMode
            // unchanged, which is the enum's default value on a new instance.
            switch (grouping)
            {
                case "by_tier":
                    GroupingMode = GroupingModeType.ByTier;
                    break;
                case "by_bet":
                    GroupingMode = GroupingModeType.ByBet;
                    break;
            }

            string contributionType = input["contribution"].StringValue;
            // "by_bet" appears here too but sets ContributionType.ByBet, which is unrelated to the
            // grouping value. An unknown string leaves Contribution unchanged.
            switch (contributionType)
            {
                case "by_bet":
                    Contribution = ContributionType.ByBet;
                    break;
                case "by_win":
                    Contribution = ContributionType.ByWin;
                    break;
            }
        }
    }
}
