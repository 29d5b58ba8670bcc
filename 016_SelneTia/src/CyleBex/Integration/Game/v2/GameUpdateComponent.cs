/*
 * Unity component for the v2 jackpot polling service, which takes a game configuration rather than
 * an id. Every member passes through to that service. Service obtains it on first use and fills
 * unassigned Atlas, Router and Jackpots fields from the same GameObject. The first instance keeps
 * the service in this class's own static Component, which is separate from the static in the other
 * GameUpdateComponent class, and later instances share it. Awake reads Service so the service is
 * obtained early.
 */
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Jackpots.v2;
using SelneTia.CyleBex.Integration.Game.v2.Impl;
using SelneTia.CyleBex.Integration.Routing;
using UnityEngine;

namespace SelneTia.CyleBex.Integration.Game.v2
{
    [RequireComponent(typeof(DataRouterComponent))]
    [RequireComponent(typeof(AtlasComponent))]
    [RequireComponent(typeof(Jackpots.v2.JackpotsComponent))]
    public class GameUpdateComponent : MonoBehaviour, IGameUpdateService
    {
        private IGameUpdateService _service;

        public AtlasComponent Atlas;
        public DataRouterComponent Router;
        public Jackpots.v2.JackpotsComponent Jackpots;

        public static IGameUpdateService Component { get; private set; }

        public IGameUpdateService Service
        {
            get
            {
                if (_service == null)
                {
                    Atlas = Atlas ?? GetComponent<AtlasComponent>();
                    Router = Router ?? GetComponent<DataRouterComponent>();
                    Jackpots = Jackpots ?? GetComponent<Jackpots.v2.JackpotsComponent>();
                    // Reusing the static keeps one v2 polling loop, however many of these
                    // components exist.
                    if (Component == null)
                    {
                        _service = CoreTechSingleton.GetOrAddSingletonObject(() => new GameUpdateService(Atlas.Service, Router.Service, Jackpots.Service));
                        Component = _service;
                    }
                    else
                    {
                        _service = Component;
                    }
                }
                return _service;
            }
        }

        public void Awake()
        {
            Log.Info(Service, "Initializing Game update service");
        }


        public int JackpotLoadInterval
        {
            get { return Service.JackpotLoadInterval; }
        }

        /// <summary>
        /// With forceUpdate true, a game-update call goes out at once. With false, the first call
        /// waits one full interval.
        /// </summary>
        public void StartJackpotUpdate(IGameConfiguration game = null, bool forceUpdate = true)
        {
            Service.StartJackpotUpdate(game, forceUpdate);
        }

        public void StopJackpotUpdate()
        {
            Service.StopJackpotUpdate();
        }
    }
}
