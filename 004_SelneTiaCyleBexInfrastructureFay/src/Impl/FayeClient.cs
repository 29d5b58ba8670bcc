/*
 * Runs a Bayeux (Faye) client on a dedicated worker thread that handshakes, drains queued
 * subscribe and unsubscribe requests, then keeps issuing connect requests until stopped,
 * relaunching with backoff after each session ends. Start creates the thread and fresh promises;
 * Stop and Dispose set a shared stop event that the thread checks between steps. Connection
 * callbacks steer the loop through two shared counters: _lockRequests, the requests still awaiting
 * a reply, and _weakLock, a marker for an outstanding connect. Receivers live in one dictionary
 * whose lock also guards both channel queues, and incoming channel data is fanned out to copies of
 * those receiver lists.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using CodeTitans.Bayeux;
using CodeTitans.JSon;
using SelneTia.CyleBex.Core.EventArgs;
using SelneTia.CyleBex.Core.Policies.Reconnect;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.CyleBex.Infrastructure.Faye2.Impl
{
    /// <summary>
    /// Most public events are raised through a protected virtual On* method that catches handler
    /// exceptions and passes them to InternalError; OnConnectionPending does not catch, and
    /// OnInternalError swallows its own handler's exceptions.
    /// </summary>
    internal class FayeClient : IFayeClient
    {
        /// <summary>
        /// Labels written to DebugAction by OnBayeuxEvent; they play no part in control flow.
        /// </summary>
        private const string ResponseReceivedEvent = "ResponseReceivedEvent";
        private const string DisconnectedEvent = "DisconnectedEvent";
        private const string ConnectedEvent = "ConnectedEvent";
        private const string DataReceivedEvent = "DataReceivedEvent";
        private const string ConnectionFailedEvent = "ConnectionFailed";

        /// <summary>
        /// Message field and meta channel names matched in OnBayeuxResponseReceived; any other
        /// channel value is treated as a data channel.
        /// </summary>
        private const string ChannelTag = "channel";
        private const string HandshakeTag = "/meta/handshake";
        private const string ConnectTag = "/meta/connect";
        private const string SubscribeTag = "/meta/subscribe";
        private const string UnsubscribeTag = "/meta/unsubscribe";
        private const string DisconnectTag = "/meta/disconnect";
        /// <summary>
        /// Field names that KeepAlive reads from the advice object of a handshake or connect reply.
        /// </summary>
        private const string AdviceIdTag = "advice";
        private const string TimeoutIdTag = "timeout";

        /// <summary>
        /// Poll interval in milliseconds, used for the stop-event wait and for the disconnect drain
        /// loop.
        /// </summary>
        private const int WaitTimePeriod = 100;
        /// <summary>
        /// Default watchdog window in seconds, used until a reply's advice sets another.
        /// </summary>
        private const int DefaultTimeout = 3 * 60;
        /// <summary>
        /// Watchdog window in seconds given to each new launch, before any data arrives.
        /// </summary>
        private const int HandshakeTimeOut = 1 * 60;
        /// <summary>
        /// Disconnect drain limit: 60 sleeps of 100 ms, so Entry waits at most about 6 seconds for
        /// a disconnect reply.
        /// </summary>
        private const int MaxLoopsBeforeAbandonConnection = 60;

        /// <summary>
        /// Defaults handed to ExponentialEscalationStrategy in the constructor; PrepareForLaunch
        /// reaches that strategy through TimeoutStrategy.
        /// </summary>
        private const double DefaultBackoffTimeout = 20.0d;
        private const int DefaultClamp = 1;
        /// <summary>
        /// ConnectionPending fires on every fifth offline launch, e.g. the 5th, 10th and 15th.
        /// </summary>
        private const long DefaultReportingPeriod = 5;

        /// <summary>
        /// Lower bound in seconds for the watchdog window derived from advice.
        /// </summary>
        private const int MinTimeoutPeriod = 30;

        private readonly string _url;
        private readonly bool _allowWebsocket;

        /// <summary>
        /// Channel to receivers. Its lock also guards both channel queues, which the worker thread
        /// drains while Subscribe and Unsubscribe fill them from callers' threads.
        /// </summary>
        private readonly Dictionary<string, List<Action<IJSonObject>>> _subscribers;
        private readonly Queue<string> _channelsSubscribeQueue = new Queue<string>();
        private readonly Queue<string> _channelsUnsubscribeQueue = new Queue<string>();

        private BayeuxConnection _connection;
        /// <summary>
        /// Counts requests sent and still awaiting a reply (handshake, subscribe, unsubscribe,
        /// disconnect); while it is nonzero the worker loop only polls. The worker raises it and
        /// reply handlers lower it, hence the Interlocked calls.
        /// </summary>
        private int _lockRequests;
        /// <summary>
        /// 1 while a connect request is outstanding, so MainLoop sends no new one; incoming data, a
        /// disconnect or queued subscription work sets it back to 0.
        /// </summary>
        private int _weakLock;
        /// <summary>
        /// UTC time of the first launch in the current retry run; the base for the elapsed times
        /// passed to Connected and ConnectionPending.
        /// </summary>
        private DateTime _startupTime;
        /// <summary>
        /// Watchdog window in seconds, set by KeepAlive and applied each time data arrives.
        /// </summary>
        private long _connectionTimeout = DefaultTimeout;
        /// <summary>
        /// UTC deadline; once the worker loop finds it passed, it raises WatchdogTimeout and ends
        /// the session.
        /// </summary>
        private DateTime _watchdogTimeout = DateTime.UtcNow.AddSeconds(DefaultTimeout);
        /// <summary>
        /// Launches that ended in InvalidOperationException since the last successful connect.
        /// </summary>
        private long _offlineCounter;

        private Thread _thread;
        /// <summary>
        /// Set by Stop and Dispose, reset by Start; it serves both as the backoff sleep and as the
        /// exit condition of the worker loops.
        /// </summary>
        private readonly ManualResetEvent _stopEvent = new ManualResetEvent(false);
        /// <summary>
        /// Serializes Start and Stop so that only one worker thread is created at a time.
        /// </summary>
        private readonly object _syncRoot = new object();
        /// <summary>
        /// Promise returned by Start: dispatched on a Bayeux connect, failed on a connection
        /// failure.
        /// </summary>
        private IPromise _startupOutcome;
        /// <summary>
        /// Dispatched when Entry returns; Stop hands it out so callers can wait for the worker to
        /// finish.
        /// </summary>
        private IPromise _shutdownOutcome;

        // there might have been something from the past that might have been pushed since we've stopped...
        // ...so, we prevent triggering any pushes till we verify everything is in it's right place.
        private bool _isReadyToAcceptPushes;

        /// <summary>
        /// Pre-dispatches the shutdown promise so that Stop before any Start returns an already
        /// completed outcome, and installs the default backoff and unlimited retries.
        /// </summary>
        public FayeClient(string url, bool allowWebsocket = true)
        {
            _url = url;
            _allowWebsocket = allowWebsocket;
            _subscribers = new Dictionary<string, List<Action<IJSonObject>>>();

            _shutdownOutcome = new Promise();
            _shutdownOutcome.Dispatch();

            _offlineCounter = 0;

            BackoffStrategy = new ExponentialEscalationStrategy(DefaultBackoffTimeout, DefaultClamp);
            RetryStrategy = new InfiniteRetriesStrategy();
        }

        #region Main routine

        /// <summary>
        /// Derives the watchdog window from a Bayeux advice object. With no advice it falls back to
        /// 180 s; with a timeout in milliseconds it doubles the value, converts it to seconds and
        /// floors it at 30. E.g. 45000 gives 90000 / 1000 = 90 s, while 10000 gives 20, which is
        /// raised to 30. Advice without a timeout keeps the previous window.
        /// </summary>
        private void KeepAlive(IJSonObject iJSonObject)
        {
            if (iJSonObject == null)
            {
                _connectionTimeout = DefaultTimeout;
                return;
            }

            if (iJSonObject.Contains(TimeoutIdTag))
            {
                _connectionTimeout = Math.Max(MinTimeoutPeriod, (iJSonObject[TimeoutIdTag].Int32Value << 1) / 1000);
            }
        }

        /// <summary>
        /// Gate before each launch: returns false if the retry strategy refuses this retry number
        /// or if Stop is signalled during the backoff wait, and either ends Entry's outer loop. The
        /// backoff strategy is asked even for retry 0.
        /// </summary>
        private bool PrepareForLaunch(int retry)
        {
            if (RetryStrategy != null)
            {
                if (!RetryStrategy.ShouldRetry(retry))
                {
                    return false;
                }
            }

            // TimeoutStrategy forwards to BackoffStrategy, so a null BackoffStrategy skips the
            // wait entirely.
            if (TimeoutStrategy != null)
            {
                var time = TimeoutStrategy.TimeForRetry(retry);
                var waitResults = _stopEvent.WaitOne(time);
                if (waitResults)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Prepares one connection attempt: requeues every known channel so the new session
        /// resubscribes, holds back FayeReady until the queues drain, gives the handshake 60 s
        /// before the watchdog fires, and wires a fresh BayeuxConnection to the handlers that
        /// GracefulExit later detaches.
        /// </summary>
        private void Launch()
        {
            SetStatus(FayeStatus.Launching);

            lock (_subscribers)
            {
                foreach (var channelName in _subscribers)
                {
                    _channelsSubscribeQueue.Enqueue(channelName.Key);
                }
            }

            _isReadyToAcceptPushes = false;
            _watchdogTimeout = DateTime.UtcNow.AddSeconds(HandshakeTimeOut);
            _connection = new BayeuxConnection(_url, _allowWebsocket);

            _connection.ResponseReceived += OnBayeuxResponseReceived;
            _connection.Disconnected += OnBayeuxDisconnected;
            _connection.Connected += OnBayeuxConnected;
            _connection.DataReceived += OnBayeuxDataReceived;
            _connection.ConnectionFailed += OnBayeuxConnectionFailed;
        }

        /// <summary>
        /// Detaches the handlers before disposing, so the dead connection cannot call back into
        /// this client, then clears the field that IsRunning and IsWebSocket read.
        /// </summary>
        private void GracefulExit()
        {
            _connection.ResponseReceived -= OnBayeuxResponseReceived;
            _connection.Disconnected -= OnBayeuxDisconnected;
            _connection.Connected -= OnBayeuxConnected;
            _connection.DataReceived -= OnBayeuxDataReceived;
            _connection.ConnectionFailed -= OnBayeuxConnectionFailed;

            _connection.Dispose();
            _connection = null;

            SetStatus(FayeStatus.Disconnected);
        }

        /// <summary>
        /// One step of a connected session, run only when no reply is pending. Each call sends at
        /// most one request: a queued unsubscribe first, else a queued subscribe, else a connect
        /// when none is outstanding. A subscription request holds a count in _lockRequests until
        /// its reply arrives; when the channel is already in the wanted state no request goes out
        /// and the count is released at once.
        /// </summary>
        private void MainLoop(ref int retry)
        {
            if (_channelsUnsubscribeQueue.Count > 0)
            {
                // Clearing _weakLock lets a connect be sent again once both queues are empty.
                Interlocked.Increment(ref _lockRequests);
                Interlocked.Exchange(ref _weakLock, 0);
                try
                {
                    string channel;
                    lock (_subscribers)
                    {
                        channel = _channelsUnsubscribeQueue.Dequeue();
                    }

                    _isReadyToAcceptPushes = false;
                    if (_connection.Subscribed(channel))
                    {
                        SetStatus(FayeStatus.Unsubscribing);
                        _connection.Unsubscribe(channel);
                    }
                    else
                    {
                        // The connection holds no such subscription, so no request was sent and no
                        // reply will release the count.
                        Interlocked.Decrement(ref _lockRequests);
                    }
                }
                catch (Exception ex)
                {
                    // Release the count taken above so the worker loop does not wait on a reply
                    // that will never come.
                    Interlocked.Decrement(ref _lockRequests);
                    OnInternalError(ex);
                }
            }
            else if (_channelsSubscribeQueue.Count > 0)
            {
                Interlocked.Increment(ref _lockRequests);
                Interlocked.Exchange(ref _weakLock, 0);
                try
                {
                    string channel;
                    lock (_subscribers)
                    {
                        channel = _channelsSubscribeQueue.Dequeue();
                    }

                    _isReadyToAcceptPushes = false;
                    // Skipped when the connection already holds the subscription; no reply is
                    // expected then, so the count is released.
                    if (!_connection.Subscribed(channel))
                    {
                        SetStatus(FayeStatus.Subscribing);
                        _connection.Subscribe(channel);
                    }
                    else
                    {
                        Interlocked.Decrement(ref _lockRequests);
                    }
                }
                catch (Exception ex)
                {
                    Interlocked.Decrement(ref _lockRequests);
                    OnInternalError(ex);
                }
            }
            else if (_weakLock <= 0)
            {
                // Queues are empty and the session is steady, so the next relaunch starts backoff
                // again from retry 0.
                retry = 0;

                // FayeReady fires once per launch, after the resubscriptions queued by Launch have
                // all been answered, since MainLoop runs only with no reply pending.
                if (!_isReadyToAcceptPushes)
                {
                    _isReadyToAcceptPushes = true;
                    OnFayeReady();
                }

                // Marks a connect as outstanding; OnBayeuxDataReceived or OnBayeuxDisconnected
                // clears the mark.
                Interlocked.Exchange(ref _weakLock, 1);
                if (IsWebSocket)
                {
                    SetStatus(FayeStatus.Waiting);
                    _connection.Connect();
                    return;
                }
                // this is not Websocket 
                if ((_connection.Request == null) && (_connection.LongPollingRequest == null))
                {
                    // Over long polling a connect is sent only when neither a plain request nor a
                    // long-poll request is in flight; otherwise _weakLock stays 1 and the loop
                    // waits for data.
                    SetStatus(FayeStatus.Waiting);
                    _connection.Connect();
                    return;
                }
            }
        }

        /// <summary>
        /// Worker thread body. Each outer pass is one launch: backoff, handshake, the inner session
        /// loop, a best-effort disconnect and teardown. Passes repeat until the stop event is set
        /// or PrepareForLaunch refuses, and then the shutdown promise is dispatched.
        /// </summary>
        private void Entry()
        {
            var retry = 0;

            do
            {
                if (!PrepareForLaunch(retry)) break;

                // Only the first attempt of a retry run resets the start time, so the elapsed
                // times reported cover every failed attempt since the last steady session.
                if (retry == 0)
                {
                    _startupTime = DateTime.UtcNow;
                }
                retry++;

                // Counters left by a previous session are discarded before the new connection can
                // raise callbacks.
                _lockRequests = 0;
                _weakLock = 0;
                try
                {
                    Launch();
                    
                    // Held for the handshake until OnBayeuxResponseReceived sees its reply and
                    // decrements it.
                    Interlocked.Increment(ref _lockRequests);
                    SetStatus(FayeStatus.Connecting);
                    _connection.Handshake();
                    
                    // Polls every 100 ms while a request or a connect is pending and without delay
                    // otherwise; a set stop event ends the session.
                    while (!_stopEvent.WaitOne(_lockRequests + _weakLock > 0 ? WaitTimePeriod : 0))
                    {
                        // No data arrived before the deadline, which is either the 60 s handshake
                        // window or the window derived from advice.
                        if (_watchdogTimeout < DateTime.UtcNow)
                        {
                            OnWatchdogTimeout();
                            break;
                        }

                        // A reply is still pending, so MainLoop is skipped until the count drops
                        // back to 0.
                        if (_lockRequests != 0) continue;
                        var connectionState = _connection.State;
                        // Any connection state other than Connected ends the session, which leads
                        // to teardown and a new launch.
                        if (connectionState != BayeuxConnectionState.Connected) break;
                        MainLoop(ref retry);
                    }

                    // Takes one count for the disconnect and keeps the prior value; e.g. with
                    // nothing pending, enoughRetries is 0 and _lockRequests becomes 1. The drain
                    // loop below sleeps until the disconnect reply or OnBayeuxDisconnected lowers
                    // the count again, or until 60 sleeps have passed.
                    var enoughRetries = Interlocked.Increment(ref _lockRequests) - 1;
                    if (_connection.State == BayeuxConnectionState.Connected)
                    {
                        _connection.Disconnect();
                        for (int i = 0; (i < MaxLoopsBeforeAbandonConnection) && (_lockRequests > enoughRetries); i++)
                        {
                            Thread.Sleep(WaitTimePeriod);
                        }
                    }
                }
                catch (InvalidOperationException)
                {
                    // An InvalidOperationException anywhere in the session counts as being offline
                    // rather than as a failure; the outer loop simply retries after backoff.
                    _offlineCounter++;

                    // Reports every fifth offline launch together with the time since the retry
                    // run began.
                    if (_offlineCounter > 0 && _offlineCounter % DefaultReportingPeriod == 0)
                    {
                        OnConnectionPending(DateTime.UtcNow - _startupTime, _offlineCounter);
                    }
                }
                catch (Exception ex)
                {
                    // Any other exception raises ConnectionFailed and InternalError and fails the
                    // startup promise; everything here is swallowed so the outer loop goes on.
                    try
                    {
                        OnConnectionFailed(ex);
                        OnInternalError(ex);
                        if ((_connection != null) && (_connection.State == BayeuxConnectionState.Connected))
                        {
                            _connection.AbandonConnection();
                        }
                        _startupOutcome.ReportFail(ex);
                    }
                    catch
                    {
                    }
                }

                // Null only when no connection was created in this pass.
                if (_connection != null)
                {
                    GracefulExit();
                }
            } while (!_stopEvent.WaitOne(0));
            // Reached once the stop event is set or PrepareForLaunch refuses another attempt.
            _shutdownOutcome.Dispatch();
        }

        #endregion Main routine

        #region Event Handlers

        /// <summary>
        /// Fails the startup promise and raises ConnectionFailed with empty event args.
        /// </summary>
        private void OnBayeuxConnectionFailed(object sender, BayeuxConnectionEventArgs e)
        {
            OnBayeuxEvent(ConnectionFailedEvent, e);
            _startupOutcome.ReportFail(new Exception(e.ToString()));
            OnConnectionFailed();
        }

        /// <summary>
        /// Any inbound data clears the outstanding-connect mark, so MainLoop may send the next
        /// connect, and moves the watchdog deadline forward by the current window.
        /// </summary>
        private void OnBayeuxDataReceived(object sender, BayeuxConnectionEventArgs e)
        {
            Interlocked.Exchange(ref _weakLock, 0);
            _watchdogTimeout = DateTime.UtcNow.AddSeconds(_connectionTimeout);
            OnBayeuxEvent(DataReceivedEvent, e);
        }

        /// <summary>
        /// Completes the promise returned by Start and resets the offline count before Connected is
        /// raised.
        /// </summary>
        private void OnBayeuxConnected(object sender, BayeuxConnectionEventArgs e)
        {
            _startupOutcome.Dispatch();
            _offlineCounter = 0;
            OnBayeuxEvent(ConnectedEvent, e);
            OnConnected();
        }

        /// <summary>
        /// Zeroing both counters releases the worker's waits: the inner loop stops skipping its
        /// state check and the disconnect drain loop ends.
        /// </summary>
        private void OnBayeuxDisconnected(object sender, BayeuxConnectionEventArgs e)
        {
            Interlocked.Exchange(ref _lockRequests, 0);
            Interlocked.Exchange(ref _weakLock, 0);
            OnBayeuxEvent(DisconnectedEvent, e);
            OnDisconnected();
        }

        /// <summary>
        /// Routes each Bayeux reply by its channel field: meta replies release their pending count
        /// and raise their event, connect replies refresh the watchdog window, and any other
        /// channel that carries data is delivered to its receivers. Messages without a channel
        /// field are only logged.
        /// </summary>
        private void OnBayeuxResponseReceived(object sender, BayeuxConnectionEventArgs args)
        {
            OnBayeuxEvent(ResponseReceivedEvent, args);

            var response = args.Message;

            if (!response.Contains(ChannelTag)) return;

            var channel = response[ChannelTag].StringValue;
            switch (channel)
            {
                case HandshakeTag:
                    // Handshake advice sets the watchdog window; a reply with no advice resets it
                    // to 180 s.
                    KeepAlive(response.Contains(AdviceIdTag) ? response[AdviceIdTag] : null);
                    Interlocked.Decrement(ref _lockRequests);
                    break;

                // Connect replies leave _lockRequests alone, because the outstanding connect is
                // tracked by _weakLock.
                case ConnectTag:
                    KeepAlive(response.Contains(AdviceIdTag) ? response[AdviceIdTag] : null);
                    OnLongPollResponse(new JsonEventArg(response));
                    break;

                case DisconnectTag:
                    Interlocked.Decrement(ref _lockRequests);
                    break;

                case SubscribeTag:
                    Interlocked.Decrement(ref _lockRequests);
                    OnChannelSubscribed(new JsonEventArg(response));
                    break;

                case UnsubscribeTag:
                    Interlocked.Decrement(ref _lockRequests);
                    OnChannelUnsubscribed(new JsonEventArg(response));
                    break;

                default:
                    // Messages on data channels that lack a data field are ignored.
                    if (response.Contains("data"))
                    {
                        DeliverMessageToSubscribers(channel, response["data"]);
                    }
                    break;
            }
        }

        /// <summary>
        /// Copies the receiver list under the lock and invokes the copy outside it, so no lock is
        /// held during callbacks, and a receiver that subscribes or unsubscribes does not change
        /// this delivery. A throwing receiver is reported to InternalError and the rest still run;
        /// channels with no entry are dropped.
        /// </summary>
        private void DeliverMessageToSubscribers(string channel, IJSonObject value)
        {
            SetStatus(FayeStatus.Processing);
            Action<IJSonObject>[] list = null;
            lock (_subscribers)
            {
                if (_subscribers.ContainsKey(channel))
                {
                    list = new Action<IJSonObject>[_subscribers[channel].Count];
                    _subscribers[channel].CopyTo(list);
                }
            }

            if (list != null)
            {
                foreach (var action in list)
                {
                    try
                    {
                        action(value);
                    }
                    catch (Exception e)
                    {
                        try
                        {
                            OnInternalError(e);
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Debug trace only: prints the event label and the response, and a null args prints as
        /// empty.
        /// </summary>
        private void OnBayeuxEvent(string eventId, BayeuxConnectionEventArgs args)
        {
            DebugAction?.Invoke(string.Format("Faye Received: {0}\nData: {1}", eventId, args?.Response));
        }

        #endregion Event Handlers

        #region IFayeClient methods

        /// <summary>
        /// Alias for the obsolete interface member; it reads and writes BackoffStrategy, which
        /// PrepareForLaunch reaches through this property.
        /// </summary>
        public IEscalationStrategy TimeoutStrategy
        {
            get { return BackoffStrategy; }
            set { BackoffStrategy = value; }
        }

        public IEscalationStrategy BackoffStrategy { get; set; }

        /// <summary>
        /// Strategy that can force quit current retry attempt
        /// </summary>
        public IRetryStrategy RetryStrategy { get; set; }

        /// <summary>
        /// Copies the field first because the worker thread can null it in GracefulExit between the
        /// null check and the state read.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                var connection = _connection;
                return (connection != null) && (connection.State == BayeuxConnectionState.Connected);
            }
        }

        public event EventHandler Connected;
        public event EventHandler Disconnected;
        public event EventHandler<JsonEventArg> ChannelSubscribed;
        public event EventHandler<JsonEventArg> ChannelUnsubscribed;
        public event EventHandler<JsonEventArg> LongPollResponse;
        public event EventHandler ConnectionFailed;
        public event EventHandler WatchdogTimeout;
        public event Action<Exception> InternalError;
        public event Action<TimeSpan, long> ConnectionPending;
        public event Action FayeReady;
        public event Action<string> DebugAction;

        /// <summary>
        /// While the worker runs, a second call returns the same startup promise. Otherwise it
        /// makes fresh promises, clears the stop signal and leftover queue entries, and starts
        /// Entry on a new thread.
        /// </summary>
        public IPromise Start()
        {
            lock (_syncRoot)
            {
                if (IsThreadAlive) return _startupOutcome;
                SetStatus(FayeStatus.Starting);
                _startupOutcome = new Promise();
                _shutdownOutcome = new Promise();
                _stopEvent.Reset();
                // Leftover queue entries can be dropped because Launch requeues every channel
                // still held in _subscribers.
                _channelsSubscribeQueue.Clear();
                _channelsUnsubscribeQueue.Clear();
                _thread = new Thread(Entry);
                _thread.Start();
                return _startupOutcome;
            }
        }

        /// <summary>
        /// Reports pending offline attempts, signals the worker and returns the shutdown promise,
        /// which completes when Entry exits. A hard stop also disposes the connection at once
        /// instead of waiting for the session loop to disconnect. With no live worker, the last
        /// shutdown promise is returned as it is.
        /// </summary>
        public IPromise Stop(bool hardStop = false)
        {
            SetStatus(FayeStatus.Stopping);
            if (_offlineCounter > 0)
            {
                OnConnectionPending(DateTime.UtcNow - _startupTime, _offlineCounter);
            }

            lock (_syncRoot)
            {
                if (!IsThreadAlive)
                {
                    return _shutdownOutcome;
                }

                if (hardStop && (_connection != null))
                {
                    _connection.Dispose();
                }
                _stopEvent.Set();
                return _shutdownOutcome;
            }
        }

        /// <summary>
        /// Adds a receiver and ignores one already registered for the channel, compared by delegate
        /// equality. Only the first receiver of a channel queues a subscribe request, and only
        /// while the worker runs; otherwise the next Launch subscribes the channel.
        /// </summary>
        public void Subscribe(string channel, Action<IJSonObject> receiver)
        {
            lock (_subscribers)
            {
                if (!_subscribers.ContainsKey(channel))
                {
                    _subscribers.Add(channel, new List<Action<IJSonObject>>());
                    if (IsThreadAlive)
                    {
                        _channelsSubscribeQueue.Enqueue(channel);
                    }
                }
                foreach (var action in _subscribers[channel])
                {
                    if (action == receiver)
                    {
                        return;
                    }
                }
                _subscribers[channel].Add(receiver);
            }
        }

        /// <summary>
        /// Removes a receiver; only when the last one is gone is the channel dropped and, if the
        /// worker runs, an unsubscribe request queued. Unknown channels are ignored.
        /// </summary>
        public void Unsubscribe(string channel, Action<IJSonObject> receiver)
        {
            lock (_subscribers)
            {
                if (!_subscribers.ContainsKey(channel)) return;
                _subscribers[channel].Remove(receiver);
                if (_subscribers[channel].Count != 0) return;

                _subscribers.Remove(channel);
                if (IsThreadAlive)
                {
                    _channelsUnsubscribeQueue.Enqueue(channel);
                }
            }
        }

        /// <summary>
        /// True while Entry is still running on its thread; Start, Stop, Subscribe and Unsubscribe
        /// all decide on it.
        /// </summary>
        private bool IsThreadAlive
        {
            get { return (_thread != null) && _thread.IsAlive; }
        }

        public bool IsWebSocket
        {
            get
            {
                // Same local copy as in IsRunning, since the worker thread can clear the field.
                var connection = _connection;
                return (connection != null) &&
                       (connection.DefaultConnectionType == BayeuxConnectionTypes.WebSocket);
            }
        }

        public FayeStatus Status { get; private set; }

        /// <summary>
        /// Signals the worker to stop and disposes the current connection without waiting for Entry
        /// to finish; the finalizer path does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _stopEvent.Set();
                lock (_subscribers)
                {
                    if (_connection != null)
                    {
                        _connection.Dispose();
                    }
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion IFayeClient methods

        ~FayeClient()
        {
            Dispose(false);
        }

        /// <summary>
        /// Every status change is also echoed to DebugAction.
        /// </summary>
        private void SetStatus(FayeStatus status)
        {
            Status = status;
            DebugAction?.Invoke("Faye Status: " + Status.AsString());
        }

        /// <summary>
        /// Passes the time elapsed since the retry run began, together with _offlineCounter, in
        /// FayeConnectedEventArgs.
        /// </summary>
        protected virtual void OnConnected()
        {
            SetStatus(FayeStatus.Connected);
            if (Connected != null)
            {
                try
                {
                    Connected(this, new FayeConnectedEventArgs(DateTime.UtcNow - _startupTime, _offlineCounter));
                }
                catch (Exception e)
                {
                    try
                    {
                        OnInternalError(e);
                    }
                    catch
                    {
                    }
                }
            }
        }

        protected virtual void OnDisconnected()
        {
            SetStatus(FayeStatus.Disconnected);
            if (Disconnected != null)
            {
                try
                {
                    Disconnected(this, System.EventArgs.Empty);
                }
                catch (Exception e)
                {
                    try
                    {
                        OnInternalError(e);
                    }
                    catch
                    {
                    }
                }
            }
        }

        protected virtual void OnChannelSubscribed(JsonEventArg e)
        {
            SetStatus(FayeStatus.Subscribed);
            if (ChannelSubscribed != null)
            {
                try
                {
                    ChannelSubscribed(this, e);
                }
                catch (Exception ex)
                {
                    try
                    {
                        OnInternalError(ex);
                    }
                    catch
                    {
                    }
                }
            }
        }

        protected virtual void OnChannelUnsubscribed(JsonEventArg e)
        {
            SetStatus(FayeStatus.Unsubscribed);
            if (ChannelUnsubscribed != null)
            {
                try
                {
                    ChannelUnsubscribed(this, e);
                }
                catch (Exception ex)
                {
                    try
                    {
                        OnInternalError(ex);
                    }
                    catch
                    {
                    }
                }
            }
        }

        protected virtual void OnLongPollResponse(JsonEventArg e)
        {
            SetStatus(FayeStatus.WaitingDone);
            if (LongPollResponse != null)
            {
                try
                {
                    LongPollResponse(this, e);
                }
                catch (Exception ex)
                {
                    try
                    {
                        OnInternalError(ex);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Passes an ExceptionEventArg when an exception is given, and empty args otherwise.
        /// </summary>
        protected virtual void OnConnectionFailed(Exception error = null)
        {
            SetStatus(FayeStatus.ConnectionFailed);
            if (ConnectionFailed != null)
            {
                try
                {
                    if (error != null)
                    {
                        ConnectionFailed(this, new ExceptionEventArg(error));
                    }
                    else
                    {
                        ConnectionFailed(this, System.EventArgs.Empty);
                    }
                }
                catch (Exception ex)
                {
                    try
                    {
                        OnInternalError(ex);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the other raisers that change state, this one leaves Status unchanged.
        /// </summary>
        protected virtual void OnWatchdogTimeout()
        {
            if (WatchdogTimeout != null)
            {
                try
                {
                    WatchdogTimeout(this, System.EventArgs.Empty);
                }
                catch (Exception ex)
                {
                    try
                    {
                        OnInternalError(ex);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Last resort: its own handler's exceptions are swallowed, which lets the other raisers
        /// call it from their catch blocks.
        /// </summary>
        protected virtual void OnInternalError(Exception obj)
        {
            SetStatus(FayeStatus.InternalError);
            var handler = InternalError;
            if (handler != null)
            {
                try
                {
                    handler(obj);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Raised from MainLoop on the worker thread, once per launch.
        /// </summary>
        protected virtual void OnFayeReady()
        {
            if (FayeReady != null)
            {
                try
                {
                    FayeReady();
                }
                catch (Exception e)
                {
                    try
                    {
                        OnInternalError(e);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Handler exceptions are not caught here and propagate to the caller, either Stop or the
        /// worker thread's Entry.
        /// </summary>
        protected virtual void OnConnectionPending(TimeSpan time, long attempts)
        {
            var handler = ConnectionPending;
            if (handler != null)
            {
                handler(time, attempts);
            }
        }
    }
}
