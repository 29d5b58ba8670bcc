/*
 * Unity component that exposes the jackpot polling service and passes each member through to it.
 * The Service getter builds the service on first use and fills any unassigned Atlas, Router and
 * Jackpots field from components on the same GameObject. The first instance stores the result in
 * the static Component, and every later instance reuses that one service. Awake reads Service so
 * the service is obtained when the component wakes.
 */
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Jackpots;
using SelneTia.CyleBex.Integration.Game.Impl;
using SelneTia.CyleBex.Integration.Routing;
using UnityEngine;

namespace SelneTia.CyleBex.Integration.Game
{
    [RequireComponent(typeof(AtlasComponent))]
    [RequireComponent(typeof(JackpotsComponent))]
    [RequireComponent(typeof(DataRouterComponent))]
    public class GameUpdateComponent : MonoBehaviour, IGameUpdateService
    {
        private IGameUpdateService _service;

        public AtlasComponent Atlas;
        public DataRouterComponent Router;
        public JackpotsComponent Jackpots;

        public static IGameUpdateService Component { get; private set; }

        public IGameUpdateService Service
        {
            get
            {
                if (_service == null)
                {
                    Atlas = Atlas ?? GetComponent<AtlasComponent>();
                    Router = Router ?? GetComponent<DataRouterComponent>();
                    Jackpots = Jackpots ?? GetComponent<JackpotsComponent>();
                    // A non-null static means another instance already obtained the service, and
                    // sharing it keeps a single polling loop for all instances.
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

        public void StartJackpotUpdate(int? gameId = null)
        {
            Service.StartJackpotUpdate(gameId);
        }

        public void StopJackpotUpdate()
        {
            Service.StopJackpotUpdate();
        }
    }
}
