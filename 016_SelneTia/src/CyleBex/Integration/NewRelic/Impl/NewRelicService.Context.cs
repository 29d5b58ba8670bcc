/*
 * Reports to a New Relic agent given at construction, or sets up the built-in agent when none is
 * given. `RecordEvent` copies each payload into a locked queue, so it may be called from any
 * thread. `Flush` empties that queue into the agent only after `Startup` has configured it and
 * while the internet is reachable. Interactions keep one current `NewRelicInteraction` whose
 * traced methods are stored by hash. Stopping an interaction ends the traces still open before
 * stopping it, and interaction events are queued like any other event under the name
 * "Interaction".
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Infrastructure.NewRelic;
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;
using SelneTia.CyleBex.Integration.Reachability;
using SelneTia.CyleBex.Integration.Routing;
using SelneTia.CyleBex.Integration.User;

namespace SelneTia.CyleBex.Integration.NewRelic.Impl
{
    /// <summary>
    /// The context's service: it reports through the agent it is given. Custom events wait in a
    /// queue, filled from any thread, and go to the agent when Flush runs (once a frame) after
    /// Startup, while the internet is reachable. Interactions group traced methods under one name.
    /// </summary>
    internal partial class NewRelicService
    {
        private const string InteractionEventKey = "Interaction";
        private const string InteractionActionKey = "action";
        private const string InteractionNameKey = "interaction";

        private readonly INewRelicAgent _agent;
        private readonly INetworkReachability _reachability;
        private readonly string _version;
        /// <summary>
        /// Guarded by its own lock, since events are added from any thread and taken out by
        /// `Flush`.
        /// </summary>
        private readonly List<NewRelicRecordableEvent> _pendingEvents = new List<NewRelicRecordableEvent>();
        /// <summary>
        /// Null when no interaction is running; at most one exists at a time.
        /// </summary>
        private NewRelicInteraction _interaction;

        public NewRelicService(INewRelicAgent agent, IDataRouterService router, INetworkReachability reachability,
                               IDeferredCallFactory deferredCallFactory, IScheduler scheduler, IUserService user,
                               string productName, string version)
            : this(null, router)
        {
            _agent = agent;
            _reachability = reachability;
            _applicationName = productName;
            _version = version;
            AreInteractionsEnabled = true;

            // A player made current by the user service is reported as well as one the router
            // brings.
            user.UserChanged += player =>
            {
                // Only a player with both account ids non-empty becomes current; null or partial
                // players are ignored.
                if (player != null && !string.IsNullOrEmpty(player.GameAccountId) && !string.IsNullOrEmpty(player.PlatformAccountId))
                {
                    CurrentUser = player;
                }
            };
        }

        /// <summary>
        /// A service built on the agent object sets that object up instead.
        /// </summary>
        public void Startup(string appToken, NewRelicAgent.AgentLogLevel logLevel)
        {
            // Without a given agent the built-in `Agent` object is set up by `Initialize` and
            // `Configure` is skipped.
            if (_agent == null)
            {
                Agent.logLevel = logLevel;
                Initialize(appToken, Agent.applicationVersion, _applicationName);
                return;
            }
            // The given agent takes the log level as its integer value.
            _agent.logLevel = (int) logLevel;
            Configure(_agent, appToken, _version, false);
        }

        /// <summary>
        /// Startup always passes false here, so response bodies are not captured; setting
        /// `IsInitialised` is what lets `Flush` send.
        /// </summary>
        private void Configure(INewRelicAgent agent, string appToken, string version, bool httpResponseBodyCapture)
        {
            agent.crashReporting = true;
            agent.applicationVersion = version;
            agent.androidApplicationToken = appToken;
            agent.analyticsEvents = true;
            agent.httpResponseBodyCapture = httpResponseBodyCapture;
            IsInitialised = true;
        }

        public void RecordEvent(string name, IDictionary<string, object> eventPayload = null)
        {
            // The payload is copied, so changes the caller makes afterwards do not reach the
            // queued event; a null payload becomes an empty one.
            var payload = eventPayload == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventPayload);
            lock (_pendingEvents)
            {
                _pendingEvents.Add(new NewRelicRecordableEvent(name, payload));
            }
        }

        /// <summary>
        /// Events wait while the service is not started or the internet is not reachable.
        /// </summary>
        public void Flush()
        {
            // A null reachability service counts as reachable; events stay queued on any early
            // return here.
            if (_agent == null || !IsInitialised || (_reachability != null && !_reachability.IsInternetReachable))
            {
                return;
            }

            NewRelicRecordableEvent[] events;
            lock (_pendingEvents)
            {
                // The queue is taken and cleared under the lock, then recorded outside it, so
                // `RecordEvent` is not blocked while the agent works.
                events = _pendingEvents.ToArray();
                _pendingEvents.Clear();
            }
            foreach (var recordable in events)
            {
                recordable.Record(_agent);
            }
            _agent.Flush();
        }

        public void RecordSuccessfulRequest(HttpRequest request, HttpResponse response)
        {
            var formRequest = request as HttpFormDataRequest;
            // The timer is null unless the tracking object is a `Timer`; form data is sent only
            // for form requests, and a null `RawData` gives an empty body.
            NoticeNetworkRequest(response.Url, response.HttpMethod, response.CustomTrackingObject as Timer, (int) response.HttpStatus, 0, 0,
                response.Headers, formRequest == null ? null : formRequest.FormData.ToObjectDictionary(),
                System.Text.Encoding.UTF8.GetBytes(response.RawData ?? string.Empty));
        }

        /// <summary>
        /// Without a message of its own the failure is told by its status.
        /// </summary>
        public void RecordFailedRequest(HttpRequest request, HttpResponse response, string errorMessage = null)
        {
            // With no message the text is "HTTP status " followed by the response's status.
            NoticeNetworkFailure(response.Url, response.HttpMethod, response.CustomTrackingObject as Timer, response.HttpStatus,
                errorMessage ?? "HTTP status " + response.HttpStatus);
        }

        #region Interactions

        public bool AreInteractionsEnabled { get; set; }

        /// <summary>
        /// A new interaction ends the one before.
        /// </summary>
        public void StartInteraction(string interactionName, NewRelicMethodInfo method = null, IDictionary<string, object> eventPayload = null)
        {
            if (!AreInteractionsEnabled || _agent == null)
            {
                return;
            }
            // Starting a new interaction stops the current one first, which ends its open traces.
            if (_interaction != null)
            {
                StopCurrentInteraction();
            }
            // Methods traced later attach to this interaction until it is stopped or replaced.
            _interaction = new NewRelicInteraction(_agent.StartInteractionWithName(interactionName), interactionName);
            if (method != null)
            {
                TraceMethod(method, true, eventPayload);
            }
            else if (eventPayload != null)
            {
                RecordInteractionEvent(interactionName, eventPayload);
            }
        }

        /// <summary>
        /// startTrace false ends the trace of that method; its payload is recorded with the
        /// interaction.
        /// </summary>
        public void TraceMethod(NewRelicMethodInfo method, bool startTrace = true, IDictionary<string, object> eventPayload = null)
        {
            if (!AreInteractionsEnabled || _agent == null)
            {
                return;
            }
            if (startTrace)
            {
                _agent.StartTracingMethod(method.MethodName, method.ClassName, method.Timer, method.TraceType);
                if (_interaction != null)
                {
                    // Stored by hash, so starting a method with the same hash again replaces the
                    // earlier entry.
                    _interaction.Methods[method.Hash] = method;
                }
            }
            else
            {
                _agent.EndTracingMethodWithTimer(method.Timer);
                if (_interaction != null)
                {
                    // Removing an ended method keeps `StopCurrentInteraction` from ending its
                    // timer a second time.
                    _interaction.Methods.Remove(method.Hash);
                }
            }
            if (eventPayload != null)
            {
                RecordInteractionEvent(method.MethodName, eventPayload);
            }
        }

        /// <summary>
        /// Ends the traces still running in the interaction, then the interaction.
        /// </summary>
        public void StopCurrentInteraction(IDictionary<string, object> eventPayload = null)
        {
            if (_agent == null || _interaction == null)
            {
                return;
            }
            // Only traces still open are ended here; `Methods` is not cleared but is dropped with
            // the interaction below.
            foreach (var method in _interaction.Methods.Values)
            {
                _agent.EndTracingMethodWithTimer(method.Timer);
            }
            if (eventPayload != null)
            {
                RecordInteractionEvent(_interaction.Name, eventPayload);
            }
            _agent.StopCurrentInteraction(_interaction.Id);
            _interaction = null;
        }

        public void RecordInteractionEvent(string actionName, IDictionary<string, object> eventPayload = null)
        {
            var payload = eventPayload == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventPayload);
            // These two keys overwrite any entries of the same name in the caller's payload.
            payload[InteractionActionKey] = actionName;
            // Outside an interaction the interaction name is recorded as empty.
            payload[InteractionNameKey] = _interaction == null ? string.Empty : _interaction.Name;
            RecordEvent(InteractionEventKey, payload);
        }

        #endregion
    }
}
