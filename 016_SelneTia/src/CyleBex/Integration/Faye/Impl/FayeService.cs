/*
 * Runs a Faye (Bayeux) push client whose server address and channels come from configuration
 * published on the data router. A new address replaces the client. Changed channels are
 * unsubscribed and resubscribed, and incoming messages go to a shared dispatcher that publishes
 * typed data on the router. StartFaye and StopFaye, which reachability changes can also trigger,
 * record whether the client should run. That way a start requested before any client exists, or a
 * running client that gets replaced, resumes after the next configuration. Client callbacks come
 * from the client's thread. Their events and analytics are handed to the main thread, either
 * through a queue the owner drains or through the scheduler.
 */
using System;
using System.Collections.Generic;
using CodeTitans.JSon;
using CodeTitans.Bayeux;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Faye;
using SelneTia.CyleBex.Infrastructure.Jobs;
using SelneTia.CyleBex.Infrastructure.Networking.Reachability.Impl;
using SelneTia.CyleBex.Infrastructure.Reconnect;
using SelneTia.CyleBex.Integration.Analytics;
using SelneTia.CyleBex.Integration.Reachability;
using SelneTia.CyleBex.Integration.Routing;
using SelneTia.CyleBex.Integration.User;

namespace SelneTia.CyleBex.Integration.Faye.Impl
{
    internal class FayeService : IFayeService
    {
        private const double DefaultTimeout = 5.0;
        private const int DefaultClamp = 4;

        /// <summary>
        /// Static, so every FayeService shares these. Each new instance replaces the dispatcher,
        /// and its subscriptions and parser registrations then use the newest one.
        /// </summary>
        private static FayeChannelDispatcher _dispatcher;
        private static INetworkReachability _reachability;

        /// <summary>
        /// Records a start that could not happen yet, either because there was no client or because
        /// a running client was replaced. CreateClientAndSubscribe acts on it and StartFaye clears
        /// it.
        /// </summary>
        private bool _startOnLoad;
        /// <summary>
        /// True after StartFaye and false after StopFaye. A client created while this is true is
        /// started straight away.
        /// </summary>
        private bool _started;

        private string _url;
        private string _channel;
        private string _clientChannel;
        private IEscalationStrategy _timeoutStrategy;
        private IRetryStrategy _retryStrategy;
        /// <summary>
        /// Counts subscriptions still waiting for confirmation, shared by all instances.
        /// ConnectedAndSubscribed fires when it drops back to zero.
        /// </summary>
        private static int _subscribeCount;

        /// <summary>
        /// Set by the context's form: its work for the main thread waits in this queue, which the
        /// owner drains each frame, and its status events go to the analytics service given.
        /// </summary>
        private readonly Queue<Action> _actions;
        private readonly IAnalyticsEventService _analytics;
        /// <summary>
        /// Set by a disconnect or a failed connection. The next successful connection then raises
        /// Reconnected as well as Connected.
        /// </summary>
        private bool _wasDisconnected;

        /// <summary>
        /// The context's form. It does not follow reachability: a failed connection reports the
        /// network down, and the client's own retries reconnect.
        /// </summary>
        public FayeService(IDataRouterService router, IAnalyticsEventService analytics, IUserService user)
            : this(router, null)
        {
            _actions = new Queue<Action>();
            _analytics = analytics;
        }

        public FayeService(IDataRouterService router, INetworkReachability reachability)
        {
            _reachability = reachability;
            _dispatcher = CreateDispatcher(router);
            // Coming online starts the client and going offline stops it, so _started follows
            // reachability too. The three-argument form passes no reachability and skips this.
            if (_reachability != null) _reachability.ReachabilityChanged += online =>
            {
                if (online)
                {
                    StartFaye();
                }
                else
                {
                    StopFaye();
                }
            };

            // A disabled configuration stops the client and forgets its address and pending
            // subscriptions, so a later enabled configuration builds a new client even if the
            // address is the same.
            router.Subscribe<IFayeConfiguration>(configuration =>
                {
                    if (configuration.Enabled)
                    {
                        CreateClientAndSubscribe(configuration);
                    }
                    else if (Client != null)
                    {
                        Client.Stop();
                        Client = null;
                        _url = null;
                        _subscribeCount = 0;
                    }
                });
        }

        #region Implementation of IFayeService

        public event Action ConnectedAndSubscribed;
        public event Action Disconnected;
        public event Action Connected;
        public event Action ConnectionFailed;
        public event Action Reconnected;
        public event Action<Exception> InternalError;

        public bool IsDebug { get; set; }

        /// <summary>
        /// Locks _actions, which only the three-argument constructor creates, so this and
        /// GetNextAction are meant for that form.
        /// </summary>
        public bool IsActionQueueEmpty()
        {
            lock (_actions)
            {
                return _actions.Count == 0;
            }
        }

        /// <summary>
        /// Null when the queue is empty.
        /// </summary>
        public Action GetNextAction()
        {
            lock (_actions)
            {
                return _actions.Count == 0 ? null : _actions.Dequeue();
            }
        }

        /// <summary>
        /// Pushes with that event name are read by parse and published on the router.
        /// </summary>
        public void RegisterEventParser<TType>(string eventName, Func<IJSonObject, TType> parse) where TType : class
        {
            _dispatcher.RegisterParser(eventName, new FayeParser<TType>(parse));
        }

        /// <summary>
        /// Client callbacks come from the client's thread: the main thread's share goes to the
        /// action queue when there is one, or else to the scheduler.
        /// </summary>
        private void Submit(Action action)
        {
            if (_actions == null)
            {
                Scheduler.Instance.SubmitAction(action);
                return;
            }
            lock (_actions)
            {
                _actions.Enqueue(action);
            }
        }

        private IFayeClient Client { get; set; }

        public IEscalationStrategy TimeoutStrategy
        {
            get { return _timeoutStrategy; }
            set
            {
                _timeoutStrategy = value;
                if (Client != null)
                {
                    // A null strategy puts the default on a live client: a 5-second base timeout
                    // with clamp 4, built by ExponentialEscalationStrategy.
                    Client.TimeoutStrategy = _timeoutStrategy ?? new ExponentialEscalationStrategy(DefaultTimeout, DefaultClamp);
                }
            }
        }

        public IRetryStrategy RetryStrategy
        {
            get { return _retryStrategy; }
            set
            {
                _retryStrategy = value;
                if (Client != null)
                {
                    // A null strategy gives a live client infinite retries. When there is no
                    // client, the value waits in the field until CreateClientAndSubscribe applies
                    // it.
                    Client.RetryStrategy = _retryStrategy ?? new InfiniteRetriesStrategy();
                }
            }
        }

        public void StartFaye()
        {
            // Any exception from Start is logged and then passed synchronously to InternalError
            // handlers on the calling thread, not queued like the other events.
            if (Client != null)
            {
                _startOnLoad = false;
                _started = true;
                try
                {
                    Client.Start();
                }
                catch (Exception exception)
                {
                    Log.Debug(this, exception.Message);
                    if (InternalError != null)
                    {
                        InternalError(exception);
                    }
                }
            }
            else
            {
                // No client yet: the start is remembered and carried out when configuration
                // creates one.
                _startOnLoad = true;
            }
        }

        public void StopFaye()
        {
            if (Client != null)
            {
                Client.Stop();
            }
            _started = false;
        }

        public void StopFaye(bool reconnect)
        {
            // Stopping clears _started, and StartFaye sets it again, so a reconnect leaves the
            // service marked as started.
            StopFaye();
            if (reconnect)
            {
                StartFaye();
            }
        }

        #endregion

        private void CreateClientAndSubscribe(IFayeConfiguration configuration)
        {
            var startClient = false;
            // Only a changed address replaces the client; the same address with new channels only
            // changes the subscriptions.
            if (configuration.Url != _url)
            {
                if (Client != null)
                {
                    // A client that was running is replaced by one that starts at the end of this
                    // method, because _startOnLoad is true.
                    _startOnLoad = Client.IsRunning;
                    Client.Stop();
                    Client.Dispose();
                }

                // Clearing these makes Subscribe treat every configured channel as new, so both
                // channels are subscribed on the new client.
                _channel = null;
                _clientChannel = null;
                _url = configuration.Url;
                _subscribeCount = 0;
                Client = Infrastructure.Faye.Factory.Create(_url);
                startClient = true;
                // A failed connection both reports the network as down and, through the handler
                // added below, raises the ConnectionFailed event.
                Client.ConnectionFailed += (sender, args) => PingConnectivity.Instance.NetworkIsDown();
                Client.ChannelSubscribed += OnSubscribed;
                Client.ChannelUnsubscribed += OnUnsubscribed;
                Client.Connected += OnConnected;
                Client.Disconnected += OnDisconnected;
                Client.ConnectionFailed += OnConnectionFailed;
                Client.LongPollResponse += (sender, args) =>
                {
                    if (IsDebug)
                    {
                        Log.Debug(this, "FAYE long poll: {0}", args.Value);
                    }
                };

                // Strategies are applied only if they have been set; otherwise the new client
                // keeps the strategies Infrastructure.Faye.Factory.Create gave it.
                if (_timeoutStrategy != null)
                {
                    Client.TimeoutStrategy = _timeoutStrategy;
                }
                if (_retryStrategy != null)
                {
                    Client.RetryStrategy = _retryStrategy;
                }
            }

            if (Client != null)
            {
                Subscribe(configuration);
            }

            // When the address changes while running, _startOnLoad or _started starts the new
            // client. With the same address, it starts only if a start is still pending. For
            // example, StartFaye called before any configuration sets _startOnLoad, and the first
            // enabled configuration then starts the client.
            if (_startOnLoad || (_started && startClient))
            {
                StartFaye();
            }
        }

        private void Subscribe(IFayeConfiguration configuration)
        {
            // A channel that changes to null is unsubscribed and not replaced.
            if (configuration.Channel != _channel)
            {
                if (_channel != null)
                {
                    Client.Unsubscribe(_channel, _dispatcher.HandleMessage);
                }
                _channel = configuration.Channel;
                if (_channel != null)
                {
                    SubscribeToChannel(Client, _channel);
                }
            }

            if (configuration.ClientChannel != _clientChannel)
            {
                if (_clientChannel != null)
                {
                    Client.Unsubscribe(_clientChannel, _dispatcher.HandleMessage);
                }
                _clientChannel = configuration.ClientChannel;
                if (_clientChannel != null)
                {
                    SubscribeToChannel(Client, _clientChannel);
                }
            }
        }

        private static void SubscribeToChannel(IFayeClient client, string channel)
        {
            // The count goes up before Subscribe is called, so a confirmation that arrives
            // immediately still finds it above zero. With both channels set, it reaches 2, and
            // ConnectedAndSubscribed fires after the second confirmation.
            _subscribeCount++;
            client.Subscribe(channel, _dispatcher.HandleMessage);
        }

        private void OnSubscribed(object sender, JsonEventArg e)
        {
            ScheduleInGameEvent("faye_channel_subscribed", e);
            var subscribedHandler = ConnectedAndSubscribed;
            // The count drops on every confirmation, even with no handler attached, so the event
            // fires only on the confirmation that brings it to zero.
            if (--_subscribeCount == 0 && subscribedHandler != null)
            {
                Submit(subscribedHandler);
            }
        }

        private void OnUnsubscribed(object sender, JsonEventArg args)
        {
            ScheduleInGameEvent("faye_channel_unsubscribed", args);
        }

        private void OnConnected(object sender, EventArgs args)
        {
            ScheduleInGameEvent("faye_connected", string.Empty);
            var connectedHandle = Connected;
            if (connectedHandle != null)
            {
                Submit(connectedHandle);
            }
            // A connection after a lost one is a reconnection.
            var reconnectedHandle = Reconnected;
            // The flag is cleared after every connection, so Reconnected fires only once for each
            // loss.
            if (_wasDisconnected && reconnectedHandle != null)
            {
                Submit(reconnectedHandle);
            }
            _wasDisconnected = false;
        }

        private void OnDisconnected(object sender, EventArgs args)
        {
            _wasDisconnected = true;
            // Any argument type other than BayeuxConnectionEventArgs becomes null here and gives
            // an empty message.
            ScheduleInGameEvent("faye_disconnected", args as BayeuxConnectionEventArgs);
            var disconnectedHandle = Disconnected;
            if (disconnectedHandle != null)
            {
                Submit(disconnectedHandle);
            }
        }

        private void OnConnectionFailed(object sender, EventArgs args)
        {
            _wasDisconnected = true;
            ScheduleInGameEvent("faye_failed", args as BayeuxConnectionEventArgs);
            var connectionFailedHandle = ConnectionFailed;
            if (connectionFailedHandle != null)
            {
                Submit(connectionFailedHandle);
            }
        }

        private void ScheduleInGameEvent(string logName, string message)
        {
            Submit(() =>
                {
                    Log.Info("FAYE", "{0}. {1}", logName, message);
                    if (_analytics != null)
                        _analytics.SendAnalyticsEvent(logName, "faye_status", message);
                    else
                        AnalyticsEventService.SendAnalyticsEvent(logName, "faye_status", message, null, null, null);
                });
        }

        private void ScheduleInGameEvent(string logName, BayeuxConnectionEventArgs args)
        {
            // Example message: status code 503 with a description gives "503 : " followed by that
            // description.
            var message = args != null ? string.Format("{0} : {1}", args.StatusCode, args.StatusDescription) : string.Empty;
            ScheduleInGameEvent(logName, message);
        }

        private void ScheduleInGameEvent(string logName, JsonEventArg args)
        {
            var json = args.Value;
            if (json == null)
            {
                ScheduleInGameEvent(logName, "Empty JSON");
                return;
            }
            var message = string.Empty;
            // Each key that is present adds its own part, so a confirmation with both keys reads "
            // Channel: " followed by the subscription value, then " Success: " followed by the
            // successful value.
            if (json.Contains("subscription"))
            {
                message += " Channel: " + json["subscription"];
            }
            if (json.Contains("successful"))
            {
                message += " Success: " + json["successful"];
            }
            ScheduleInGameEvent(logName, message);
        }

        private static FayeChannelDispatcher CreateDispatcher(IDataRouterService router)
        {
            var dispatcher = new FayeChannelDispatcher(router);
            // These six names are registered for every service. RegisterEventParser with one of
            // them throws, because RegisterParser does not overwrite an existing entry.
            dispatcher.RegisterParser("show_crm", new FayeParser<ICrm>());
            dispatcher.RegisterParser("after_spin_update", new FayeParser<IAfterSpinUpdateData>());
            dispatcher.RegisterParser("level_up", new FayeParser<ILevelUpBonusNotification>());
            dispatcher.RegisterParser("jackpot_win_info", new FayeParser<IJackpotWinInfoPush>());
            dispatcher.RegisterParser("bonuses_updated", new FayeParser<IBonusUpdateNotification>());
            dispatcher.RegisterParser("bonus_reward_info", new FayeParser<IRewardBonusInfoNotification>());
            return dispatcher;
        }
    }
}
