/*
 * Forwards the newer service calls of the component to `Service` one for one. Each method passes
 * its arguments unchanged and returns the service's promise, or nothing for `OnError`, as it
 * stands. The component adds no checks, state or ordering of its own, so any rule about calling
 * `Init` first or about null arguments is the service's. Changing a signature here means changing
 * the matching service method too.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.GDPR;
using SelneTia.CyleBex.DataContracts.Missions;
using SelneTia.CyleBex.DataContracts.Tournaments;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl;

namespace SelneTia.CyleBex.Integration.Atlas
{
    /// <summary>
    /// The calls of the newer services, passed on to the shared service like the others.
    /// </summary>
    public partial class AtlasComponent
    {
        /// <summary>
        /// The optional install request, token, reinstall flag and payload default to null or false
        /// and are forwarded exactly as given.
        /// </summary>
        public IPromise<IInitData> Init(EnvironmentType environment, string host, InstallRequest request = null, string initToken = null, bool supportReinstall = false, IDictionary<string, string> payload = null)
        {
            return Service.Init(environment, host, request, initToken, supportReinstall, payload);
        }

        /// <summary>
        /// An exception handed in here goes straight to the service; nothing is returned or
        /// recorded by the component.
        /// </summary>
        public void OnError(Exception error)
        {
            Service.OnError(error);
        }

        public IPromise<IGameUpdate> GameUpdateCall(GameUpdateRequest request)
        {
            return Service.GameUpdateCall(request);
        }

        public IPromise<IJackpotsWinData> JackpotsWinCall(JackpotsWinRequest request)
        {
            return Service.JackpotsWinCall(request);
        }

        public IPromise<IProcessedSpinData> ProcessSpin(ProcessSpinRequest request)
        {
            return Service.ProcessSpin(request);
        }

        public IPromise<IAgeValidationData> ValidateAge(int age)
        {
            return Service.ValidateAge(age);
        }

        public IPromise<IGDPRConsentData> CheckGDPRConsent()
        {
            return Service.CheckGDPRConsent();
        }

        /// <summary>
        /// The ids are passed on as the same enumerable; this method does not enumerate or copy
        /// them.
        /// </summary>
        public IPromise<IRewardsCollectedData> CollectRewards(IEnumerable<int> uncollectedRewardIds)
        {
            return Service.CollectRewards(uncollectedRewardIds);
        }

        public IPromise<IUncollectedRewardsData> GetUncollectedRewards(IEnumerable<string> sourceTypes)
        {
            return Service.GetUncollectedRewards(sourceTypes);
        }

        /// <summary>
        /// A null game id is forwarded as null; the component does not substitute a default.
        /// </summary>
        public IPromise<IMissionsData> GetMissions(int? gameId)
        {
            return Service.GetMissions(gameId);
        }

        public IPromise<ITournamentUpdate> TournamentUpdateCall(TournamentUpdateRequest request)
        {
            return Service.TournamentUpdateCall(request);
        }

        public IPromise<ITournamentWinCollectedData> CollectTournamentWin(int uncollectedTournamentWinId)
        {
            return Service.CollectTournamentWin(uncollectedTournamentWinId);
        }

        public IPromise<IProgressionMeterCollectedData> CollectProgressionMeter(int uncollectedRewardId)
        {
            return Service.CollectProgressionMeter(uncollectedRewardId);
        }

        public IPromise<IRecurringRewardsUpdatesData> RecurringRewardsUpdate(string recurringRewardOption, bool includeRewards)
        {
            return Service.RecurringRewardsUpdate(recurringRewardOption, includeRewards);
        }

        /// <summary>
        /// The blob array is handed on as the same reference, neither read nor copied here.
        /// </summary>
        public IPromise<IGdkRecoveryLogResponse> SendGdkRecoveryLog(byte[] recoveryBlob, IGameConfiguration gameConfiguration)
        {
            return Service.SendGdkRecoveryLog(recoveryBlob, gameConfiguration);
        }
    }
}
