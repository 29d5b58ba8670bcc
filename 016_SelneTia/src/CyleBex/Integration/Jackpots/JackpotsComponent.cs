/*
 * Exposes the jackpots interface as a Unity component by forwarding every member to one service
 * object that is created lazily. The Service getter first fills in the Atlas and router fields
 * from the same GameObject when they are unset. The first instance builds the service through
 * CoreTechSingleton and publishes it in the static Component; later instances reuse that object,
 * so all components share one service with its state and event subscribers. Awake reads Service so
 * the object exists once Unity wakes the component. The Debug methods push data straight into the
 * handlers of the concrete service.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domain.Jackpots;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Jackpots.Impl;
using SelneTia.CyleBex.Integration.Routing;
using UnityEngine;

namespace SelneTia.CyleBex.Integration.Jackpots
{
    /// <summary>
    /// These attributes make Unity add the router and Atlas components to the GameObject, so the
    /// GetComponent fallbacks in Service have something to find.
    /// </summary>
    [RequireComponent(typeof(DataRouterComponent))]
    [RequireComponent(typeof(AtlasComponent))]
    public class JackpotsComponent : MonoBehaviour, IJackpotsService
    {
        /// <summary>
        /// This is the per-instance cache of the shared service. It stays null until Service is
        /// first read, and from then on every member below goes through it.
        /// </summary>
        private IJackpotsService _service;
        /// <summary>
        /// Atlas and Routers can be assigned in the inspector. When they are left null, Service
        /// takes them from the same GameObject the first time it runs.
        /// </summary>
        public AtlasComponent Atlas;
        public DataRouterComponent Routers;

        /// <summary>
        /// Static and shared by all instances: the first component to build the service sets it,
        /// and every later component adopts it rather than building its own.
        /// </summary>
        public static IJackpotsService Component { get; private set; }

        public IJackpotsService Service
        {
            get
            {
                // The setup runs only once per instance. After it, the getter just returns the
                // cached object.
                if (_service == null)
                {
                    Atlas = Atlas ?? GetComponent<AtlasComponent>();
                    Routers = Routers ?? GetComponent<DataRouterComponent>();

                    // A null Component means this is the first instance to resolve a service, so
                    // it asks CoreTechSingleton for one and then publishes the result for other
                    // instances.
                    if (Component == null)
                    {
                        // The factory builds the service from the Atlas service and the router
                        // service. Both sibling components must already be resolved, which the two
                        // lines above ensure.
                        _service =
                            CoreTechSingleton.GetOrAddSingletonObject(() => new JackpotsService(
                                Atlas.Service,
                                Routers.Service));
                        Component = _service;
                    }
                    else
                    {
                        // A later instance takes the published service. Any instance then reads
                        // and changes the same state.
                        _service = Component;
                    }
                }
                return _service;
            }
        }

        /// <summary>
        /// Reading Service here forces the lazy creation at wake time rather than at the first
        /// call. The service is also passed as the log call's source argument.
        /// </summary>
        public void Awake()
        {
            Log.Info(Service, "Initializing Jackpots service");
        }

        /// <summary>
        /// The event accessors add and remove handlers on the shared service itself, so a handler
        /// added through one component can be removed through another.
        /// </summary>
        public event EventHandler JackpotsUpdated
        {
            add { Service.JackpotsUpdated += value; }
            remove { Service.JackpotsUpdated -= value; }
        }

        public event EventHandler<JackpotEventArgs> JackpotDisabled
        {
            add { Service.JackpotDisabled += value; }
            remove { Service.JackpotDisabled -= value; }
        }

        public event EventHandler WinsUpdated
        {
            add { Service.WinsUpdated += value; }
            remove { Service.WinsUpdated -= value; }
        }

        public event EventHandler<JackpotWinInfoEventArgs> WinInfoReceived
        {
            add { Service.WinInfoReceived += value; }
            remove { Service.WinInfoReceived -= value; }
        }

        /// <summary>
        /// This and the methods below are pure pass-throughs. Results, exceptions and promise
        /// behaviour are whatever the shared service produces.
        /// </summary>
        public IPromise<IJackpotWinCollectedData> CollectJackpotWin(int uncollectedWinId)
        {
            return Service.CollectJackpotWin(uncollectedWinId);
        }

        /// <summary>
        /// All seven arguments are handed on unchanged, including the caller-supplied user id and
        /// timestamp.
        /// </summary>
        public IPromise<IJackpotsWinData> JackpotsWinCall(int gameId, string userId, int tierPosition, long wager, long timestamp, string session, string gameSignature)
        {
            return Service.JackpotsWinCall(gameId, userId, tierPosition, wager, timestamp, session, gameSignature);
        }

        /// <summary>
        /// The nullable game id is passed on as given, null included.
        /// </summary>
        public IPromise<IJackpotsUpdate> LoadJackpots(int? gameId)
        {
            return Service.LoadJackpots(gameId);
        }

        public void StartGame(int gameId)
        {
            Service.StartGame(gameId);
        }

        public void StopGame()
        {
            Service.StopGame();
        }

        public IJackpot GetJackpotByTemplateId(int templateId)
        {
            return Service.GetJackpotByTemplateId(templateId);
        }

        public ICollection<IJackpot> GetJackpotsByGameId(int gameId)
        {
            return Service.GetJackpotsByGameId(gameId);
        }

        public ICollection<IJackpotTierTuple> GetTiers(int gameId)
        {
            return Service.GetTiers(gameId);
        }

        public ICollection<IJackpotTierTuple> GetQualifyingTiers(int gameId, long totalBet)
        {
            return Service.GetQualifyingTiers(gameId, totalBet);
        }

        public ICollection<IJackpotTierTuple> GetHighestQualifyingTiers(int gameId, long totalBet)
        {
            return Service.GetHighestQualifyingTiers(gameId, totalBet);
        }

        public ICollection<IJackpotWin> PopWins()
        {
            return Service.PopWins();
        }

        public ICollection<IJackpotWin> GetAllWins()
        {
            return Service.GetAllWins();
        }

        public bool AllSaps(int gameId)
        {
            return Service.AllSaps(gameId);
        }

        public bool HasJackpots(int gameId)
        {
            return Service.HasJackpots(gameId);
        }

        public bool HasJackpotsOfType(int gameId, JackpotTemplateType type)
        {
            return Service.HasJackpotsOfType(gameId, type);
        }

        public bool IsJackpotOfType(IJackpot jackpot, JackpotTemplateType type)
        {
            return Service.IsJackpotOfType(jackpot, type);
        }

        public bool IsQualifiedForJackpot(IJackpot jackpot, long totalBet)
        {
            return Service.IsQualifiedForJackpot(jackpot, totalBet);
        }

        public ICollection<long> GetTierStatusValues(IJackpot jackpot)
        {
            return Service.GetTierStatusValues(jackpot);
        }

        public bool HasAllTemplatesOfType(int gameId, JackpotTemplateType type)
        {
            return Service.HasAllTemplatesOfType(gameId, type);
        }

        public ICollection<int> GetGameIdsForJackpot(IJackpot jackpot)
        {
            return Service.GetGameIdsForJackpot(jackpot);
        }

        public ICollection<IJackpot> GetQualifyingJackpots(int gameId, long totalBet)
        {
            return Service.GetQualifyingJackpots(gameId, totalBet);
        }

        public IJackpot GetHighestQualifyingJackpot(int gameId, long totalBet)
        {
            return Service.GetHighestQualifyingJackpot(gameId, totalBet);
        }

        public IJackpot GetLowestQualifyingJackpot(int gameId, long totalBet)
        {
            return Service.GetLowestQualifyingJackpot(gameId, totalBet);
        }

        public ICollection<IJackpotWin> GetWinsOfJackpotType(JackpotTemplateType type)
        {
            return Service.GetWinsOfJackpotType(type);
        }

        public void ClearAllWins()
        {
            Service.ClearAllWins();
        }

        public void ClearWinsOfJackpotType(JackpotTemplateType type)
        {
            Service.ClearWinsOfJackpotType(type);
        }

        public bool HasWins(JackpotTemplateType type)
        {
            return Service.HasWins(type);
        }

        public long AccumulateJackpotWins(ICollection<IJackpotWin> wins)
        {
            return Service.AccumulateJackpotWins(wins);
        }

        public long AccumulateAllJackpotWins()
        {
            return Service.AccumulateAllJackpotWins();
        }

        /// <summary>
        /// The Debug methods cast with 'as' and a null-conditional call. If the service is not the
        /// concrete JackpotsService, the call does nothing and raises no error.
        /// </summary>
        public void DebugOnInitData(IInitData data)
        {
            (Service as JackpotsService)?.OnInitData(data);
        }

        public void DebugOnJackpotsUpdate(IJackpotsUpdate data)
        {
            (Service as JackpotsService)?.OnJackpotsUpdate(data);
        }

        public void DebugOnAfterSpinUpdate(IAfterSpinUpdateData data)
        {
            (Service as JackpotsService)?.OnAfterSpinUpdate(data);
        }

        public void DebugOnJackpotsWinData(IJackpotsWinData data)
        {
            (Service as JackpotsService)?.OnJackpotsWinData(data);
        }

        public void DebugOnJackpotWinInfoPush(IJackpotWinInfoPush data)
        {
            (Service as JackpotsService)?.OnJackpotWinInfoPush(data);
        }
    }
}
