/*
 * Wraps a WebSocketSharp socket with promise-based Open, Send and Close, running the library's
 * blocking calls on the thread pool and completing promises from its socket events. An unclean
 * close, or a ping check that finds the socket dead, starts a retry loop that schedules
 * OpenConnection through deferred calls. The loop runs until an attempt succeeds, RetryStrategy
 * refuses, or Close or Dispose stops it. Pending promises live in fields that each handler clears
 * before completing them.
 */
using System;
using System.Threading.Tasks;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Core.Policies.Reconnect;
using SelneTia.CyleBex.Core.Promises;
using WebSocketSharp;

namespace SelneTia.CyleBex.Infrastructure.Websocket
{
	internal class WebsocketConnection : IWebsocketConnection
	{
		private const double DefaultBackOffTimeout = 1;
		private const int DefaultClamp = 5;
		private static readonly TimeSpan WaitTimePeriod = TimeSpan.FromMilliseconds(100);

		public IEscalationStrategy BackOffStrategy { get; set; }
		public IRetryStrategy RetryStrategy { get; set; }
		public TimeSpan AdditionalPingTimeout { get; set; }

		private readonly string _serverUrl;
		private readonly IDeferredCallFactory _deferredCallFactory;
		private readonly WebSocket _ws;
		/// <summary>
		/// Promise handed to Open callers, kept apart from _openPromise, which retries also use, so
		/// StopRetrying can fail the caller's wait alone.
		/// </summary>
		private IPromise _openPromiseExternal;
		private IPromise _openPromise;
		private IPromise _closePromise;
		private IDeferredCall _retryTimer;
		private IDeferredCall _pingTimer;
		private bool _isRetrying;
		private bool _shouldRetry;
		private int _numOfRetries;

		public WebsocketConnection(string serverUrl, IDeferredCallFactory deferredCallFactory)
		{
			_serverUrl = serverUrl;

			if (_serverUrl.StartsWith("http"))
			{
				_serverUrl = "ws" + _serverUrl.Substring("http".Length);
			}

			_deferredCallFactory = deferredCallFactory;

			_ws = new WebSocket(_serverUrl);
			_ws.OnOpen += HandleOnOpen;
			_ws.OnError += HandleOnError;
			_ws.OnMessage += HandleOnMessage;
			_ws.OnClose += HandleOnClose;

			// Hands this socket's WebSocketSharp output, at every level, to the adapter.
			_ws.Log.Level = WebSocketSharp.LogLevel.Trace;
			_ws.Log.Output = new WebsocketLogAdapter((level, s) => Log(level, s)).Output;
			BackOffStrategy = new ExponentialEscalationStrategy(DefaultBackOffTimeout, DefaultClamp);
			RetryStrategy = new InfiniteRetriesStrategy();
			AdditionalPingTimeout = TimeSpan.FromSeconds(5);
		}

		public bool IsAlive { get { return _ws.IsAlive; } }

		public TimeSpan PingTimeout { get; set; }

		public event Action OnOpen;
		public event Action OnClose;
		public event Action<string> OnMessage;
		public event Action<Exception> OnError;
		public event Action OnRecover;
		public event Action<LogLevel, string> OnLog;

		void HandleOnClose(object sender, CloseEventArgs e)
		{
			if (_pingTimer != null)
			{
				_pingTimer.Abort();
			}

			var isAlive = IsAlive;
			Log(LogLevel.Info, "Websocket closed");
			Log(LogLevel.Debug, "e.WasClean={0}, IsAlive={1}", e.WasClean, isAlive);

			// A clean close, or one after which the socket still reports alive, does not start
			// reconnection, and _isRetrying keeps a failed attempt's close from restarting the
			// loop.
			if (!_isRetrying && !e.WasClean && !isAlive)
			{
				StartRetrying();
			}

			// Cleared before dispatch so code run by the promise can call Close again and get a
			// new promise.
			var closePromise = _closePromise;
			_closePromise = null;

			if (closePromise != null)
			{
				closePromise.Dispatch();
			}

			if (OnClose != null)
			{
				OnClose();
			}
		}

		void StartRetrying()
		{
			// Returns while a loop is active so the attempt count is not reset to zero.
			if (_isRetrying)
			{
				return;
			}

			Log(LogLevel.Debug, "Start retrying");
			_shouldRetry = true;
			_numOfRetries = 0;
			RetryConnect();
		}

		void RetryConnect()
		{
			// StopRetrying clears _shouldRetry, so an attempt that fails after Close or Dispose
			// schedules no further attempt.
			if (!_shouldRetry)
			{
				return;
			}

			if (RetryStrategy != null && !RetryStrategy.ShouldRetry(_numOfRetries))
			{
				_isRetrying = false;
				return;
			}

			// Delay is 100 ms plus the back-off for this attempt number; with a back-off of 1 s,
			// the wait is 1.1 s.
			var timeForRetry = WaitTimePeriod;

			if (BackOffStrategy != null)
			{
				timeForRetry += BackOffStrategy.TimeForRetry(_numOfRetries);
			}

			// Stays true until a reconnect succeeds, RetryStrategy refuses or retrying is stopped,
			// which stops HandleOnClose from starting a second loop.
			_isRetrying = true;

			// Later attempts reuse the one deferred call by resetting it to the new delay instead
			// of creating another.
			if (_retryTimer != null)
			{
				_retryTimer.Reset(timeForRetry);
				return;
			}

			_retryTimer = _deferredCallFactory.Execute(timeForRetry, () =>
			{
				// Post-increment logs the count before this attempt, so the first attempt logs 0
				// and the next delay is computed for attempt 1.
				Log(LogLevel.Debug, "Retrying {0}...", _numOfRetries++);

				OpenConnection()
					.Then(() =>
					{
						Log(LogLevel.Debug, "Successfully recovered connection");
						_isRetrying = false;
						_shouldRetry = false;

						if (OnRecover != null)
						{
							OnRecover();
						}
					})
					.Fail(ex =>
					{
						Log(LogLevel.Debug, "Failed to recover");
						RetryConnect();
					});
			}, false, false);
		}

		void HandleOnMessage(object sender, MessageEventArgs e)
		{
			Log(LogLevel.Debug, "Received message: {0}", e.Data);

			// Each message restarts the ping countdown, so the liveness check only fires after
			// PingTimeout plus AdditionalPingTimeout without traffic.
			StartPeriodicPing();

			if (OnMessage != null)
			{
				OnMessage(e.Data);
			}
		}

		void HandleOnError(object sender, ErrorEventArgs e)
		{
			Log(LogLevel.Error, "An error occured: {0} {1}", e.Message, e.Exception);

			// Both pending promises fail with the socket's exception and are cleared first, so the
			// next Open or Close starts fresh. During retries, this failure drives the attempt's
			// Fail branch.
			var closePromise = _closePromise;
			var openPromise = _openPromise;
			_openPromise = null;
			_closePromise = null;

			if (closePromise != null)
			{
				closePromise.ReportFail(e.Exception);
			}

			if (openPromise != null)
			{
				openPromise.ReportFail(e.Exception);
			}

			if (OnError != null)
			{
				OnError(e.Exception);
			}
		}

		void HandleOnOpen(object sender, EventArgs e)
		{
			Log(LogLevel.Info, "Websocket opened");

			var openPromise = _openPromise;
			_openPromise = null;

			if (openPromise != null)
			{
				openPromise.Dispatch();
			}

			var promise = _openPromiseExternal;
			_openPromiseExternal = null;

			if (promise != null)
			{
				promise.Dispatch();
			}

			if (OnOpen != null)
			{
				OnOpen();
			}
		}

		public void StartPeriodicPing()
		{
			if (_pingTimer != null)
			{
				_pingTimer.Reset(PingTimeout + AdditionalPingTimeout);
				return;
			}

			_pingTimer = _deferredCallFactory
				.Execute(PingTimeout + AdditionalPingTimeout, () =>
				{
					// A dead socket is closed, which stops any loop, and retrying restarts once
					// the close settles; a live one reschedules the next check.
					if (!IsAlive)
					{
						Log(LogLevel.Info, "Ping failed");

						Close()
							.Finally(StartRetrying);
					}
					else
					{
						Log(LogLevel.Debug, "Ping ok");
						StartPeriodicPing();
					}
				}, false, true);
		}

		public IPromise Open()
		{
			// Overlapping Open calls share one pending promise until the socket opens or retrying
			// is stopped.
			if (_openPromiseExternal != null)
			{
				return _openPromiseExternal;
			}

			Log(LogLevel.Info, "Connecting to {0}", _serverUrl);

			_openPromiseExternal = new Promise();

			OpenConnection()
				.Then(() =>
				{
					_openPromiseExternal.Dispatch();
				});

			return _openPromiseExternal;
		}

		IPromise OpenConnection()
		{
			// Reconnect attempts and Open share this promise, so Connect runs once per
			// pending open.
			if (_openPromise != null)
			{
				return _openPromise;
			}

			Log(LogLevel.Info, "Service Connecting to {0}", _serverUrl);

			_openPromise = new Promise();
			// The package's ConnectAsync, SendAsync and CloseAsync rest on delegate BeginInvoke, which
			// .NET does not support; their blocking forms run on the thread pool instead.
			Task.Run(() => _ws.Connect());
			return _openPromise;
		}

		public IPromise Send(string msg)
		{
			Log(LogLevel.Debug, "Sending message: {0}", msg);

			var promise = new Promise();

			Task.Run(() => _ws.Send(msg)).ContinueWith(result =>
			{
				promise.Dispatch();
			});

			return promise;
		}

		public IPromise Close()
		{
			Log(LogLevel.Info, "Closing socket at {0}", _serverUrl);

			// Stops any retry loop first, failing a pending Open promise even when a close is
			// already under way.
			StopRetrying();

			if (_closePromise != null)
			{
				return _closePromise;
			}

			_closePromise = new Promise();

			Task.Run(() => _ws.Close());

			return _closePromise;
		}

		public void Dispose()
		{
			Log(LogLevel.Debug, "Disposing websocket");

			StopRetrying();

			if (_pingTimer != null)
			{
				_pingTimer.Abort();
			}

			_ws.OnOpen -= HandleOnOpen;
			_ws.OnError -= HandleOnError;
			_ws.OnMessage -= HandleOnMessage;
			_ws.OnClose -= HandleOnClose;

			if (_ws != null)
			{
				((IDisposable) _ws).Dispose();
			}
		}

		void StopRetrying()
		{
			var promise = _openPromiseExternal;
			_openPromiseExternal = null;

			if (promise != null)
			{
				promise.ReportFail(new Exception("Could not open socket connection, stopped retrying."));
			}

			if (_retryTimer != null)
			{
				_retryTimer.Abort();
			}

			_shouldRetry = false;
			_isRetrying = false;
		}

		void Log(LogLevel logLevel, string message, params object[] parameters)
		{
			// Formatting happens only when OnLog has a subscriber.
			if (OnLog != null)
			{
				OnLog(logLevel, string.Format(message, parameters));
			}
		}
	}
}
