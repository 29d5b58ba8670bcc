/*
 * Polls the game-update call on a timer for the v2 jackpots service. The interval comes from
 * configuration pushed through the data router and stays -1 until set. StartJackpotUpdate records
 * the game as current on the jackpots service, checks whether it should poll, and then either
 * calls at once or schedules first. ReloadJackpotUpdate and ScheduleReload call each other through
 * a DeferredCall. ClearUpdateCall, run on every start and stop, breaks that loop by dropping the
 * flag and disposing the pending call.
 */
using System;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;
using SelneTia.CyleBex.Infrastructure.Utility;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Jackpots.v2;
using SelneTia.CyleBex.Integration.Routing;

namespace SelneTia.CyleBex.Integration.Game.v2.Impl
{
    class GameUpdateService : IGameUpdateService
    {
        private readonly IAtlasService _atlas;
        private readonly IJackpotsService _jackpots;
        private DeferredCall _updateCall;
        private int _interval = -1;
        private bool _isUpdating;

        public GameUpdateService(IAtlasService atlas, IDataRouterService router, IJackpotsService jackpots)
        {
            _atlas = atlas;
            _jackpots = jackpots;
            router.Subscribe<IConfiguration>(OnConfiguration);
        }

        private void OnConfiguration(IConfiguration data)
        {
            if (data.GameUpdates != null)
            {
                _interval = data.GameUpdates.Interval;
            }
        }

        public void StartJackpotUpdate(IGameConfiguration game = null, bool forceUpdate = true)
        {
            ClearUpdateCall();
            // This is set before the checks, so the jackpots service tracks the game even when
            // polling is skipped, and a null game clears it.
            _jackpots.CurrentGame = game;
            Domains.Jackpots.v2.IJackpotGame jackpotGame;
            // Polling is skipped if the interval is not positive, or the game has no jackpot entry
            // or is single-player (SAP) only.
            if (_interval <= 0
                || (game != null && (!_jackpots.TryGetJackpotGame(game, out jackpotGame) || jackpotGame.IsSinglePlayerGame)))
            {
                return;
            }
            if (forceUpdate)
            {
                ReloadJackpotUpdate(game);
                return;
            }
            // The flag is raised here directly because ScheduleReload does nothing while it is
            // false. The first call then comes after one interval.
            _isUpdating = true;
            ScheduleReload(game);
        }

        private void ReloadJackpotUpdate(IGameConfiguration game)
        {
            _isUpdating = true;
            // A null game sends the call without a game id.
            int? gameId = null;
            if (game != null)
            {
                gameId = game.GameId;
            }
            ((IAtlas)_atlas).GameUpdateCall(gameId: gameId).Finally(() => ScheduleReload(game));
        }

        private void ScheduleReload(IGameConfiguration game)
        {
                // The flag is false after a stop or restart during the call, so a stale completion
                // schedules nothing.
                if (!_isUpdating)
                {
                    return;
                }
                if (_interval <= 0)
                {
                    return;
                }
                _updateCall = new DeferredCall(TimeSpan.FromSeconds(_interval), () =>
                {
                    // This is captured before ClearUpdateCall resets it, and ReloadJackpotUpdate
                    // raises it again for the next round.
                    var updating = _isUpdating;
                    ClearUpdateCall();
                    if (updating)
                    {
                        ReloadJackpotUpdate(game);
                    }
                });
        }

        public void StopJackpotUpdate()
        {
            ClearUpdateCall();
            _jackpots.CurrentGame = null;
        }

        private void ClearUpdateCall()
        {
            _isUpdating = false;
            if (_updateCall == null)
            {
                return;
            }
            _updateCall.Dispose();
            _updateCall = null;
        }

        public int JackpotLoadInterval
        {
            get { return _interval; }
        }
    }
}
