/*
 * Keeps the client's jackpot state by feeding data-router pushes into a JackpotManager and
 * answering queries from it. The constructor subscribes handlers for init data, jackpot updates,
 * after-spin and bet-settled data, win data, win-info pushes and player data. Most public methods
 * forward to the manager. Collecting a win, the win call and loading jackpots go to the atlas
 * service instead and return its promises. StartGame and StopGame set the game id passed with each
 * jackpot update.
 */
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.Jackpots;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Routing;
using System.Collections.Generic;
using System;

namespace SelneTia.CyleBex.Integration.Jackpots.Impl
{
    class JackpotsService : IJackpotsService
    {
        private readonly IAtlasService _atlas;
        /// <summary>
        /// The constructor creates this before subscribing anything, so the router handlers and the
        /// event accessors below always find a manager.
        /// </summary>
        private JackpotManager _manager;

        /// <summary>
        /// This is null while no game is started, and StartGame and StopGame set and clear it.
        /// </summary>
        private int? _currentGameId;
        private string _platformAccountId;

        /// <summary>
        /// Handlers are added to and removed from the manager's own event, and this class never
        /// raises it. JackpotDisabled and WinsUpdated work the same way.
        /// </summary>
        public event EventHandler JackpotsUpdated
        {
            add { _manager.JackpotsUpdated += value; }
            remove { _manager.JackpotsUpdated -= value; }
        }

        /// <summary>
        /// This is the only event raised here, after the filters in DispatchJackpotWinInfoReceived.
        /// </summary>
        public event EventHandler<JackpotWinInfoEventArgs> WinInfoReceived;

        public event EventHandler<JackpotEventArgs> JackpotDisabled
        {
            add { _manager.JackpotDisabled += value; }
            remove { _manager.JackpotDisabled -= value; }
        }

        public event EventHandler WinsUpdated
        {
            add { _manager.WinsUpdated += value; }
            remove { _manager.WinsUpdated -= value; }
        }

        public JackpotsService(IAtlasService atlas, IDataRouterService router)
        {
            _atlas = atlas;
            _manager = new JackpotManager();
            router.Subscribe<IInitData>(OnInitData);
            router.Subscribe<IJackpotsUpdate>(OnJackpotsUpdate);
            router.Subscribe<IAfterSpinUpdateData>(OnAfterSpinUpdate);
            // Bet-settled data goes through the same handler as after-spin data.
            router.Subscribe<IBetSettledData>(OnAfterSpinUpdate);
            router.Subscribe<IJackpotsWinData>(OnJackpotsWinData);
            router.Subscribe<IJackpotWinInfoPush>(OnJackpotWinInfoPush);
            router.Subscribe<IPlayer>(player =>
            {
                // An empty account id never overwrites one already stored, so the id survives
                // player updates that lack it.
                if (!string.IsNullOrEmpty(player.PlatformAccountId))
                {
                    _platformAccountId = player.PlatformAccountId;
                }
            });
        }

        public void OnInitData(IInitData data)
        {
            // Templates and game configurations are loaded first, and then the wins carried in the
            // init data are applied.
            _manager.Init(data.JackpotsTemplates, data.GamesConfiguration.Games.Values);
            _manager.Update(data.JackpotsWins);
        }

        public void OnJackpotsUpdate(IJackpotsUpdate data)
        {
            // The current game id goes along with the jackpot values, and it is null when no game
            // is started.
            _manager.Update(data.Jackpots, _currentGameId);
        }

        public void OnAfterSpinUpdate(IAfterSpinUpdateData data)
        {
            // Statuses are applied before wins.
            _manager.Update(data.JackpotStatuses);
            _manager.Update(data.JackpotWins);
        }

        public void OnJackpotsWinData(IJackpotsWinData data)
        {
            _manager.Update(data.Jackpots);
            _manager.Update(data.JackpotWins);
        }

        public void OnJackpotWinInfoPush(IJackpotWinInfoPush data)
        {
            // The manager is updated even when the event is then filtered out.
            _manager.UpdateWinningJackpot(data.Jackpot);
            DispatchJackpotWinInfoReceived(data);
        }

        private void DispatchJackpotWinInfoReceived(IJackpotWinInfoPush data)
        {
            // No event fires without win info, for a template or game the manager does not know,
            // or for a win on this player's own account. If no account id was stored and the push
            // carries none either, both are null and the event is withheld as well.
            if (data.WinInfo == null
                || !_manager.HasJackpotTemplate(data.WinInfo.TemplateId)
                || !_manager.HasGame(data.WinInfo.GameId)
                || data.WinInfo.PlatformAccountId == _platformAccountId)
                return;

            // Copying the delegate first means a handler removed after the null check cannot cause
            // a call on null.
            var handler = WinInfoReceived;
            if (handler != null)
            {
                handler(this, new JackpotWinInfoEventArgs(data));
            }
        }

        /// <summary>
        /// These three calls go straight to the atlas service and do not touch the manager here.
        /// </summary>
        public IPromise<IJackpotWinCollectedData> CollectJackpotWin(int uncollectedWinId)
        {
            return _atlas.CollectJackpotWin(uncollectedWinId);
        }

        public IPromise<IJackpotsWinData> JackpotsWinCall(int gameId, string userId, int tierPosition, long wager, long timestamp, string session, string gameSignature)
        {
            return _atlas.JackpotsWinCall(gameId, userId, tierPosition, wager, timestamp, session, gameSignature);
        }

        public IPromise<IJackpotsUpdate> LoadJackpots(int? gameId)
        {
            return _atlas.LoadJackpots(gameId);
        }

        public void StartGame(int gameId)
        {
            _currentGameId = gameId;
        }

        public void StopGame()
        {
            _currentGameId = null;
        }

        /// <summary>
        /// Each query from here on forwards to the manager, so its result reflects whatever the
        /// router handlers and clear calls have applied so far.
        /// </summary>
        public IJackpot GetJackpotByTemplateId(int templateId)
        {
            return _manager.GetJackpotByTemplateId(templateId);
        }

        public ICollection<IJackpot> GetJackpotsByGameId(int gameId)
        {
            return _manager.GetJackpotsByGameId(gameId);
        }

        public ICollection<IJackpotTierTuple> GetTiers(int gameId)
        {
            return _manager.GetTiers(gameId);
        }

        public ICollection<IJackpotTierTuple> GetQualifyingTiers(int gameId, long totalBet)
        {
            return _manager.GetQualifyingTiers(gameId, totalBet);
        }

        public ICollection<IJackpotTierTuple> GetHighestQualifyingTiers(int gameId, long totalBet)
        {
            return _manager.GetHighestQualifyingTiers(gameId, totalBet);
        }

        public ICollection<IJackpotWin> PopWins()
        {
            return _manager.PopWins();
        }

        public ICollection<IJackpotWin> GetAllWins()
        {
            return _manager.GetAllWins();
        }

        /// <summary>
        /// The v1 game-update service uses this together with HasJackpots to decide whether to
        /// start polling for a game.
        /// </summary>
        public bool AllSaps(int gameId)
        {
            return _manager.AllSaps(gameId);
        }

        public bool HasJackpots(int gameId)
        {
            return _manager.HasJackpots(gameId);
        }

        public bool HasJackpotsOfType(int gameId, JackpotTemplateType type)
        {
            return _manager.HasJackpotsOfType(gameId, type);
        }

        public bool IsJackpotOfType(IJackpot jackpot, JackpotTemplateType type)
        {
            return _manager.IsJackpotOfType(jackpot, type);
        }

        public bool IsQualifiedForJackpot(IJackpot jackpot, long totalBet)
        {
            return _manager.IsQualifiedForJackpot(jackpot, totalBet);
        }

        public ICollection<long> GetTierStatusValues(IJackpot jackpot)
        {
            return _manager.GetTierStatusValues(jackpot);
        }

        public bool HasAllTemplatesOfType(int gameId, JackpotTemplateType type)
        {
            return _manager.HasAllTemplatesOfType(gameId, type);
        }

        public ICollection<int> GetGameIdsForJackpot(IJackpot jackpot)
        {
            return _manager.GetGameIdsForJackpot(jackpot);
        }

        public ICollection<IJackpot> GetQualifyingJackpots(int gameId, long totalBet)
        {
            return _manager.GetQualifyingJackpots(gameId, totalBet);
        }

        public IJackpot GetHighestQualifyingJackpot(int gameId, long totalBet)
        {
            return _manager.GetHighestQualifyingJackpot(gameId, totalBet);
        }

        public IJackpot GetLowestQualifyingJackpot(int gameId, long totalBet)
        {
            return _manager.GetLowestQualifyingJackpot(gameId, totalBet);
        }

        public ICollection<IJackpotWin> GetWinsOfJackpotType(JackpotTemplateType type)
        {
            return _manager.GetWinsOfJackpotType(type);
        }

        public void ClearAllWins()
        {
            _manager.ClearAllWins();
        }

        public void ClearWinsOfJackpotType(JackpotTemplateType type)
        {
            _manager.ClearWinsOfJackpotType(type);
        }

        public bool HasWins(JackpotTemplateType type)
        {
            return _manager.HasWins(type);
        }

        public long AccumulateJackpotWins(ICollection<IJackpotWin> wins)
        {
            return _manager.AccumulateJackpotWins(wins);
        }

        public long AccumulateAllJackpotWins()
        {
            return _manager.AccumulateAllJackpotWins();
        }
    }
}
