using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.Jackpots;
using SelneTia.CyleBex.Domain.Jackpots.v2;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Routing;

namespace SelneTia.CyleBex.Integration.Jackpots.v2.Impl
{
    /// <summary>
    /// Keeps jackpot state in a JackpotManager, fed by router pushes; the current game decides
    /// which updates apply.
    /// </summary>
    public class JackpotsService : IJackpotsService
    {
        private readonly IAtlasService _atlas;
        private JackpotManager _manager = new JackpotManager();

        private string _platformAccountId;

        public JackpotsService(IAtlasService atlas, IDataRouterService router)
        {
            _atlas = atlas;

            router.Subscribe<IInitData>(OnInitData);
            router.Subscribe<IGameUpdate>(OnGameUpdate);
            router.Subscribe<IBetSettledData>(OnSettleBetData);
            router.Subscribe<IJackpotsWinData>(OnJackpotsWinData);
            router.Subscribe<IJackpotWinInfoPush>(OnJackpotWinInfoPush);
            // An empty account id is ignored so a partial player update cannot wipe the stored id
            // used for win calls and for filtering other players' wins.
            router.Subscribe<IPlayer>(player =>
            {
                if (!string.IsNullOrEmpty(player.PlatformAccountId))
                {
                    _platformAccountId = player.PlatformAccountId;
                }
            });
        }

        public event Action<IJackpotGame> JackpotGameRemoved
        {
            add { _manager.JackpotGameRemoved += value; }
            remove { _manager.JackpotGameRemoved -= value; }
        }

        public event Action<ICollection<IJackpotGameTier>> JackpotsUpdated
        {
            add { _manager.JackpotsUpdated += value; }
            remove { _manager.JackpotsUpdated -= value; }
        }

        public event Action TemplateRemoved
        {
            add { _manager.TemplateRemoved += value; }
            remove { _manager.TemplateRemoved -= value; }
        }

        public event Action<IWinInfoNotification> OtherPlayerJackpotWinsReceived;

        public bool TryGetJackpotGame(IGameConfiguration game, out IJackpotGame jackpotGame)
        {
            return _manager.TryGetJackpotGame(game.GameId, out jackpotGame);
        }

        public IJackpotWinCollection UserWins
        {
            get { return _manager.UserWins; }
        }

        public IPromise<IJackpotWinCollectedData> CollectJackpotWin(int uncollectedWinId)
        {
            return _atlas.CollectJackpotWin(uncollectedWinId);
        }

        /// <summary>
        /// Needs CurrentGame set; with no game selected it throws instead of calling the server, so
        /// callers must set CurrentGame when a game starts.
        /// </summary>
        public IPromise<IJackpotsWinData> JackpotsWinCall(int tierPosition, long wager, long token, string session, string gameSignature)
        {
            if (CurrentGame != null)
            {
                return _atlas.JackpotsWinCall(CurrentGame.GameId, _platformAccountId, tierPosition, wager, token, session, gameSignature);
            }

            throw new ArgumentException("Attempting to collect a jackpot win outside of game");
        }

        public IGameConfiguration CurrentGame { get; set; }


        public ICollection<IJackpotGameTier> GetAllTiers()
        {
            return _manager.GetAllTiers();
        }

        private int? GameId
        {
            get
            {
                int? gameId = null;

                if (CurrentGame != null)
                {
                    gameId = CurrentGame.GameId;
                }

                return gameId;
            }
        }

        /// <summary>
        /// Init must come before the win update so the wins can be matched to the templates and
        /// games just loaded.
        /// </summary>
        private void OnInitData(IInitData data)
        {
            _manager.Init(data.JackpotsTemplates, data.GamesConfiguration.Games.Values);
            _manager.Update(data.JackpotsWins);
        }

        private void OnGameUpdate(IGameUpdate data)
        {
            if (data.GamesConfiguration != null)
            {
                _manager.Update(data.GamesConfiguration.Games.Values);
            }

            if (data.JackpotsUpdate != null)
            {
                // The final true versus the false after play is a flag for the manager; it marks
                // this as a general jackpot update rather than one that follows a spin.
                _manager.Update(data.JackpotsUpdate.Jackpots, GameId, true);
            }
        }

        private void OnSettleBetData(IBetSettledData data)
        {
            UpdateAfterPlay(data.JackpotStatuses, data.JackpotWins);
        }

        private void OnJackpotsWinData(IJackpotsWinData data)
        {
            UpdateAfterPlay(data.Jackpots, data.JackpotWins);
        }

        /// <summary>
        /// Results that arrive after play are dropped while no game is current; either collection
        /// may be null and is then skipped.
        /// </summary>
        private void UpdateAfterPlay(IEnumerable<IJackpotStatus> statuses, IEnumerable<IJackpotWin> wins)
        {
            if (CurrentGame != null)
            {
                if (statuses != null)
                {
                    _manager.Update(statuses, GameId, false);
                }

                if (wins != null)
                {
                    _manager.Update(wins);
                }
            }
        }

        private void OnJackpotWinInfoPush(IJackpotWinInfoPush data)
        {
            // The winning jackpot is updated for every push, even ones that raise no notification
            // below.
            _manager.UpdateWinningJackpot(data.Jackpot);

            var handler = OtherPlayerJackpotWinsReceived;

            IJackpotGame game;
            // Notifies only when someone listens, the win belongs to another account, and the
            // win's game is known and uses that template; a win by this player is not reported
            // here.
            if (handler != null && _platformAccountId != data.WinInfo.PlatformAccountId &&
                _manager.TryGetJackpotGame(data.WinInfo.GameId, out game) && game.HasTemplate(data.WinInfo.TemplateId))
            {
                var notification = new WinInfoNotification
                {
                    WinningTier = _manager.GetJackpotTier(data.WinInfo.TemplateId, data.WinInfo.Position),
                    Type = _manager.GetJackpot(data.WinInfo.TemplateId).Template.Type,
                    WinInfo = data.WinInfo,
                    IsLightningLinkJackpot = _manager.IsLightningLinkTemplate(data.WinInfo.TemplateId),
                    IsLightningLinkGame = game.IsLightningLinkGame
                };

                handler(notification);
            }
        }
    }
}
