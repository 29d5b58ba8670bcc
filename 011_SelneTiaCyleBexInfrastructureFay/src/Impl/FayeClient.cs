/*
 * Runs a Faye (Bayeux) long-polling client over a BayeuxConnection: it handshakes, keeps a long
 * poll open and hands the "data" value of each message to the receivers registered for that
 * message's channel. TryConnect drives connection attempts and arms a DeferredCall. That call's
 * delay comes from TimeoutStrategy, and when it fires it raises ConnectionFailed and tries again,
 * until RetryStrategy refuses. Every server response passes through OnFayeResponse and then
 * Process. Process sends queued subscribe and unsubscribe requests while the connection reports no
 * pending Request, then reopens the long poll. A watchdog timer is rearmed by each handshake or
 * connect response, and when it fires it drops the connection. The receiver map is also the lock
 * for the queues.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using CodeTitans.Bayeux;
using CodeTitans.JSon;
using SelneTia.CyleBex.Infrastructure.Reconnect;
using SelneTia.CyleBex.Infrastructure.Utility;

namespace SelneTia.CyleBex.Infrastructure.Faye.Impl
{
	using Timer = System.Threading.Timer;
	/// <summary>
	/// Faye Client Implementation that provides core functionality
	/// </summary>
	class FayeClient : IFayeClient
	{
		/// <summary>
		/// Passed to the default ExponentialEscalationStrategy in the constructor; replacing
		/// TimeoutStrategy bypasses them.
		/// </summary>
		private const double DefaultTimeout = 20;
		private const int DefaultClamp = 1;

		private const string Channel = "channel";

		/// <summary>
		/// Meta channels matched in OnFayeResponse; a response on any other channel is treated as
		/// data for subscribers.
		/// </summary>
		private const string Handshake = "/meta/handshake";
		private const string Connect = "/meta/connect";
		private const string Subscribe = "/meta/subscribe";
		private const string Unsubscribe = "/meta/unsubscribe";

		private const string ClientId = "clientId";
		private const string AdviceId = "advice";
		private const string TimeoutId = "timeout";

		private readonly string _url;

		private BayeuxConnection _connection;
		private Timer _connectionWatchdog;
		/// <summary>
		/// Watchdog due time in milliseconds, set by Alive from the server's advice.
		/// </summary>
		private int _connectionTimeout;
		/// <summary>
		/// Pending retry timeout armed by TryConnect; OnFayeConnected clears it so that it raises
		/// no ConnectionFailed.
		/// </summary>
		private DeferredCall _deferredCall;
		/// <summary>
		/// Attempts since the last success. TryConnect increments it before asking TimeoutStrategy
		/// for the delay, and it returns to 0 on connect, on disconnect, or when RetryStrategy
		/// refuses.
		/// </summary>
		private int _retryCount;

		/// <summary>
		/// Channels whose subscribe waits for the connection to have no pending Request; filled by
		/// Subscribe and by RecoverSubscriptions after each handshake.
		/// </summary>
		private readonly Queue<string> _channelsSubscribeQueue = new Queue<string>();
		/// <summary>
		/// Channels that Process has sent a subscribe for on the current connection, so a queued
		/// duplicate is skipped; cleared whenever the connection is dropped.
		/// </summary>
		private readonly List<string> _channelSubscription = new List<string>();
		private readonly Queue<string> _channelsUnsubscribeQueue = new Queue<string>();
		/// <summary>
		/// Receivers per channel; also the lock object guarding this map and both queues.
		/// </summary>
		private readonly Dictionary<string, List<Action<IJSonObject>>> _subscribers = new Dictionary<string, List<Action<IJSonObject>>>();

		public FayeClient( string url )
		{
			_url = url;
			_retryCount = 0;
			// One watchdog for the client, unarmed until Alive sets its due time.
			_connectionWatchdog = new Timer( OnWatchdog, null, Timeout.Infinite, Timeout.Infinite );
			// Either strategy can be replaced through its property; setting one to null makes
			// TryConnect return without connecting.
			TimeoutStrategy = new ExponentialEscalationStrategy( DefaultTimeout, DefaultClamp );
			RetryStrategy = new InfiniteRetriesStrategy();
		}

		#region Properties

		public IEscalationStrategy TimeoutStrategy { get; set; }
		public IRetryStrategy RetryStrategy { get; set; }
		public bool IsConnected { get; private set; }
		public bool IsSuspended { get; private set; }
		private bool IsSubscribeQueueEmpty { get { return _channelsSubscribeQueue.Count == 0 && _channelsUnsubscribeQueue.Count == 0; } }

		#endregion

		#region Self processing logic

		private void TryConnect()
		{
			ClearDeferredCall();
			if ( IsConnected || IsSuspended )
			{
				return;
			}

			// A refusal from RetryStrategy ends the retry cycle and resets the counter, so a later
			// Start begins again from attempt 1.
			if ( TimeoutStrategy == null || RetryStrategy == null || !RetryStrategy.ShouldRetry( _retryCount ) )
			{
				if ( _retryCount > 0 )
				{
					_retryCount = 0;
				}
				return;
			}

			// An existing connection that is not yet Disconnected is reused, so a retry while a
			// handshake is still in flight only rearms the timeout.
			if ( _connection == null || _connection.State == BayeuxConnectionState.Disconnected )
			{
				_connection = new BayeuxConnection( _url );
				_connection.ResponseReceived += OnFayeResponse;
				_connection.Disconnected += OnFayeDisconnected;
				_connection.Connected += OnFayeConnected;
				_connection.DataReceived += OnFayeData;
				_connection.ConnectionFailed += OnFayeConnectionFailed;
				_connection.Handshake();
			}
			// Because of the pre-increment, the first attempt asks for the delay of attempt 1.
			// Unless OnFayeConnected clears this call first, it raises ConnectionFailed and tries
			// again.
			_deferredCall = new DeferredCall( TimeoutStrategy.TimeForRetry( ++_retryCount ),
			                                 () =>
			                                 	{
			                                 		OnConnectionFailed( EventArgs.Empty );
			                                 		TryConnect();
			                                 	} );
		}

		private void ClearDeferredCall()
		{
			if ( _deferredCall == null )
			{
				return;
			}

			_deferredCall.Dispose();
			_deferredCall = null;
		}


		private void Process()
		{
			lock ( _subscribers )
			{
				if ( _connection == null )
				{
					return;
				}

				// The loop stops once the connection reports a pending Request; the rest stays
				// queued for the next response, which calls Process again.
				while ( _connection.Request == null && !IsSubscribeQueueEmpty )
				{
					if ( _channelsSubscribeQueue.Count > 0 )
					{
						var channel = _channelsSubscribeQueue.Dequeue();
						if ( !_channelSubscription.Contains( channel ) )
						{
							_connection.Subscribe( channel );
							_channelSubscription.Add( channel );
						}
					}
					else if ( _channelsUnsubscribeQueue.Count > 0 )
					{
						var channel = _channelsUnsubscribeQueue.Dequeue();
						if ( !_channelSubscription.Contains( channel ) )
						{
							_connection.Unsubscribe( channel );
							_channelSubscription.Remove( channel );
						}
					}
				}
			}

			// With nothing outstanding, this reopens the long poll so that the server can push
			// data.
			if ( _connection.Request == null && _connection.LongPollingRequest == null)
			{
				_connection.Connect();
			}
		}

		private void OnFayeData( object sender, BayeuxConnectionEventArgs args )
		{
		}

		private void RecoverSubscriptions()
		{
			lock ( _subscribers )
			{
				foreach ( var item in _subscribers )
				{
					// Every channel with receivers is requeued because a new connection has no
					// server-side subscriptions; Process, called at the end of the handshake
					// response, sends them.
					_channelsSubscribeQueue.Enqueue( item.Key );
				}
			}
		}

		private void OnFayeConnected( object sender, BayeuxConnectionEventArgs args )
		{
			// Only marks the transport as connected; the public Connected event is raised when the
			// handshake response arrives.
			_retryCount = 0;
			IsConnected = true;
			ClearDeferredCall();
		}

		/// <summary>
		/// A disconnect disarms the watchdog, resets the retry counter and reconnects at once, with
		/// no wait.
		/// </summary>
		private void OnFayeDisconnected( object sender, BayeuxConnectionEventArgs args )
		{
			_connectionWatchdog.Change( Timeout.Infinite, Timeout.Infinite );
			_connection = null;
			_channelSubscription.Clear();
			IsConnected = false;
			OnDisconnected();
			_retryCount = 0;
			// Stop sets IsSuspended before disconnecting, so after a Stop this call returns
			// without reconnecting.
			TryConnect();
		}

		/// <summary>
		/// The watchdog is disarmed; only the Disconnected event is raised, and only if the client
		/// was connected; reconnection is left to the pending deferred call, or starts here when
		/// none is pending because the connection had been made.
		/// </summary>
		private void OnFayeConnectionFailed( object sender, BayeuxConnectionEventArgs args )
		{
			_connectionWatchdog.Change( Timeout.Infinite, Timeout.Infinite );
			_connection = null;
			_channelSubscription.Clear();
			if ( IsConnected )
			{
				IsConnected = false;
				OnDisconnected();
			}
			OnConnectionFailed( args );
			if ( _deferredCall == null )
			{
				TryConnect();
			}
		}

		private void DeliverMessageToSubscribers( string channel, IJSonObject value )
		{
			// Receivers are copied under the lock and called outside it. A receiver may therefore
			// subscribe or unsubscribe during delivery without changing the list being walked, and
			// other threads are not held on the lock while receivers run.
			Action<IJSonObject>[] list = null;
			lock ( _subscribers )
			{
				if ( _subscribers.ContainsKey( channel ) )
				{
					list = new Action<IJSonObject>[_subscribers[channel].Count];
					_subscribers[channel].CopyTo( list );
				}
			}

			if ( list != null )
			{
				foreach ( var receiver in list )
				{
					receiver( value );
				}
			}
		}

		private void OnFayeResponse( object sender, BayeuxConnectionEventArgs args )
		{
			var message = args.Message;
			if ( message.Contains( Channel ) )
			{
				var command = message[Channel].StringValue;

				switch ( command )
				{
					// Alive runs first to arm the watchdog, and ClientID is stored before Process,
					// at the end of this method, sends the recovered subscriptions.
					case Handshake:
						Alive( message.Contains( AdviceId ) ? message[AdviceId] : null );
						_connection.ClientID = message[ClientId].StringValue;
						OnConnected();
						RecoverSubscriptions();
						break;

					case Connect:
						Alive( message.Contains( AdviceId ) ? message[AdviceId] : null );
						OnLongPollResponse( new JsonEventArg( message ) );
						break;

					case Subscribe:
						OnChannelSubscribed( new JsonEventArg( message ) );
						break;

					case Unsubscribe:
						OnChannelUnsubscribed( new JsonEventArg( message ) );
						break;

					default:
						// Only the data value reaches receivers; a message on a data channel
						// without it is dropped.
						if ( message.Contains( "data" ) )
						{
							DeliverMessageToSubscribers( command, message["data"] );
						}
						break;
				}
			}

			// Runs on every response, including ones with no channel field.
			Process();
		}

		private void Alive( IJSonObject iJSonObject )
		{
			// Without advice the watchdog gets 180000 ms (three minutes). An advice timeout is
			// doubled, so 30000 arms it for 60000 ms. Advice without a timeout reuses the previous
			// value.
			if ( iJSonObject == null )
			{
				_connectionTimeout = 180000;
			}
			else if ( iJSonObject.Contains( TimeoutId ) )
			{
				_connectionTimeout = iJSonObject[TimeoutId].Int32Value * 2;
			}
			_connectionWatchdog.Change( _connectionTimeout, Timeout.Infinite );
		}

		private void OnWatchdog( object state )
		{
			_connectionWatchdog.Change( Timeout.Infinite, Timeout.Infinite );
			// Faye can call this OnWatchdog again if we don't throw away it's connection object
			var faye = _connection;
			_connection = null;
			// Cleared before Disconnect, so that if the connection then reports Disconnected, the
			// TryConnect in OnFayeDisconnected is not stopped by the IsConnected check.
			IsConnected = false;
			_channelSubscription.Clear();
			faye.Disconnect();
		}

		#endregion

		#region Event handlers and related methods

		/// <summary>
		/// Generated on successful connection to the server
		/// </summary>
		public event EventHandler Connected;

		/// <summary>
		/// Generated when connection to the server is lost for any reason
		/// </summary>
		public event EventHandler Disconnected;

		/// <summary>
		/// Generated when the successful response to send a subscribe request to the service is received.
		/// This event doesn't notify that there have been any values received
		/// </summary>
		public event EventHandler<JsonEventArg> ChannelSubscribed;

		/// <summary>
		/// Generated when the successful response to send a unsubscribe request to the service is received.
		/// this event doesn't notify that there have been any changes to the channel
		/// </summary>
		public event EventHandler<JsonEventArg> ChannelUnsubscribed;

		/// <summary>
		/// Generated when server completes a long polling request to the server
		/// </summary>
		public event EventHandler<JsonEventArg> LongPollResponse;

		/// <summary>
		/// Generated when the connection to the server fails.
		/// There may be retries against this event
		/// </summary>
		public event EventHandler ConnectionFailed;

		protected virtual void OnConnected()
		{
			EventHandler handler = Connected;
			if ( handler != null )
			{
				handler( this, EventArgs.Empty );
			}
		}

		protected virtual void OnDisconnected()
		{
			EventHandler handler = Disconnected;
			if ( handler != null )
			{
				handler( this, EventArgs.Empty );
			}
		}

		protected virtual void OnChannelSubscribed( JsonEventArg e )
		{
			EventHandler<JsonEventArg> handler = ChannelSubscribed;
			if ( handler != null )
			{
				handler( this, e );
			}
		}

		protected virtual void OnChannelUnsubscribed( JsonEventArg e )
		{
			EventHandler<JsonEventArg> handler = ChannelUnsubscribed;
			if ( handler != null )
			{
				handler( this, e );
			}
		}

		protected virtual void OnLongPollResponse( JsonEventArg e )
		{
			EventHandler<JsonEventArg> handler = LongPollResponse;
			if ( handler != null )
			{
				handler( this, e );
			}
		}

		protected virtual void OnConnectionFailed( EventArgs args )
		{
			EventHandler handler = ConnectionFailed;
			if ( handler != null )
			{
				handler( this, args );
			}
		}

		#endregion

		void IFayeClient.Start()
		{
			// If connected and not suspended, nothing happens. If connected but suspended (Stop
			// was called and its disconnect is not yet handled), the long poll resumes on the same
			// connection.
			if ( IsConnected && _connection != null )
			{
				if ( IsSuspended )
				{
					IsSuspended = false;
					_connection.Connect();
				}
			}
			else
			{
				// Suspension is cleared first because TryConnect returns at once while suspended.
				IsSuspended = false;
				TryConnect();
			}
		}

		void IFayeClient.Stop()
		{
			// Set before Disconnect so that the disconnect handling does not reconnect. When the
			// client is not connected, only the flag is set; a pending deferred call still runs
			// once, raising ConnectionFailed, and its TryConnect then stops.
			IsSuspended = true;
			if ( !IsConnected )
			{
				return;
			}
			_connection.Disconnect();
		}

		public bool IsRunning
		{
			// Reports IsConnected only, so a client between retries reads as false.
			get { return IsConnected; }
		}

		void IFayeClient.Subscribe( string channel, Action<IJSonObject> receiver )
		{
			lock ( _subscribers )
			{
				// The first receiver for a channel sends the subscribe now, or queues it behind a
				// pending Request. With no connection nothing is sent, and the next handshake
				// picks the channel up through RecoverSubscriptions.
				if ( !_subscribers.ContainsKey( channel ) )
				{
					_subscribers.Add( channel, new List<Action<IJSonObject>>() );

					if ( _connection != null )
					{
						if ( _connection.Request == null )
						{
							_connection.Subscribe( channel );
						}
						else
						{
							_channelsSubscribeQueue.Enqueue( channel );
						}
					}
				}

				// Uses delegate equality: a receiver equal to one already registered for the
				// channel is not added twice.
				foreach ( var action in _subscribers[channel] )
				{
					if ( action == receiver )
					{
						return;
					}
				}

				_subscribers[channel].Add( receiver );
			}
		}

		void IFayeClient.Unsubscribe( string channel, Action<IJSonObject> receiver )
		{
			lock ( _subscribers )
			{
				if ( !_subscribers.ContainsKey( channel ) )
				{
					return;
				}

				// Removing a receiver that is not registered changes nothing.
				_subscribers[channel].Remove( receiver );

				if ( _subscribers[channel].Count == 0 )
				{
					// Once the last receiver is gone the channel is dropped, so a later handshake
					// does not recover it. With a connection, the unsubscribe is sent now or
					// queued behind a pending Request.
					_subscribers.Remove( channel );

					if ( _connection == null )
					{
						return;
					}

					if ( _connection.Request == null )
					{
						_connection.Unsubscribe( channel );
					}
					else
					{
						_channelsUnsubscribeQueue.Enqueue( channel );
					}
				}
			}
		}

		#region IDisposable implementation

		public void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		protected virtual void Dispose( bool disposing )
		{
			if ( !disposing )
			{
				return;
			}

			if ( _connection != null )
			{
				// Handlers are detached before Dispose so that events raised during teardown do
				// not reach this client.
				_connection.ResponseReceived -= OnFayeResponse;
				_connection.Disconnected -= OnFayeDisconnected;
				_connection.Connected -= OnFayeConnected;
				_connection.DataReceived -= OnFayeData;
				_connection.ConnectionFailed -= OnFayeConnectionFailed;

				_connection.Dispose();
			}

			// Stops any pending retry from calling TryConnect after disposal.
			ClearDeferredCall();
		}

		#endregion

	}
}
