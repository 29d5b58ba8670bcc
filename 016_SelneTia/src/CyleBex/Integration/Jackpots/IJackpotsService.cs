/*
 * Defines the jackpot contract the client codes against. Server calls that load jackpots, report a
 * win and collect one return promises. Events announce updated jackpots, disabled jackpots,
 * updated wins and received win info. Synchronous queries return jackpots, tiers and wins keyed by
 * game id, template id, template type or total bet. Win queries return collections that the
 * accumulate methods turn into one long total.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.Jackpots;

namespace SelneTia.CyleBex.Integration.Jackpots
{
    public interface IJackpotsService
    {
        event EventHandler JackpotsUpdated;
        event EventHandler<JackpotEventArgs> JackpotDisabled;
        event EventHandler WinsUpdated;
        event EventHandler<JackpotWinInfoEventArgs> WinInfoReceived;

        /// <summary>
        /// The id is that of a win not yet collected; the promise resolves with the collected data.
        /// </summary>
        IPromise<IJackpotWinCollectedData> CollectJackpotWin(int uncollectedWinId);

        /// <summary>
        /// Every value identifying the win, from game and user id to tier position, wager,
        /// timestamp, session and game signature, comes from the caller.
        /// </summary>
        IPromise<IJackpotsWinData> JackpotsWinCall(int gameId,
                                            string userId,
                                            int tierPosition,
                                            long wager,
                                            long timestamp,
                                            string session,
                                            string gameSignature);

        /// <summary>
        /// A null gameId is allowed, so the same call serves requests with and without a game.
        /// </summary>
        IPromise<IJackpotsUpdate> LoadJackpots(int? gameId);
        void StartGame(int gameId);
        void StopGame();

        IJackpot GetJackpotByTemplateId(int templateId);

        ICollection<IJackpot> GetJackpotsByGameId(int gameId);
        ICollection<IJackpotTierTuple> GetTiers(int gameId);
        /// <summary>
        /// Qualifying tiers depend on the total bet as well as the game, so the result can differ
        /// for two bets in one game. The highest variant also returns a collection, not a single
        /// tier.
        /// </summary>
        ICollection<IJackpotTierTuple> GetQualifyingTiers(int gameId, long totalBet);
        ICollection<IJackpotTierTuple> GetHighestQualifyingTiers(int gameId, long totalBet);
        ICollection<IJackpotWin> PopWins();

        bool AllSaps(int gameId);
        bool HasJackpots(int gameId);
        bool HasJackpotsOfType(int gameId, JackpotTemplateType type);
        bool IsJackpotOfType(IJackpot jackpot, JackpotTemplateType type);
        bool IsQualifiedForJackpot(IJackpot jackpot, long totalBet);
        ICollection<long> GetTierStatusValues(IJackpot jackpot);
        bool HasAllTemplatesOfType(int gameId, JackpotTemplateType type);
        ICollection<int> GetGameIdsForJackpot(IJackpot jackpot);
        ICollection<IJackpot> GetQualifyingJackpots(int gameId, long totalBet);
        IJackpot GetHighestQualifyingJackpot(int gameId, long totalBet);
        IJackpot GetLowestQualifyingJackpot(int gameId, long totalBet);
        ICollection<IJackpotWin> GetAllWins();
        ICollection<IJackpotWin> GetWinsOfJackpotType(JackpotTemplateType type);
        void ClearAllWins();
        void ClearWinsOfJackpotType(JackpotTemplateType type);
        bool HasWins(JackpotTemplateType type);
        /// <summary>
        /// Totals any win collection, such as the one GetAllWins or GetWinsOfJackpotType returns,
        /// into one long.
        /// </summary>
        long AccumulateJackpotWins(ICollection<IJackpotWin> wins);
        long AccumulateAllJackpotWins();
    }
}
