/*
 * Defines the jackpot contract keyed by game configuration. TryGetJackpotGame looks up a jackpot
 * game for a configuration, and CurrentGame holds a settable game. Events report removed jackpot
 * games and templates, updated tiers, and win notifications. Reporting and collecting a win return
 * promises. IWinInfoNotification packages one received win with its type, its winning tier and the
 * tier this client holds.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Assets;
using SelneTia.CyleBex.Domains.Jackpots;
using SelneTia.CyleBex.Domains.Jackpots.v2;

namespace SelneTia.CyleBex.Integration.Jackpots.v2
{
    public interface IJackpotsService
    {
        event Action<IJackpotGame> JackpotGameRemoved;
        event Action TemplateRemoved;
        event Action<ICollection<ITier>> JackpotsUpdated;
        event Action<IWinInfoNotification> OtherPlayerJackpotWinsReceived;
        
        /// <summary>
        /// Follows the Try pattern: a false result means no jackpot game for that configuration,
        /// and the out value should not be used.
        /// </summary>
        bool TryGetJackpotGame(IGameConfiguration game,out IJackpotGame jackpotGame);
        IJackpotWinCollection UserWins { get; }
        
        IPromise<IJackpotWinCollectedData> CollectJackpotWin(int uncollectedWinId);
        IPromise<IJackpotsWinData> JackpotsWinCall(int tierPosition, long wager, long token, string session, string gameSignature);
        
        IGameConfiguration CurrentGame { get; set; }
        ICollection<ITier> GetAllTiers();

        /// <summary>
        /// Percent of a tier's value a new tier starts counting from.
        /// </summary>
        int JackpotInitialAmountPercents { get; }

        IAssetPackManifest GetAssetPackManifest(IJackpotWin win);
    }

    public interface IWinInfoNotification
    {
        IJackpotWinInfo WinInfo { get; }
        JackpotTemplateType Type { get; }
        IJackpotTier WinningTier { get; }
        /// <summary>
        /// The won tier as this client holds it, with its current value.
        /// </summary>
        ITier Tier { get; }
        bool IsLightningLinkJackpot { get; }
        bool IsLightningLinkGame { get; }
    }
}
