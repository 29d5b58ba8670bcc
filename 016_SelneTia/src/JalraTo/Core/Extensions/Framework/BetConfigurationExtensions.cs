/*
 * Formats a bet configuration as a multi-line log string listing its bets, level limits, bet
 * amounts, multiplier and index.
 */
using System.Linq;
using SelneTia.Framework.Mvp.Models.Game.Data;

namespace SelneTia.JalraTo.Core.Extensions.Framework
{
    public static class BetConfigurationExtensions
    {
        #region Public methods

        public static string GetLogInfoString(this IBetConfiguration betConfiguration)
        {
            // Labels and values are separate array items, so after joining with ",\n" each sits on
            // its own line, as in "MaxBetLevel: ,\n10,\n". Amounts use "n3", which gives three
            // decimals with group separators.
            var lines = new string[]
            {
                "AvailableBets: ",
                string.Join(", ", betConfiguration.AvailableBets.Select(x => x.ToString("n3")).ToArray()),
                "MaxBetLevel: ",
                betConfiguration.MaxBetLevel.ToString(),
                "MinBetLevel: ",
                betConfiguration.MinBetLevel.ToString(),
                "TotalBet: ",
                betConfiguration.TotalBet.ToString("n3"),
                "LineBet: ",
                betConfiguration.LineBet.ToString("n3"),
                "BetMultipler: ",
                betConfiguration.BetMultiplier.ToString(),
                "BetIndex: ",
                betConfiguration.BetIndex.ToString()
            };

            return string.Format("BetConfig:\n{0}", string.Join(",\n", lines));
        }

        #endregion Public methods
    }
}
