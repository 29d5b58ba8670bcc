using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request;

namespace SelneTia.CyleBex.Integration.Atlas
{
    /// <summary>
    /// Server client that adds version, timeout and deep-link payload support.
    /// </summary>
    public interface IAtlasService : IAtlas
    {
        IAtlas Client { get; }

        string Version { get; set; }
        int TimeoutSeconds { get; set; }

        bool IsClientInitialized { get; }
        
        IPromise<IMobilePayloadSentData> SendDeeplinkMobilePayload(IDictionary<string, string> payload);

        /// <summary>
        /// Starts the session: install when no token is known, then init; see AtlasService.
        /// </summary>
        IPromise<IInitData> Init(EnvironmentType environment, string host, InstallRequest request = null, string initToken = null, bool supportReinstall = false, IDictionary<string, string> payload = null);

        /// <summary>
        /// Reports a failed call the way the service's own calls are reported.
        /// </summary>
        void OnError(Exception error);
    }
}
