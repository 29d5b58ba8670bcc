using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using System.Collections.Generic;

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
    }
}
