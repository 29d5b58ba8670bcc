/*
 * Exposes the jackpots interface as a Unity component that forwards each member to a lazily
 * obtained service. The Service getter fills in the Atlas and router fields from the same
 * GameObject when they are unset. It then asks CoreTechSingleton for the service, with a factory
 * that calls the two-argument JackpotsService constructor. A service built by that factory never
 * raises TemplateRemoved, since only the four-argument constructor wires that event. Each instance
 * caches what it receives. Awake reads Service so the object exists once Unity wakes the
 * component.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Assets;
using SelneTia.CyleBex.Domains.Jackpots;
using SelneTia.CyleBex.Domains.Jackpots.v2;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Jackpots.v2.Impl;
using SelneTia.CyleBex.Integration.Routing;
using UnityEngine;

namespace SelneTia.CyleBex.Integration.Jackpots.v2
{
    [RequireComponent(typeof(AtlasComponent))]
    [RequireComponent(typeof(DataRouterComponent))]
    public class JackpotsComponent : MonoBehaviour, IJackpotsService
    {
        private IJackpotsService _service;
        public AtlasComponent Atlas;
        public DataRouterComponent Routers;

        /// <summary>
        /// Resolves only once per instance. The factory needs the sibling services, so both fields
        /// are filled in first.
        /// </summary>
        public IJackpotsService Service
        {
            get
            {
                if (_service == null)
                {
                    Atlas = Atlas ?? GetComponent<AtlasComponent>();
                    Routers = Routers ?? GetComponent<DataRouterComponent>();

                    _service =
                        CoreTechSingleton.GetOrAddSingletonObject(
                            () => new JackpotsService(Atlas.Service, Routers.Service));
                }
                return _service;
            }
        }

        /// <summary>
        /// Reading Service forces the lazy creation at wake time. The service is also the log
        /// call's source argument.
        /// </summary>
        public void Awake()
        {
            Log.Info(Service, "Initializing Jackpots service");
        }


        /// <summary>
        /// Handlers are added to and removed from the service directly. The service in turn passes
        /// them to its manager for the manager-backed events.
        /// </summary>
        public event Action<IJackpotGame> JackpotGameRemoved
        {
            add { Service.JackpotGameRemoved += value; }
            remove { Service.JackpotGameRemoved -= value; }
        }

        public event Action TemplateRemoved
        {
            add { Service.TemplateRemoved += value; }
            remove { Service.TemplateRemoved -= value; }
        }

        public event Action<ICollection<ITier>> JackpotsUpdated
        {
            add { Service.JackpotsUpdated += value; }
            remove { Service.JackpotsUpdated -= value; }
        }

        public event Action<IWinInfoNotification> OtherPlayerJackpotWinsReceived
        {
            add { Service.OtherPlayerJackpotWinsReceived += value; }
            remove { Service.OtherPlayerJackpotWinsReceived -= value; }
        }

        /// <summary>
        /// Setting this writes straight to the service's CurrentGame. That value decides whether
        /// play updates are applied and whether JackpotsWinCall throws.
        /// </summary>
        public IGameConfiguration CurrentGame
        {
            get { return Service.CurrentGame; }
            set { Service.CurrentGame = value; }
        }

        public bool TryGetJackpotGame(IGameConfiguration game, out IJackpotGame jackpotGame)
        {
            return Service.TryGetJackpotGame(game, out jackpotGame);
        }

        /// <summary>
        /// Read-only here. Its value stays 0 until the service receives a jackpot configuration.
        /// </summary>
        public int JackpotInitialAmountPercents
        {
            get { return Service.JackpotInitialAmountPercents; }
        }

        public IAssetPackManifest GetAssetPackManifest(IJackpotWin win)
        {
            return Service.GetAssetPackManifest(win);
        }

        public ICollection<ITier> GetAllTiers()
        {
            return Service.GetAllTiers();
        }

        public IJackpotWinCollection UserWins
        {
            get { return Service.UserWins; }
        }

        public IPromise<IJackpotWinCollectedData> CollectJackpotWin(int uncollectedWinId)
        {
            return Service.CollectJackpotWin(uncollectedWinId);
        }

        /// <summary>
        /// Throws ArgumentException when no current game is set, because the service reads the game
        /// id from CurrentGame.
        /// </summary>
        public IPromise<IJackpotsWinData> JackpotsWinCall(int tierPosition, long wager, long token, string session, string gameSignature)
        {
            return Service.JackpotsWinCall(tierPosition, wager, token, session, gameSignature);
        }
    }
}
