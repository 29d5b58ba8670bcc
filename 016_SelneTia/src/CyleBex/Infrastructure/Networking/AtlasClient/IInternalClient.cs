/*
 * Extends the IAtlas client with two startup calls, Install and Init, each sent to an explicit
 * host; Init takes a token and optional string pairs.
 */
namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient
{
    using System.Collections.Generic;
    using SelneTia.CyleBex.Core.Promises;
    using SelneTia.CyleBex.DataContracts;
    using Request;
    
    public interface IInternalClient : IAtlas
    {
        IPromise<IInstallData> Install(string host, InstallRequest request);
        IPromise<IInitData> Init(string host, string token, IDictionary<string, string> optional = null);
    }
}
