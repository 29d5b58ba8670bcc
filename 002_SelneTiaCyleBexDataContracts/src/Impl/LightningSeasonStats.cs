/*
 * Reads six integer season counters from a JSON object, each copied only when its key is present,
 * so missing counters read as 0. Setters are private, so Read is the only writer. A second call
 * overwrites counters whose keys appear and keeps earlier values for the rest. No counter depends
 * on another; the checks can run in any order.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class LightningSeasonStats : ILightningSeasonStats, IJSonReadable
    {
        /// <summary>
        /// Despite its spelling, LightingKey maps the "lightning" key to the Lightning property.
        /// </summary>
        private const string LightingKey = "lightning";
        private const string SpinsKey = "spins";
        private const string JackpotWinsKey = "jackpot_wins";
        private const string LightningBonusSpinsKey = "lightning_bonus_spins";
        private const string MiniBonusSpinsKey = "mini_bonus_spins";
        private const string TierUpgradesKey = "tier_upgrades";

        public int Lightning { get; private set; }
        public int Spins { get; private set; }
        public int JackpotWins {get; private set; }
        public int LightningBonusSpins { get; private set; }
        public int MiniBonusSpins { get; private set; }
        public int TierUpgrades { get; private set; }

        public void Read(IJSonObject input)
        {
            if (input.Contains(LightingKey))
            {
                Lightning = input[LightingKey].Int32Value;
            }

            // "spins" is a separate counter from "lightning_bonus_spins" and "mini_bonus_spins";
            // Read does not sum or compare them.
            if (input.Contains(SpinsKey))
            {
                Spins = input[SpinsKey].Int32Value;
            }

            if (input.Contains(JackpotWinsKey))
            {
                JackpotWins = input[JackpotWinsKey].Int32Value;
            }

            if (input.Contains(LightningBonusSpinsKey))
            {
                LightningBonusSpins = input[LightningBonusSpinsKey].Int32Value;
            }

            if (input.Contains(MiniBonusSpinsKey))
            {
                MiniBonusSpins = input[MiniBonusSpinsKey].Int32Value;
            }

            if (input.Contains(TierUpgradesKey))
            {
                TierUpgrades = input[TierUpgradesKey].Int32Value;
            }
        }
    }
}
