/*
 * GDK settings: endpoints for placing and settling bets, processing spins and feature wins; a
 * recovery log switch and URL; a full-logging flag; and a jackpot value modifier with its enable
 * flag.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IGdkConfiguration
    {
		bool FullLoggingEnabled { get; }
		
        string PlaceBetUrl { get; }

        string SettleBetUrl { get; }

        string ProcessSpinUrl { get; }

        bool JackpotValueModifierEnabled { get; }

        double JackpotValueModifer { get; }

        string FeatureWinUrl { get; }

        bool GdkRecoveryLogEnabled { get; }

        string GdkRecoveryLogUrl { get; }
    }
}
