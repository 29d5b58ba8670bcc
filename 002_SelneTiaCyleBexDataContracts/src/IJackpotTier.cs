namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// One jackpot tier with cap, name and qualifying bet.
    /// </summary>
    public interface IJackpotTier
    {
        JackpotTemplateType Type { get; }

        /// <summary>
        /// Where does this jackpot tier win on the jackpot win panel.
        /// </summary>
        int Position { get; }

        long MaxJackpotAmount { get; }

        string Name { get; }

        bool NotifyWins { get; }

        /// <summary>
        /// Bet needed to qualify for this tier.
        /// </summary>
        long QualifyingBet { get; }
    }
}
