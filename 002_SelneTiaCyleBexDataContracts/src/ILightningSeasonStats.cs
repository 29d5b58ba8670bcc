/*
 * Six integer counters for lightning play, used by IStats both for the current season and for all
 * time.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ILightningSeasonStats
    {
        int Lightning { get; }
        int Spins { get; }
        int JackpotWins { get; }
        int LightningBonusSpins { get;  }
        int MiniBonusSpins { get; }
        int TierUpgrades { get; }
    }
}
