/*
 * Keeps the tournament model in step with the server in two ways: polling on a period that depends
 * on whether a game is open, and routing pushed data to a state object. Init data from the router
 * picks that state. A RunningState forwards init, updates, wins and contributions to the
 * tournaments manager, a TestState ignores them, and no state is set when tournaments are off.
 * Changing the state moves the router subscriptions over to the new one. When a tournament enters
 * its grace period, a one-off refetch of its template is scheduled after a random delay. Reads and
 * events go straight through to the manager.
 */
namespace SelneTia.CyleBex.Integration.Tournaments.Impl
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Core.Logging;
    using Core.Promises;
    using Core.Types;
    using DataContracts;
    using DataContracts.Tournaments;
    using Domains.Tournaments;
    using Faye;
    using Infrastructure.Networking.AtlasClient.Request;
    using Atlas;
    using Routing;
    using Session.Impl;
    using User;
    using Random = System.Random;
    using Reachability;

    /// <summary>
    /// Polling comes from PeriodicUpdater, with CallDelegate supplying each call. StartUpdating
    /// reads the update intervals from _configuration, so it needs OnInit to have run with
    /// tournament settings present.
    /// </summary>
    internal class TournamentsService : PeriodicUpdater, ITournamentsService
    {
        /// <summary>
        /// Shared polling request sent on every tick. StartUpdating sets its TemplateIds: null in
        /// the lobby, the game's template ids inside a game.
        /// </summary>
        private readonly TournamentUpdateRequest _request;
        private readonly ITournamentsManager _model;

        private readonly IAtlasService _atlas;
        private readonly IDataRouterService _router;
        private readonly IUserService _user;
        private readonly IFayeService _faye;

        /// <summary>
        /// Exclusive upper bound for the grace-period refetch delay. Random.Next(2000) yields 0 to
        /// 1999 ms.
        /// </summary>
        readonly int MAX_DELAY_MILLISECONDS = 2000;
        private Random _rng;
        private ITournamentSettings _configuration;
        /// <summary>
        /// Id of the game whose templates are being polled, or null in lobby mode. StartUpdating
        /// compares against it to skip needless restarts.
        /// </summary>
        private int? _currentGame;
        /// <summary>
        /// Written only by the State setter, so the router subscriptions always belong to the
        /// object held here.
        /// </summary>
        private IState _state;

        public TournamentsService(ITournamentsManager model,
            IAtlasService atlas, 
            IDataRouterService router,
            Session.IUpdateController controller,
            IUserService user, 
            INetworkReachability networkReachability,
            IFayeService faye) 
            : base(controller, networkReachability, faye)
        {
            // Fails at construction rather than on the first routed message or poll.
            // networkReachability and faye go straight to the base.
            if (model == null) throw new ArgumentNullException("model");
            if (atlas == null) throw new ArgumentNullException("atlas");
            if (router == null) throw new ArgumentNullException("router");
            if (controller == null) throw new ArgumentNullException("controller");
            if (user == null) throw new ArgumentNullException("user");

            _model = model;
            _atlas = atlas;
            _router = router;
            _user = user;

            _request = new TournamentUpdateRequest();

            _rng = new Random();

            // Until init data arrives there is no state, so no tournament data is subscribed.
            _router.Subscribe<IInitData>(OnInit);

            // Every tournament the model adds gets a state-change hook; see HandleNewTournaments.
            _model.TournamentsAdded += HandleNewTournaments;
        }

        private void OnInit(IInitData data)
        {
            _configuration = data.Settings.TournamentSettings;

            // Tournaments run only when settings exist and are Enabled. Otherwise State becomes
            // null, which unsubscribes the data handlers.
            if (_configuration != null && _configuration.Enabled)
            {
                // Because the setter keeps an existing state with the same Name, a repeated init
                // in the same mode keeps the first object and only calls Init on it again.
                State = (_configuration.TestMode) ? (IState)new TestState() : new RunningState(_model, _user);
                State.Init(data);

                // Wins bundled in the init data go to the state directly, not through the router.
                if (data.TournamentWins != null)
                {
                    State.OnWins(data.TournamentWins);
                }
            }
            else
            {
                State = null;
            }
        }

        /// <summary>
        /// Hooks each newly added tournament so that reaching its grace period (its end) triggers a
        /// one-off refetch of that single template, wins included.
        /// </summary>
        private void HandleNewTournaments(IEnumerable<ITournament> tournaments)
        {
            foreach (var tournament in tournaments)
            {
                tournament.StateChanged += (state) =>
                {
                    // The id is looked up from the model each time the event fires, not captured
                    // when the hook is added.
                    int id = _model.GetId(tournament);
                    Log.Debug(this, "Tournament {0} changed state to {1}", id, state.AsString());

                    if (state == TournamentState.Grace)
                    {
                        // Spreads the refetches of tournaments that reach grace together over 0 to
                        // 1999 ms.
                        var delay = TimeSpan.FromMilliseconds(_rng.Next(MAX_DELAY_MILLISECONDS));

                        // A fresh request per event, so the shared polling _request is not
                        // touched.
                        var request = new TournamentUpdateRequest
                        {
                            TemplateIds = new List<int> { id },
                            IncludeWins = true
                        };

                        // Only the entry for this id is merged, via UpdateSingle. A failure goes
                        // to the Atlas service's error handler, since no caller waits on this.
                        controller.ScheduleOnce(delay, () =>
                            _atlas.TournamentUpdateCall(request)
                                .Then(update => { _model.UpdateSingle(update.Tournaments, id); })
                                .Fail(_atlas.OnError)
                        );
                    }
                };
            }
        }

        /// <summary>
        /// The returned promise resolves only after the server accepts the collection and the win
        /// has been consumed locally. A server failure is passed on through ReportFail and leaves
        /// the local win in place.
        /// </summary>
        public IPromise CollectWin(ITournamentWin win)
        {
            var outcome = new Promise();

            _atlas.CollectTournamentWin(win.TournamentWinId)
                .Then(data =>
                {
                    // The result of TryConsume is ignored, so a win that is already gone locally
                    // still resolves the promise.
                    _model.WinCollection.TryConsume(win);
                    outcome.Dispatch();
                })
                .Fail(outcome.ReportFail);

            return outcome;
        }

        /// <summary>
        /// Binds each routed tournament message type to the current state's handler. It needs
        /// _state to be non-null, which the State setter checks before calling it.
        /// </summary>
        private void AddSubscribers()
        {
            _router.Subscribe<IGamesConfiguration>(_state.OnGamesConfigurationUpdate);
            _router.Subscribe<ITournamentUpdate>(_state.OnTournamentsUpdate);
            _router.Subscribe<IEnumerable<ITournamentWin>>(_state.OnWins);
            _router.Subscribe<ITournamentWin>(_state.OnTournamentWin);
            _router.Subscribe<ITournamentContributionResultPush>(_state.OnContribution);
        }

        private void RemoveSubscribers()
        {
            // The same method groups as in AddSubscribers are used, on the same _state, so the
            // router is asked to remove the very handlers it was given.
            if (_state == null) return;

            _router.Unsubscribe<IGamesConfiguration>(_state.OnGamesConfigurationUpdate);
            _router.Unsubscribe<ITournamentUpdate>(_state.OnTournamentsUpdate);
            _router.Unsubscribe<IEnumerable<ITournamentWin>>(_state.OnWins);
            _router.Unsubscribe<ITournamentWin>(_state.OnTournamentWin);
            _router.Unsubscribe<ITournamentContributionResultPush>(_state.OnContribution);
        }

        protected override void Dispose(bool disposing)
        {
            // Base disposal runs first. When disposing is false, the router and model are left
            // alone.
            base.Dispose(disposing);

            if (!disposing) return;

            RemoveSubscribers();
            _router.Unsubscribe<IInitData>(OnInit);
            _model.TournamentsAdded -= HandleNewTournaments;
        }

        private IState State
        {
            get { return _state; }
            set
            {
                // A matching Name means the same mode, so the current object and its subscriptions
                // are kept. For example, two inits in RUNNING mode keep the first RunningState.
                if (_state != null && value != null && _state.Name == value.Name) return;
                // Must run while _state still points at the old state; otherwise the old handlers
                // would stay registered.
                if (_state != null) { RemoveSubscribers(); }
                _state = value;
                if (_state != null) { AddSubscribers(); }
            }
        }

        public override void StartUpdating(IGameConfiguration game = null, bool startImmediately = true)
        {
            // Skips the call when polling is already running and the mode is unchanged: lobby to
            // lobby, or the same game id again. For example, if polling game 7, a call with game 7
            // returns here, while a call with null switches to the lobby.
            if (Handle.HasValue &&
                (!(_currentGame.HasValue || game != null) || (game != null && game.GameId == _currentGame))) return;

            if (game == null)
            {
                // Lobby mode polls every template, with TemplateIds null, at the lobby interval.
                Period = _configuration.UpdateIntervalLobby;
                _request.TemplateIds = null;
                _currentGame = null;
            }
            else
            {
                // Game mode narrows the request to the game's tournament templates and uses the
                // game interval.
                Period = _configuration.UpdateIntervalGame;
                _request.TemplateIds = game.TournamentsTemplateId;
                _currentGame = game.GameId;
            }

            // Stops the current loop so the base restarts with the new Period and request.
            StopUpdating();
            base.StartUpdating(game, startImmediately);
        }

        protected override IBasePromise CallDelegate()
        {
            // Sends the shared _request, so changes made by StartUpdating apply from the next
            // tick.
            return _atlas.TournamentUpdateCall(_request);
        }

        public IPromise<ITournamentUpdate> UpdateOnce(TournamentUpdateRequest request)
        {
            // Runs a single call on the controller with the caller's own request and passes the
            // result or failure to the returned promise. Nothing here writes it to the model.
            var outcome = new Promise<ITournamentUpdate>();

            controller.ScheduleOnce(() =>
                _atlas.TournamentUpdateCall(request)
                .Then(outcome.Dispatch)
                .Fail(outcome.ReportFail)
            );

            return outcome;
        }

        public IEnumerator<ITournament> GetEnumerator()
        {
            // Enumerating the service enumerates the manager's tournaments.
            return _model.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerable<ITournament> GetQualifiedTournamentsForGame(IGameConfiguration game)
        {
            return _model.GetQualifiedTournamentsForGame(game);
        }

        public long GetHighestPotForGame(IGameConfiguration game)
        {
            return _model.GetHighestPotForGame(game);
        }

        public long GetHighestPot()
        {
            return _model.GetHighestPot();
        }

        public IEnumerable<ITournament> QualifiedTournaments
        {
            get { return _model.QualifiedTournaments; }
        }

        public IEnumerable<ITournamentWin> TournamentWins
        {
            get { return _model.TournamentWins; }
        }

        public event Action<IEnumerable<ITournament>> TournamentsRemoved
        {
            // Handlers are attached to the manager's event itself, so removal needs the same
            // delegate that was added.
            add { _model.TournamentsRemoved += value; }
            remove { _model.TournamentsRemoved -= value; }
        }

        public event Action<IEnumerable<ITournament>> TournamentsAdded
        {
            add { _model.TournamentsAdded += value; }
            remove { _model.TournamentsAdded -= value; }
        }

        public event Action<IEnumerable<ITournament>> Updated
        {
            add { _model.Updated += value; }
            remove { _model.Updated -= value; }
        }

        public event Action<IEnumerable<ITournamentWin>> WinsAdded
        {
            add { _model.WinsAdded += value; }
            remove { _model.WinsAdded -= value; }
        }

        /// <summary>
        /// Per-mode handling of init and routed tournament data. Name decides whether the State
        /// setter swaps instances.
        /// </summary>
        private interface IState
        {
            string Name { get; }

            void Init(IInitData initData);

            void OnTournamentsUpdate(ITournamentUpdate update);

            void OnGamesConfigurationUpdate(IGamesConfiguration gameConfig);

            void OnWins(IEnumerable<ITournamentWin> wins);

            void OnTournamentWin(ITournamentWin win);

            void OnContribution(ITournamentContributionResultPush push);
        }

        private class RunningState : IState
        {
            private const string InternalName = "RUNNING";
            private readonly ITournamentsManager _manager;
            private readonly IUserService _player;

            public RunningState(ITournamentsManager manager, IUserService user)
            {
                _manager = manager;
                _player = user;
            }

            public string Name
            {
                get { return InternalName; }
            }

            public void Init(IInitData initData)
            {
                // Seeds the manager with the templates and games configuration from the init data,
                // plus the user's current Player.
                _manager.Init(initData.TournamentTemplates, initData.GamesConfiguration, _player.Player);
            }

            public void OnTournamentsUpdate(ITournamentUpdate update)
            {
                // A null update is dropped.
                if (update == null) return;

                _manager.Update(update.Tournaments);
            }

            public void OnGamesConfigurationUpdate(IGamesConfiguration gameConfig)
            {
                _manager.Update(gameConfig);
            }

            public void OnWins(IEnumerable<ITournamentWin> wins)
            {
                _manager.WinCollection.AddAll(wins);
            }

            public void OnTournamentWin(ITournamentWin win)
            {
                _manager.WinCollection.TryAdd(win);
            }

            public void OnContribution(ITournamentContributionResultPush push)
            {
                // Pushes missing the push itself, its template ids or its tournaments are dropped.
                if (push == null || push.TemplateIds == null || push.Tournaments == null) return;

                // A push for another account is dropped. The check is skipped when the push
                // carries no account id or no player is loaded.
                if (push.PlatformAccountId != null &&
                    _player.Player != null &&
                    push.PlatformAccountId != _player.PlatformAccountId) return;

                // Copied to a list so the sequence is read once for both the emptiness check and
                // First.
                List<int> templateIds = EnumerableToListExtension.ToList(push.TemplateIds);

                if (!templateIds.Any()) return;

                // Only the first template id is used. For example, TemplateIds [12, 15] leads to
                // UpdateGroups(12, tournaments).
                _manager.UpdateGroups(templateIds.First(), push.Tournaments);
            }
        }

        /// <summary>
        /// Every handler is empty, so in test mode routed tournaments, wins and contributions
        /// change nothing.
        /// </summary>
        private class TestState : IState
        {
            private const string InternalName = "TEST";

            public TestState()
            {
            }

            public string Name
            {
                get { return InternalName; }
            }

            public void Init(IInitData initData)
            {
            }

            public void OnTournamentsUpdate(ITournamentUpdate update)
            {
            }

            public void OnGamesConfigurationUpdate(IGamesConfiguration gameConfig)
            {
            }

            public void OnWins(IEnumerable<ITournamentWin> wins)
            {
            }

            public void OnTournamentWin(ITournamentWin win)
            {
            }

            public void OnContribution(ITournamentContributionResultPush push)
            {
            }
        }
    }
}
