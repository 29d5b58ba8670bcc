/*
 * Contract for running a multi-tier jackpot wheel. StartMtj takes a win and the names of asset
 * bundles, and EndMtj finishes the run. While a run is active, the model exposes segments, plays
 * remaining and total winnings, and RewardCurrentWin hands out the current segment. The model can
 * also save a game session with SaveCurrentGameSession. PendingBalanceUpdate,
 * PendingBalanceUpdated and CollectedPromise track the balance refresh and the collection step.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Game.Data;
using SelneTia.Framework.Mvp.Models.Jackpots.Data;

namespace SelneTia.Framework.Mvp.Models.Jackpots
{
    /// <summary>
    /// IMtjModel is responsible for running the current wheel for a given IJackpotMultiTierWin instance
    /// </summary>
    public interface IMtjModel : IModel
    {
        ICollection<IMultiTierSegment> Segments { get; }
        long TotalWinnings { get; }
        int PlaysRemaining { get; }
        IGameSession CurrentGameSession { get; }
        bool PendingBalanceUpdate { get; }
        IEnumerable<string> AssetBundles { get; }

        void StartMtj(IJackpotMultiTierWin mtjWin, IEnumerable<string> assetBundles);
        void EndMtj();
        IMultiTierSegment RewardCurrentWin();
        bool TryGetCurrentWin(out IMultiTierSegment currentWin);
        IPossibleTierWin GetJackpotTierWin(MultiTierType jackpotType);
        void SaveCurrentGameSession();
        void PendingBalanceUpdated();
        IPromise CollectedPromise { get; }
    }
}
