/*
 * Repeatedly sends the game-update call through the atlas service, spaced by an interval in
 * seconds taken from configuration pushed through the data router. Until such configuration
 * arrives, the interval stays -1 and polling never starts. Each finished call schedules the next
 * one through a DeferredCall. ClearUpdateCall, run by every start and stop, drops the flag and
 * disposes any pending call, which ends the chain.
 */
using System;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;
using SelneTia.CyleBex.Infrastructure.Utility;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Jackpots;
using SelneTia.CyleBex.Integration.Routing;

namespace SelneTia.CyleBex.Integration.Game.Impl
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

        public void StartJackpotUpdate(int? gameId = null)
        {
            ClearUpdateCall();
            // Nothing is polled without a positive interval, or when a given game has no jackpots
            // or all of them are SAPs. A null gameId skips both game checks.
            if (_interval <= 0
                || (gameId != null && (!_jackpots.HasJackpots(gameId.Value) || _jackpots.AllSaps(gameId.Value))))
            {
                return;
            }
            if (gameId != null)
            {
                _jackpots.StartGame(gameId.Value);
            }
            ReloadJackpotUpdate(gameId);
        }

        private void ReloadJackpotUpdate(int? gameId)
        {
            _isUpdating = true;
            ((IAtlas)_atlas).GameUpdateCall(gameId: gameId).Finally(() =>
            {
                // A stop or restart while the call was in flight cleared the flag, so this stale
                // completion must not schedule another round.
                if (!_isUpdating)
                {
                    return;
                }
                if (_interval <= 0)
                {
                    return;
                }
                // The wait starts after the call finishes. With an interval of 30, a call taking 2
                // seconds puts rounds about 32 seconds apart.
                _updateCall = new DeferredCall(TimeSpan.FromSeconds(_interval), () =>
                {
                    // This is read before ClearUpdateCall resets it, and ReloadJackpotUpdate
                    // raises it again for the next round.
                    var updating = _isUpdating;
                    ClearUpdateCall();
                    if (updating)
                    {
                        ReloadJackpotUpdate(gameId);
                    }
                });
            });
        }

        public void StopJackpotUpdate()
        {
            ClearUpdateCall();
            _jackpots.StopGame();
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
