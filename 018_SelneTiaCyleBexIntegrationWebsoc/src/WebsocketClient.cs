/*
 * Runs a request-and-response protocol over a websocket connection made by a factory. Connect
 * waits for Initialise to supply a url, then creates and opens the connection. On open, a
 * handshake request sets the ping timeout, starts periodic pings and resolves the shared connect
 * promise. Raw messages go through MessageRouter to three watchers: one matches control responses
 * to queued requests, one holds channel receivers, and one raises pings, which are echoed back.
 * SendRequest ties each request to a promise, a timeout and a watcher callback, and settles
 * results on the main-thread scheduler. With AutoManageConnection set, the first subscribe
 * connects and the last unsubscribe disconnects.
 */
using System;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Policies.Reconnect;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Websocket;
using SelneTia.CyleBex.Integration.Websocket.Impl;
using SelneTia.CyleBex.Integration.Websocket.Impl.Watchers;
using SelneTia.CyleBex.Integration.Websocket.Messages;
using LogLevel = SelneTia.CyleBex.Infrastructure.Websocket.LogLevel;

namespace SelneTia.CyleBex.Integration.Websocket
{
    public class WebsocketClient : IWebsocketClient
    {
        private string _url;
        /// <summary>
        /// Holds Connect's work until Initialise supplies a url. Once resolved, a url change
        /// replaces it with a new pending promise.
        /// </summary>
        private IPromise _initialisePromise = new Promise();

        private readonly ControlMessageWatcher _requestWatcher;
        private readonly SubscriptionWatcher _subscriptionWatcher;
        private readonly PingWatcher _pingWatcher;
        private readonly MessageRouter _messageRouter;

        private readonly IWebsocketConnectionFactory _wsConnectionFactory;
        private IWebsocketConnection _ws;
        /// <summary>
        /// Non-null while a connect is in progress, and Connect returns it unchanged. OnOpen clears
        /// it once the handshake succeeds or fails, so the next Connect starts over.
        /// </summary>
        private IPromise _connectPromise;
        /// <summary>
        /// Empty until a handshake response arrives. It is then passed with each status event.
        /// </summary>
        private string _clientId = string.Empty;

        private readonly IMessageFactory _messageFactory;
        private readonly IDeferredCallFactory _deferredCallFactory;
        private readonly IScheduler _mainThreadDispatcher;

        public LogLevel LogLevel { get; set; } = LogLevel.Info;
        public bool AutoManageConnection { get; set; } = true;
        public TimeSpan RequestTimeout { get; set; } = TimeSpan.FromSeconds(10);

        public WebsocketClient(IWebsocketConnectionFactory connectionFactory, IMessageFactory messageFactory, 
            IMessageParser messageParser, IDeferredCallFactory deferredCallFactory, IScheduler mainThreadDispatcher)
        {
            _wsConnectionFactory = connectionFactory;
            _messageFactory = messageFactory;
            _deferredCallFactory = deferredCallFactory;
            _mainThreadDispatcher = mainThreadDispatcher;
            // All three watchers share the parser, and the router hands each incoming message to
            // them.
            _requestWatcher = new ControlMessageWatcher(messageParser, mainThreadDispatcher);
            _subscriptionWatcher = new SubscriptionWatcher(messageParser, mainThreadDispatcher);
            _pingWatcher = new PingWatcher(messageParser);
            _messageRouter = new MessageRouter(_requestWatcher, _pingWatcher, _subscriptionWatcher);

            _requestWatcher.OnError += OnWatcherError;
            _subscriptionWatcher.OnError += OnWatcherError;
            _pingWatcher.OnError += OnWatcherError;
            _pingWatcher.OnPingReceived += OnPingReceived;
        }

        /// <summary>
        /// These forward to _ws, which exists only after Connect's deferred work has run.
        /// </summary>
        public IEscalationStrategy BackOffStrategy
        {
            get => _ws.BackOffStrategy;
            set => _ws.BackOffStrategy = value;
        }

        public IRetryStrategy RetryStrategy
        {
            get => _ws.RetryStrategy;
            set => _ws.RetryStrategy = value;
        }

        public bool Connected { get; private set; }

        public event Action OnConnect;
        public event Action OnDisconnect;
        public event Action<Exception> OnInternalError;
        public event Action<WebsocketStatus, string> OnStateChanged;

        public TimeSpan AdditionalPingTimeout
        {
            get { return _ws.AdditionalPingTimeout; }
            set { _ws.AdditionalPingTimeout = value; }
        }

        private void OnWatcherError(Exception e)
        {
            Log(LogLevel.Debug, "An error occured: {0}", e);
            OnInternalError?.Invoke(e);
        }

        /// <summary>
        /// Sends the ping's own payload back as the pong. A null ping or empty payload is ignored.
        /// </summary>
        private void OnPingReceived(IWebsocketMessage ping)
        {
            if (ping == null || string.IsNullOrEmpty(ping.Payload)) return;
            
            Log(LogLevel.Debug, "Received ping {0}, sending pong", ping.Payload);
            _ws.Send(ping.Payload).Then(() => { Log(LogLevel.Debug, "Sent pong {0}", ping.Payload); });
        }

        private void OnClose()
        {
            // Cleared at once on the calling thread, while the events are posted to the
            // main-thread scheduler.
            Connected = false;
            _mainThreadDispatcher.SubmitAction(() =>
            {
                OnStateChanged?.Invoke(WebsocketStatus.Disconnected, _clientId);
                OnDisconnect?.Invoke();
            });
        }

        private void Log(LogLevel errorLevel, string msg, params object[] parameters)
        {
            // Messages whose level compares below the LogLevel property are dropped. The switch
            // maps the remaining levels onto the four Core log methods.
            if(errorLevel < LogLevel) return;

            switch (errorLevel)
            {
                case LogLevel.Trace:
                case LogLevel.Debug:
                    Core.Logging.Log.Debug(this, msg, parameters);
                    break;
                case LogLevel.Info:
                    Core.Logging.Log.Info(this, msg, parameters);
                    break;
                case LogLevel.Warning:
                case LogLevel.Error:
                    Core.Logging.Log.Warn(this, msg, parameters);
                    break;
                case LogLevel.Fatal:
                    Core.Logging.Log.Error(this, msg, parameters);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(errorLevel), errorLevel, null);
            }
        }

        private void OnWebsocketConnectionLog(LogLevel errorLevel, string msg)
        {
            Log(errorLevel, msg);
        }

        private void OnOpen()
        {
            Log(LogLevel.Debug, "Connection established with websocket server");
            // Reuses a still-pending connect promise, so continuations that Connect or
            // ResubscribeOnRecovery attached run when this handshake finishes.
            if (_connectPromise == null || _connectPromise.State != BasePromise.PromiseState.Pending) _connectPromise = new Promise();

            SendRequest(_messageFactory.CreateHandshakeRequest(), _connectPromise, res =>
            {
                var response = (IHandshakeResponse) res;
                // The server's ping timeout is applied before periodic pinging starts.
                _ws.PingTimeout = response.PingTimeout;
                _ws.StartPeriodicPing();
                // Set before the promise dispatches, so continuations such as SubscribeTo's send
                // pass SendRequest's Connected check.
                Connected = true;
                _clientId = response.ClientId;
                OnConnect?.Invoke();
                
                // The field is cleared before Dispatch, so a Connect or resubscribe triggered by
                // continuations gets a new promise, not this resolved one.
                var promise = _connectPromise;
                _connectPromise = null;
                promise.Then(() => { OnStateChanged?.Invoke(WebsocketStatus.Connected, _clientId); });
                promise.Dispatch();
            }, e =>
            { 
                var promise = _connectPromise;
                _connectPromise = null;
                promise.ReportFail(e);
            });
        }

        public void Initialise(string url)
        {
            // Re-initialising with the same url does nothing and does not reconnect.
            if (_url == url) return;
            _url = url;
            Log(LogLevel.Debug, "Initialised with url {0}", url);
            // After an earlier Initialise, a url change queues a fresh Connect and resubscription
            // on a new pending gate, and the Dispatch below releases both with the new url. On the
            // first call, Dispatch only releases a Connect queued before it.
            if (_initialisePromise.State == BasePromise.PromiseState.Resolved)
            {
                _initialisePromise = new Promise();
                Connect();
                ResubscribeOnRecovery();
            }
            
            _initialisePromise.Dispatch();
        }
        
        public IPromise Connect()
        {
            // Calls made while a connect is in progress share one promise and open no second
            // connection.
            if (_connectPromise != null) return _connectPromise;
            
            _connectPromise = new Promise();
            _initialisePromise.Then(() =>
            {
                Log(LogLevel.Debug, "Connect");
                // The old connection is detached and disposed first, so its events no longer reach
                // this client.
                DisposeConnection();
                
                _ws = _wsConnectionFactory.Create(_url);
                // Set through the property, which forwards to the new _ws.
                AdditionalPingTimeout = TimeSpan.FromSeconds(5.0);
                _ws.OnLog += OnWebsocketConnectionLog;
                _ws.OnOpen += OnOpen;
                _ws.OnClose += OnClose;
                _ws.OnMessage += _messageRouter.OnMessage;
                _ws.OnRecover += ResubscribeOnRecovery;

                _ws.Open();
                
                // Reported synchronously after Open is called, not through the main-thread
                // scheduler.
                OnStateChanged?.Invoke(WebsocketStatus.Connecting, string.Empty);
            });

            return _connectPromise;
        }

        /// <summary>
        /// Resubscribes each channel the subscription watcher still holds once the current or next
        /// connect promise resolves. It runs on a url change and on the connection's OnRecover.
        /// Each failure is only logged, and SubscribeTo's own Fail handler drops that channel.
        /// </summary>
        private void ResubscribeOnRecovery()
        {
            if (_connectPromise == null || _connectPromise.State != BasePromise.PromiseState.Pending) _connectPromise = new Promise();
            
            _connectPromise.Then(() =>
            {
                foreach (var sub in _subscriptionWatcher.Subscriptions)
                {
                    Log(LogLevel.Debug, "Restoring subscription to channel {0}", sub.Key);
                    SubscribeTo(sub.Key, sub.Value).Then(() =>
                    {
                        Log(LogLevel.Debug, "Successfully restored subscription to channel {0}", sub.Key);
                    }).Fail(e =>
                    {
                        Log(LogLevel.Error, "Failed to restore subscription to channel {0}: {1}", sub.Key, e);
                    });
                }
            });
        }

        public IPromise Disconnect()
        {
            // The result is posted to the main-thread scheduler whether closing succeeds or fails.
            // _ws must already exist.
            var promise = new Promise();
            _ws.Close()
                .Then(() =>
                {
                    Connected = false;
                    _mainThreadDispatcher.SubmitAction(promise.Dispatch);
                })
                .Fail(e =>
                {
                    _mainThreadDispatcher.SubmitAction(() => promise.ReportFail(e));
                });
            return promise;
        }

        public IPromise SubscribeTo(string channel, Action<CodeTitans.JSon.IJSonObject> receiver)
        {
            var promise = new Promise();
            // Any failure, including a timeout, an error reply or being unconnected, removes the
            // receiver registered by send.
            promise.Fail(e => { _subscriptionWatcher.UnsubscribeFrom(channel); });
            promise.Then(() =>
            {
                OnStateChanged?.Invoke(WebsocketStatus.Subscribed, _clientId);
            });

            Action send = () =>
            {
                // The receiver is registered before the request goes out, so channel messages that
                // arrive right after the server confirms are routed.
                _subscriptionWatcher.SubscribeTo(channel, receiver);
                var request = _messageFactory.CreateSubscribeRequest(channel);
                SendRequest(request, promise, res =>
                {
                    promise.Dispatch();
                });
            };

            if (AutoManageConnection && !Connected)
            {
                Log(LogLevel.Debug, "AutoManageConnection is true, attempting to auto connect");
                // A connect failure is passed on as this subscription's failure.
                Connect().Then(() => { send(); }).Fail(promise.ReportFail);
            }
            else
            {
                // If auto-management is off and the client is not connected, SendRequest fails the
                // promise immediately.
                send();
            }

            return promise;
        }

        public IPromise UnsubscribeFrom(string channel)
        {
            var promise = new Promise();
            promise.Then(() =>
            {
                OnStateChanged?.Invoke(WebsocketStatus.Unsubscribed, _clientId);
            });
            
            var request = _messageFactory.CreateUnsubscribeRequest(channel);
            SendRequest(request, promise, res =>
            {
                // The receiver is removed only after the server confirms. If that was the last one
                // and auto-management is on, the promise resolves only after the socket closes.
                _subscriptionWatcher.UnsubscribeFrom(channel);
                if (AutoManageConnection && _subscriptionWatcher.IsEmpty)
                {
                    Log(LogLevel.Debug, "AutoManageConnection is true, attempting to auto disconnect");
                    Disconnect().Then(promise.Dispatch);
                }
                else
                {
                    promise.Dispatch();
                }
            });
            return promise;
        }

        /// <summary>
        /// Every request except the handshake requires Connected. The reply callback aborts the
        /// timer and posts its handling to the main-thread scheduler. Both paths check for a
        /// pending promise, so only the first of the timeout or the reply settles it. An error
        /// reply goes to onError when one is given, and otherwise fails the promise.
        /// </summary>
        private void SendRequest(IWebsocketControlMessage request, IPromise promise, Action<IWebsocketControlMessage> onRespond, Action<Exception> onError = null)
        {
            if (!Connected && request.Type != ControlMessageType.Handshake)
            {
                var reason = $"Trying to send {request.Type.AsString()} message before connecting";
                Log(LogLevel.Warning,reason);
                promise.ReportFail(new Exception(reason));
                return;
            }
            
            var timeout = RequestTimeout;
            var timeoutHandle = _deferredCallFactory.Execute(timeout,
                () =>
                {
                    // A promise already settled by a reply or an earlier failure is left alone.
                    if (promise == null || promise.State != BasePromise.PromiseState.Pending) return;
                    
                    // Tells the request watcher that this request id has timed out.
                    _requestWatcher.SetTimedOut(request.Id);
                    Log(LogLevel.Warning, "Timeout waiting for {0} response after {1} seconds", request.Type.AsString(),
                        timeout.TotalSeconds);
                    _mainThreadDispatcher.SubmitAction(() => { promise?.ReportFail(new TimeoutException()); });
                },false, true);

            _requestWatcher.Enqueue(request, response =>
            {
                timeoutHandle.Abort();
                _mainThreadDispatcher.SubmitAction(() =>
                {
                    // Responses that arrive after a timeout or another settlement are ignored.
                    if (promise?.State != BasePromise.PromiseState.Pending) return;
                    
                    if (response.Error == null)
                        onRespond?.Invoke(response);
                    else
                        (onError ?? promise.ReportFail)(new WebsocketException(response.Error));
                });
            });
            
            Log(LogLevel.Debug, "Sending {0} request: {1}", request.Type.AsString(), request.Payload);
            _ws.Send(request.Payload).Then(() => { Log(LogLevel.Debug, "Waiting for {0} response...", request.Type.AsString()); });
        }
        
        private void DisposeConnection()
        {
            if (_ws == null) return;
            
            // Removes exactly the handlers that Connect attached.
            _ws.OnLog -= OnWebsocketConnectionLog;
            _ws.OnOpen -= OnOpen;
            _ws.OnClose -= OnClose;
            _ws.OnMessage -= _messageRouter.OnMessage;
            _ws.OnRecover -= ResubscribeOnRecovery;
            _ws.Dispose();
        }

        private bool _isDisposed;
        public void Dispose()
        {
            // Repeated calls return early.
            if (_isDisposed) return;
            DisposeConnection();
            
            _pingWatcher.OnPingReceived -= OnPingReceived;
            _requestWatcher.OnError -= OnWatcherError;
            _subscriptionWatcher.OnError -= OnWatcherError;
            _pingWatcher.OnError -= OnWatcherError;
            _requestWatcher.Dispose();
            _subscriptionWatcher.Dispose();
            _isDisposed = true;
        }
    }
}
