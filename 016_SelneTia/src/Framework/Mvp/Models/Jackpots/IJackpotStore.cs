using System;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Integration.Jackpots.v2;

namespace SelneTia.Framework.Mvp.Models.Jackpots
{
    /// <summary>
    /// IJackpotStore upates jackpot values and creates a cache
    /// </summary>
    public interface IJackpotStore
    {
        /// <summary>
        /// TickerInterval is a float, and its unit is not fixed here.
        /// </summary>
        float TickerInterval { get; set; }
        event Action JackpotsUpdated;

        /// <summary>
        /// Call Initialize before TryGetJackpotGame, and Dispose when finished.
        /// </summary>
        void Initialize(IJackpotsService api);

        bool TryGetJackpotGame(IGameConfiguration game, out IJackpotGameDecorator jackpot);

        void Dispose();
    }
}
