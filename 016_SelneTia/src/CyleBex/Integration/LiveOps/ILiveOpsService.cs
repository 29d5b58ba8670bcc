/*
 * Live-ops client facade. It exposes the current event and whether progress data exists, raises
 * timestamped event updates and an active-event signal, and offers promise-based refresh and
 * display of events progress, with a settable websocket log level and mute.
 */
namespace SelneTia.CyleBex.Integration.LiveOps
{
    using System;
    using Client.DataContracts;
    using SelneTia.CyleBex.Core.Promises;
    using SelneTia.CyleBex.Integration.Session;
    using ICurrentEvent = SelneTia.CyleBex.LiveOpsClient.DataContracts.ICurrentEvent;
    using SelneTia.CyleBex.Infrastructure.Websocket;

    public interface ILiveOpsService
    {
        LogLevel WebsocketLogLevel { get; set; }
        bool HasEventsProgressData { get; }
        bool Muted { get; set; }
        ICurrentEvent CurrentEvent { get; }

        event Action<ILiveOpsEventUpdate> OnCurrentEventUpdate;
        event Action OnActiveEvent;

        IPromise RefreshEventsProgress();

        IPromise ShowEventsProgress(); 
    }
}
