namespace SelneTia.CyleBex.Integration.Session
{
    using System;
    using System.Collections.Generic;
    using SelneTia.CyleBex.Infrastructure;
    using SelneTia.CyleBex.Core.Promises;
    using SelneTia.CyleBex.DataContracts;
    using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request;
    using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl;

    public interface IUserSessionService : IPeriodicUpdater<GameUpdateRequest, IGameUpdate>
    {
        // Perform the InitSession request to Atlas
        IPromise<IInitData> Init(EnvironmentType environment, string host, InstallRequest request = null,
            string apiToken = null, bool supportReinstall = false, IDictionary<string, string> payload = null);

        // This will register a recurring update to be made each time period.
        // This update is stopped during the request and is restarted as soon as the response is received.
        uint ScheduleGameUpdate(TimeSpan period, GameUpdateRequest request, bool startImmediately = true);
    }
}
