/*
 * Session service that sends its server calls through the shared update controller and runs a
 * recurring game-update poll that requests jackpots. Init drops every scheduled job before
 * queueing the init call, and UpdateOnce queues a single update. ScheduleGameUpdate registers an
 * extra recurring poll and returns its handle to the caller. The poll interval comes from
 * game-update configuration pushed through the router, and StartUpdating sets which game the base
 * class's periodic call asks about.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl;
using SelneTia.CyleBex.Integration.Faye;
using SelneTia.CyleBex.Integration.Reachability;
using SelneTia.CyleBex.Integration.Routing;
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Infrastructure.Device;

namespace SelneTia.CyleBex.Integration.Session.Impl
{
    internal class UserSessionService : PeriodicUpdater, IUserSessionService
    {
        private readonly IAtlasService _atlas;
        private readonly GameUpdateRequest _request;
        private readonly IDataRouterService _router;
        private readonly IDeviceDataProvider _deviceDataProvider;

        public UserSessionService(
            IAtlasService atlas,
            IDataRouterService router,
            IUpdateController updateController,
            INetworkReachability networkReachability,
            IFayeService faye,
            IDeviceDataProvider deviceDataProvider
            ):
            base(updateController, networkReachability, faye)
        {
            _atlas = atlas;
            // This request object is reused by every periodic call; only GameId changes, in
            // StartUpdating.
            _request = new GameUpdateRequest
            {
                Jackpots = true,
            };
            _router = router;
            _deviceDataProvider = deviceDataProvider;

            // Interval is in seconds: 15 gives a 15-second period and reschedules a running poll.
            // A null configuration stops polling.
            _router.Subscribe<IGameUpdateConfiguration>(cfg =>
            {
                if (cfg != null)
                    Period = TimeSpan.FromSeconds(cfg.Interval);
                else
                    StopUpdating();
            });
        }

        public IPromise<IInitData> Init(
            EnvironmentType environment,
            string host,
            InstallRequest request = null,
            string apiToken = null,
            bool supportReinstall = false,
            IDictionary<string, string> payload = null)
        {
            var outcome = new Promise<IInitData>();

            // Every queued job and timer is dropped first, so the init call waits behind nothing
            // but a call already running.
            controller.UnscheduleAll();

            // The controller receives the chained promise, so its queue moves on only after the
            // init call settles.
            controller.ScheduleOnce(() =>
                _atlas.Init(environment, host, request, apiToken, supportReinstall, payload
                )
                .Then(outcome.Dispatch)
                .Fail(outcome.ReportFail));

            return outcome;
        }

        public IPromise<IGameUpdate> UpdateOnce(GameUpdateRequest request)
        {
            var outcome = new Promise<IGameUpdate>();

            // Uses the caller's request, not the shared periodic one.
            controller.ScheduleOnce(() => _atlas.GameUpdateCall(request)
                .Then(outcome.Dispatch)
                .Fail(outcome.ReportFail));

            return outcome;
        }

        public uint ScheduleGameUpdate(TimeSpan period, GameUpdateRequest request, bool startImmediately = true)
        {
            // This poll is separate from the base Handle; only Unschedule with the returned handle
            // cancels it, not StopUpdating.
            return controller.Schedule(period, () => _atlas.GameUpdateCall(request), startImmediately);
        }

        public override void StartUpdating(IGameConfiguration game, bool startImmediately = true)
        {
            // A null game clears GameId, so the poll is not tied to any game.
            if (game == null)
                _request.GameId = null;
            else
                _request.GameId = game.GameId;

            base.StartUpdating(game, startImmediately);
        }

        protected override IBasePromise CallDelegate()
        {
            return _atlas.GameUpdateCall(_request);
        }
    }
}
