using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.GDPR;
using SelneTia.CyleBex.DataContracts.Missions;
using SelneTia.CyleBex.DataContracts.Tournaments;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl;
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;
using SelneTia.CyleBex.Integration.NewRelic;
using SelneTia.CyleBex.Integration.Routing;
using SelneTia.CyleBex.Integration.User;

namespace SelneTia.CyleBex.Integration.Atlas.Impl
{
    /// <summary>
    /// The context's service: it serves the client it is given, and keeps the player's API token in
    /// the application context, where the request factory reads it and the next start finds it.
    /// </summary>
    internal partial class AtlasService
    {
        private readonly IApplicationContext _appContext;

        public AtlasService(IAtlas atlas, IDataRouterService router, INewRelicService newRelic, IApplicationContext appContext, IUserService user, HttpRequest.AttachCustomTrackingObject trackingObjectFactory = null)
            : this(router, newRelic, trackingObjectFactory)
        {
            Client = atlas;
            _appContext = appContext;

            // A different player (after install, or a merged social account) brings its own token.
            user.UserChanged += player =>
            {
                if (player != null && !string.IsNullOrEmpty(player.ApiToken))
                {
                    _appContext.ApiToken = player.ApiToken;
                }
            };
        }

        /// <summary>
        /// Builds the requests of the context's client: the token and the device id are read from
        /// the application context at each request, so a token stored after install is sent.
        /// </summary>
        internal class Factory : AtlasRequestFactory
        {
            private readonly IApplicationContext _context;

            public Factory(IApplicationContext context, string version) : base(context.Platform, version)
            {
                _context = context;
            }

            protected override string GetApiToken()
            {
                return _context.ApiToken;
            }

            /// <summary>
            /// A device that gives no id gets the one the base factory made up for this run.
            /// </summary>
            protected override string GetDeviceId()
            {
                return _context.Device == null || _context.Device.DeviceId == null ? base.GetDeviceId() : _context.Device.DeviceId;
            }
        }

        #region Session start

        /// <summary>
        /// Starts the session on host: init with initToken, or else with the token the application
        /// context kept; with neither, the device is installed first (from request, or from the
        /// device's own details) and its new token is used. With supportReinstall, a token the
        /// server no longer knows leads to a fresh install. Install and init replies are published,
        /// and a failure goes to OnError.
        /// </summary>
        public IPromise<IInitData> Init(EnvironmentType environment, string host, InstallRequest request = null, string initToken = null, bool supportReinstall = false, IDictionary<string, string> payload = null)
        {
            _appContext.Environment = environment;
            var outcome = new Promise<IInitData>();
            outcome.Fail(OnError);

            var token = string.IsNullOrEmpty(initToken) ? _appContext.ApiToken : initToken;
            if (string.IsNullOrEmpty(token))
            {
                InstallAndInit(host, request, payload, outcome);
            }
            else
            {
                InitWithToken(host, token, request, supportReinstall, payload, outcome);
            }
            return outcome;
        }

        private void InstallAndInit(string host, InstallRequest request, IDictionary<string, string> payload, IPromise<IInitData> outcome)
        {
            ((IInternalClient) Client).Install(host, request ?? CreateDeviceInstallRequest())
                .Then(data =>
                {
                    _router.Publish(data);
                    var token = data.User == null ? null : data.User.ApiToken;
                    if (string.IsNullOrEmpty(token))
                    {
                        outcome.ReportFail(new InvalidOperationException("Install gave no API token"));
                        return;
                    }
                    _appContext.ApiToken = token;
                    InitWithToken(host, token, request, false, payload, outcome);
                })
                .Fail(outcome.ReportFail);
        }

        private void InitWithToken(string host, string token, InstallRequest request, bool supportReinstall, IDictionary<string, string> payload, IPromise<IInitData> outcome)
        {
            ((IInternalClient) Client).Init(host, token, payload)
                .Then(data =>
                {
                    if (data.User != null && !string.IsNullOrEmpty(data.User.ApiToken))
                    {
                        _appContext.ApiToken = data.User.ApiToken;
                    }
                    _router.Publish(data);
                    outcome.Dispatch(data);
                })
                .Fail(error =>
                {
                    var atlasError = error as AtlasException;
                    if (supportReinstall && atlasError != null && atlasError.Error == AtlasError.UserWithGivenTokenNotFound)
                    {
                        InstallAndInit(host, request, payload, outcome);
                        return;
                    }
                    outcome.ReportFail(error);
                });
        }

        private InstallRequest CreateDeviceInstallRequest()
        {
            var device = _appContext.Device;
            return new InstallRequest
            {
                DeviceId = device.DeviceId,
                DeviceIdThree = device.ThirdDeviceId,
                DeviceInfo = device.ToDictionary(),
                DeviceOs = device.DeviceOs,
                DeviceHighLevel = device.DeviceHighLevel,
                Language = device.SystemLanguage
            };
        }

        #endregion

        #region Calls of the newer services

        public IPromise<IGameUpdate> GameUpdateCall(GameUpdateRequest request)
        {
            return Published(Client.GameUpdateCall(request));
        }

        public IPromise<IJackpotsWinData> JackpotsWinCall(JackpotsWinRequest request)
        {
            return Published(Client.JackpotsWinCall(request));
        }

        public IPromise<IProcessedSpinData> ProcessSpin(ProcessSpinRequest request)
        {
            return Published(Client.ProcessSpin(request));
        }

        public IPromise<IAgeValidationData> ValidateAge(int age)
        {
            return Published(Client.ValidateAge(age));
        }

        public IPromise<IGDPRConsentData> CheckGDPRConsent()
        {
            return Published(Client.CheckGDPRConsent());
        }

        public IPromise<IRewardsCollectedData> CollectRewards(IEnumerable<int> uncollectedRewardIds)
        {
            return Published(Client.CollectRewards(uncollectedRewardIds));
        }

        public IPromise<IUncollectedRewardsData> GetUncollectedRewards(IEnumerable<string> sourceTypes)
        {
            return Published(Client.GetUncollectedRewards(sourceTypes));
        }

        public IPromise<IMissionsData> GetMissions(int? gameId)
        {
            return Published(Client.GetMissions(gameId));
        }

        public IPromise<ITournamentUpdate> TournamentUpdateCall(TournamentUpdateRequest request)
        {
            return Published(Client.TournamentUpdateCall(request));
        }

        public IPromise<ITournamentWinCollectedData> CollectTournamentWin(int uncollectedTournamentWinId)
        {
            return Published(Client.CollectTournamentWin(uncollectedTournamentWinId));
        }

        public IPromise<IProgressionMeterCollectedData> CollectProgressionMeter(int uncollectedRewardId)
        {
            return Published(Client.CollectProgressionMeter(uncollectedRewardId));
        }

        public IPromise<IRecurringRewardsUpdatesData> RecurringRewardsUpdate(string recurringRewardOption, bool includeRewards)
        {
            return Published(Client.RecurringRewardsUpdate(recurringRewardOption, includeRewards));
        }

        public IPromise<IGdkRecoveryLogResponse> SendGdkRecoveryLog(byte[] recoveryBlob, IGameConfiguration gameConfiguration)
        {
            return Published(Client.SendGdkRecoveryLog(recoveryBlob, gameConfiguration));
        }

        /// <summary>
        /// As the other wrappers: the reply is published to the router, a failure goes to OnError,
        /// and the caller chains on the client's own promise.
        /// </summary>
        private IPromise<TData> Published<TData>(IPromise<TData> promise) where TData : class
        {
            promise.Then(data => _router.Publish(data)).Fail(OnError);
            return promise;
        }

        #endregion
    }
}
