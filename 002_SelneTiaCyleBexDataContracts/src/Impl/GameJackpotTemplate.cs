/*
 * Reads a jackpot template: a required id, an optional list of win top-ups and an optional map of
 * scalable multipliers.
 */
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    public class GameJackpotTemplate : IGameJackpotTemplate, IJSonReadable
    {
        public int Id { get; private set; }
        public ICollection<IJackpotWinTopups> WinTopups { get; private set; }

        public IDictionary<long, long> ScalableMultipliers { get; private set; }

        public void Read(IJSonObject input)
        {
            Id = input["id"].Int32Value;

            // WinTopups and ScalableMultipliers stay null, rather than empty, when their keys are
            // absent.
            if (input.Contains("jackpot_win_topups"))
            {
                WinTopups = new List<IJackpotWinTopups>();
                foreach (var topup in input["jackpot_win_topups"].ArrayItems)
                {
                    WinTopups.Add(Json.ToObject<JackpotWinTopups>(topup));
                }
            }

            if (input.Contains("scalable_multipliers"))
            {
                ScalableMultipliers = new Dictionary<long, long>();
                foreach (var multiplier in input["scalable_multipliers"].ObjectItems)
                {
                    // Object keys are numeric text parsed as long, so {"2": 5} stores 2 → 5; a
                    // non-numeric key makes long.Parse throw, and a repeated key keeps the last
                    // value.
                    ScalableMultipliers[long.Parse(multiplier.Key)] = multiplier.Value.Int64Value;
                }
            }
        }
    }
}
