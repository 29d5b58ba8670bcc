/*
 * Keeps the client's jackpot state in a JackpotManager that is fed by data-router messages, and
 * sends win and collect calls through Atlas. The two-argument constructor subscribes every router
 * handler. The four-argument one chains to it, replaces the manager, turns manager removals into
 * TemplateRemoved and follows the user service's player. CurrentGame, set from outside, scopes
 * status updates to its game and gates after-play updates and win calls. The platform account id
 * comes from player data. It is used both as the user id in win calls and to leave the player's
 * own wins out of other-player notifications.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Assets;
using SelneTia.CyleBex.Domains.Jackpots;
using SelneTia.CyleBex.Domains.Jackpots.v2;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Routing;
using SelneTia.CyleBex.Integration.User;

namespace SelneTia.CyleBex.Integration.Jackpots.v2.Impl
{
    public class JackpotsService : IJackpotsService
    {
        /// <summary>
        /// This client is used only for the collect and win calls. All jackpot state comes through
        /// the router subscriptions instead.
        /// </summary>
        private readonly IAtlasService _atlas;
        /// <summary>
        /// This default manager is used by the two-argument form. The four-argument constructor
        /// replaces it after the chained constructor has run.
        /// </summary>
        private JackpotManager _manager = new JackpotManager();

        /// <summary>
        /// Holds the last non-empty platform account id seen. It is null until player data arrives,
        /// and a later message with an empty id leaves it unchanged.
        /// </summary>
        private string _platformAccountId;

        /// <summary>
        /// The context's form: the state is kept in the manager given, and the player is the user
        /// service's.
        /// </summary>
        public JackpotsService(JackpotManager manager, IAtlasService atlas, IDataRouterService router, IUserService user)
            : this(atlas, router)
        {
            // The router handlers subscribed by the chained constructor are methods that read this
            // field when they run, so they work on the manager given here.
            _manager = manager;
            // The removed jackpot is discarded and only a parameterless TemplateRemoved is raised.
            // This wiring exists only in this constructor, so the two-argument form never raises
            // that event.
            _manager.JackpotRemoved += jackpot =>
            {
                if (TemplateRemoved != null)
                    TemplateRemoved();
            };
            // A null player, or one with an empty id, keeps the previously stored id.
            user.UserChanged += player =>
            {
                if (player != null && !string.IsNullOrEmpty(player.PlatformAccountId))
                    _platformAccountId = player.PlatformAccountId;
            };
        }

        public JackpotsService(IAtlasService atlas, IDataRouterService router)
        {
            _atlas = atlas;
            // The starting share of a new tier's value comes with the jackpot configuration.
            router.Subscribe<IJackpotConfiguration>(configuration => JackpotInitialAmountPercents = configuration.InitialAmountPercents);

            // Init, game, bet-settled, win and win-push messages all arrive through the router.
            // The handlers below turn each of them into manager calls.
            router.Subscribe<IInitData>(OnInitData);
            router.Subscribe<IGameUpdate>(OnGameUpdate);
            router.Subscribe<IBetSettledData>(OnSettleBetData);
            router.Subscribe<IJackpotsWinData>(OnJackpotsWinData);
            router.Subscribe<IJackpotWinInfoPush>(OnJackpotWinInfoPush);
            // This router path checks only the id and not the player itself, unlike the
            // UserChanged handler above.
            router.Subscribe<IPlayer>(player =>
            {
                if (!string.IsNullOrEmpty(player.PlatformAccountId))
                {
                    _platformAccountId = player.PlatformAccountId;
                }
            });
        }

        /// <summary>
        /// Handlers go onto the manager that is current when they subscribe. JackpotsUpdated below
        /// works the same way.
        /// </summary>
        public event Action<IJackpotGame> JackpotGameRemoved
        {
            add { _manager.JackpotGameRemoved += value; }
            remove { _manager.JackpotGameRemoved -= value; }
        }

        public event Action<ICollection<ITier>> JackpotsUpdated
        {
            add { _manager.JackpotsUpdated += value; }
            remove { _manager.JackpotsUpdated -= value; }
        }

        /// <summary>
        /// Raised when the manager drops a jackpot whose template the server no longer sends.
        /// </summary>
        public event Action TemplateRemoved;

        /// <summary>
        /// Stays 0 until a jackpot configuration message has arrived.
        /// </summary>
        public int JackpotInitialAmountPercents { get; private set; }

        /// <summary>
        /// The assets of the won jackpot's template, or null when it has none.
        /// </summary>
        public IAssetPackManifest GetAssetPackManifest(IJackpotWin win)
        {
            return _manager.AssetsProvider.GetAssetPackManifest(win.TemplateId);
        }

        public event Action<IWinInfoNotification> OtherPlayerJackpotWinsReceived;

        /// <summary>
        /// Only the configuration's GameId is used for the lookup.
        /// </summary>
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
        /// Needs CurrentGame to be set, otherwise it throws ArgumentException. The game id comes
        /// from CurrentGame, and the user id is the tracked platform account id, which is null
        /// until player data has arrived.
        /// </summary>
        public IPromise<IJackpotsWinData> JackpotsWinCall(int tierPosition, long wager, long token, string session, string gameSignature)
        {
            if (CurrentGame != null)
            {
                return _atlas.JackpotsWinCall(CurrentGame.GameId, _platformAccountId, tierPosition, wager, token, session, gameSignature);
            }

            throw new ArgumentException("Attempting to collect a jackpot win outside of game");
        }

        /// <summary>
        /// Set from outside, for example through the component. It feeds GameId and the checks in
        /// the win call and in UpdateAfterPlay.
        /// </summary>
        public IGameConfiguration CurrentGame { get; set; }


        public ICollection<ITier> GetAllTiers()
        {
            return _manager.GetAllTiers();
        }

        /// <summary>
        /// Evaluates to null whenever no game is current. The status update in OnGameUpdate then
        /// receives a null game id.
        /// </summary>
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
        /// Templates and game configurations are passed to Init first, and the server's existing
        /// wins are applied afterwards.
        /// </summary>
        private void OnInitData(IInitData data)
        {
            _manager.Init(data.JackpotsTemplates, data.GamesConfiguration.Games.Values);
            _manager.Update(data.JackpotsWins);
        }

        private void OnGameUpdate(IGameUpdate data)
        {
            // Game configurations are optional in a game update. When they are absent, the known
            // games are left as they are.
            if (data.GamesConfiguration != null)
            {
                _manager.Update(data.GamesConfiguration.Games.Values);
            }

            // A reply without jackpots still reads as an (empty) update: only one that carries
            // jackpot statuses updates them, else every jackpot would be dropped.
            if (data.JackpotsUpdate != null && data.JackpotsUpdate.Jackpots.Any())
            {
                _manager.Update(data.JackpotsUpdate.Jackpots, GameId, true);
            }
        }

        /// <summary>
        /// Bet settlement and win replies take the same path. Each supplies its own status and win
        /// collections.
        /// </summary>
        private void OnSettleBetData(IBetSettledData data)
        {
            UpdateAfterPlay(data.JackpotStatuses, data.JackpotWins);
        }

        private void OnJackpotsWinData(IJackpotsWinData data)
        {
            UpdateAfterPlay(data.Jackpots, data.JackpotWins);
        }

        /// <summary>
        /// Outside a game, both statuses and wins are ignored entirely. Inside a game, a null
        /// collection skips only that part.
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

        /// <summary>
        /// The winning jackpot is always updated in the manager, even when no notification follows.
        /// </summary>
        private void OnJackpotWinInfoPush(IJackpotWinInfoPush data)
        {
            _manager.UpdateWinningJackpot(data.Jackpot);

            // The handler is copied to a local so the null check and the call use the same
            // delegate.
            var handler = OtherPlayerJackpotWinsReceived;

            IJackpotGame game;
            // A notification goes out only when someone listens, the winner's platform account id
            // differs from ours, and the game is known and holds the won template. While our id is
            // still null, a win with any non-null id passes the id check.
            if (handler != null && _platformAccountId != data.WinInfo.PlatformAccountId &&
                _manager.TryGetJackpotGame(data.WinInfo.GameId, out game) && game.HasTemplate(data.WinInfo.TemplateId))
            {
                // The tier and type are looked up by template id and position. WinningTier comes
                // from the manager directly, and Tier from the jackpot's own tier list.
                var notification = new WinInfoNotification
                {
                    WinningTier = _manager.GetJackpotTier(data.WinInfo.TemplateId, data.WinInfo.Position),
                    Tier = _manager.GetJackpot(data.WinInfo.TemplateId).GetTier(data.WinInfo.Position),
                    Type = _manager.GetJackpot(data.WinInfo.TemplateId).Template.Type,
                    WinInfo = data.WinInfo,
                    IsLightningLinkJackpot = _manager.IsLightningLinkJackpot(data.WinInfo.TemplateId),
                    IsLightningLinkGame = game.IsLightningLinkGame
                };

                handler(notification);
            }
        }
    }
}
