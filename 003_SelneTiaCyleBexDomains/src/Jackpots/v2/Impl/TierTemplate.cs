/*
 * Settable data holder describing one tier of a jackpot template by position, name, type, limits
 * and qualifying bet.
 */
using System;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Jackpots.v2.Impl
{
    internal class TierTemplate : IJackpotTier
    {
        public long MaxJackpotAmount { get; set; }
        public string Name { get; set; }
        public bool NotifyWins { get; set; }
        public int Position { get; set; }
        public long QualifyingBet { get; set; }
        public JackpotTemplateType Type { get; set; }
    }
}
