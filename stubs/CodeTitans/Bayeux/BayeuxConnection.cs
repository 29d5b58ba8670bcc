// Stands in for CodeTitans.Bayeux.BayeuxConnection of the CodeTitans Bayeux client library.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using CodeTitans.JSon;

namespace CodeTitans.Bayeux
{
	/// <summary>
	/// Bayeux 1.0 client over the long-polling transport (JSON arrays POSTed to one url).
	/// Handshake, Subscribe, Unsubscribe, Publish and Disconnect go out one at a time: Request
	/// holds the one in flight. Connect is the long poll: LongPollingRequest holds it until the
	/// server answers. Every message of a reply is raised through ResponseReceived, then the whole
	/// reply once through DataReceived. Events are raised on worker threads.
	/// </summary>
	public class BayeuxConnection : IDisposable
	{
		private const string LongPolling = "long-polling";
		private const string HandshakeChannel = "/meta/handshake";
		private const string ConnectChannel = "/meta/connect";
		private const string SubscribeChannel = "/meta/subscribe";
		private const string UnsubscribeChannel = "/meta/unsubscribe";
		private const string DisconnectChannel = "/meta/disconnect";

		/// <summary>
		/// Time allowed to every request but the long poll.
		/// </summary>
		private static readonly TimeSpan RequestTimeout = TimeSpan.FromSeconds(30);
		/// <summary>
		/// Added to the server's advised poll timeout before a long poll is given up.
		/// </summary>
		private static readonly TimeSpan PollMargin = TimeSpan.FromSeconds(30);

		private readonly string _url;
		private readonly object _sync = new object();
		private readonly HttpClient _http = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
		private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
		private CancellationTokenSource _pollCancel;
		private readonly HashSet<string> _subscriptions = new HashSet<string>();
		private int _nextId;
		private bool _disposed;

		// Server advice (milliseconds); the defaults hold until the server gives its own.
		private string _adviceReconnect = "retry";
		private int _adviceInterval;
		private int _adviceTimeout = 60000;

		public BayeuxConnection(string url) : this(url, false)
		{
		}

		/// <summary>
		/// allowWebsocket is taken for the callers' sake: this client always uses long-polling.
		/// </summary>
		public BayeuxConnection(string url, bool allowWebsocket)
		{
			_url = url;
			State = BayeuxConnectionState.Disconnected;
		}

		#region Properties

		public BayeuxConnectionState State { get; private set; }

		/// <summary>
		/// Given by the server in the handshake reply; sent with every later message.
		/// </summary>
		public string ClientID { get; set; }

		public BayeuxConnectionTypes DefaultConnectionType
		{
			get { return BayeuxConnectionTypes.LongPolling; }
		}

		/// <summary>
		/// JSON text of the handshake, subscribe, unsubscribe, publish or disconnect request in
		/// flight; null when none is.
		/// </summary>
		public string Request { get; private set; }

		/// <summary>
		/// JSON text of the connect request in flight; null when no long poll is open.
		/// </summary>
		public string LongPollingRequest { get; private set; }

		#endregion

		#region Events

		/// <summary>
		/// The handshake succeeded; State is Connected and ClientID set.
		/// </summary>
		public event EventHandler<BayeuxConnectionEventArgs> Connected;

		/// <summary>
		/// The connection ended: a disconnect was answered (or failed), or the server advised a new
		/// handshake or no reconnection.
		/// </summary>
		public event EventHandler<BayeuxConnectionEventArgs> Disconnected;

		/// <summary>
		/// One message of a reply: meta replies and data delivered on subscribed channels.
		/// </summary>
		public event EventHandler<BayeuxConnectionEventArgs> ResponseReceived;

		/// <summary>
		/// A whole reply, after its messages went through ResponseReceived.
		/// </summary>
		public event EventHandler<BayeuxConnectionEventArgs> DataReceived;

		/// <summary>
		/// The server could not be reached or answered with an error status, or refused the
		/// handshake. State is Disconnected.
		/// </summary>
		public event EventHandler<BayeuxConnectionEventArgs> ConnectionFailed;

		#endregion

		#region Requests

		public bool Subscribed(string channel)
		{
			lock (_sync)
			{
				return _subscriptions.Contains(channel);
			}
		}

		public void Handshake()
		{
			string body;
			lock (_sync)
			{
				CheckCanSend(false);
				if (State != BayeuxConnectionState.Disconnected)
				{
					throw new InvalidOperationException("Handshake already made");
				}
				State = BayeuxConnectionState.Connecting;
				ClientID = null;
				_subscriptions.Clear();
				body = Message(HandshakeChannel, writer =>
				{
					writer.WriteString("version", "1.0");
					writer.WriteString("minimumVersion", "1.0");
					writer.WriteStartArray("supportedConnectionTypes");
					writer.WriteStringValue(LongPolling);
					writer.WriteEndArray();
				});
				Request = body;
			}
			Post(HandshakeChannel, body, _cancel.Token, 0, RequestTimeout);
		}

		/// <summary>
		/// Opens the long poll, after the interval the server advised. Does nothing while one is
		/// open.
		/// </summary>
		public void Connect()
		{
			string body;
			CancellationToken token;
			int delay;
			TimeSpan timeout;
			lock (_sync)
			{
				CheckCanSend(true);
				if (LongPollingRequest != null)
				{
					return;
				}
				body = Message(ConnectChannel, writer => writer.WriteString("connectionType", LongPolling));
				LongPollingRequest = body;
				_pollCancel = CancellationTokenSource.CreateLinkedTokenSource(_cancel.Token);
				token = _pollCancel.Token;
				delay = _adviceInterval;
				timeout = TimeSpan.FromMilliseconds(_adviceTimeout) + PollMargin;
			}
			Post(ConnectChannel, body, token, delay, timeout);
		}

		public void Subscribe(string channel)
		{
			Send(SubscribeChannel, writer => writer.WriteString("subscription", channel));
		}

		public void Unsubscribe(string channel)
		{
			Send(UnsubscribeChannel, writer => writer.WriteString("subscription", channel));
		}

		/// <summary>
		/// Publishes data on a channel; the server's acknowledgement comes through
		/// ResponseReceived.
		/// </summary>
		public void Publish(string channel, IJSonObject data)
		{
			Send(channel, writer =>
			{
				writer.WritePropertyName("data");
				writer.WriteRawValue(data.ToString());
			});
		}

		/// <summary>
		/// Closes the long poll and tells the server; Disconnected follows the reply, or at once
		/// when there is no session to end.
		/// </summary>
		public void Disconnect()
		{
			string body = null;
			lock (_sync)
			{
				if (_disposed)
				{
					return;
				}
				ClosePoll();
				if (State == BayeuxConnectionState.Connected)
				{
					body = Message(DisconnectChannel, null);
					Request = body;
				}
				else
				{
					Drop();
				}
			}

			if (body != null)
			{
				Post(DisconnectChannel, body, _cancel.Token, 0, RequestTimeout);
			}
			else
			{
				var args = new BayeuxConnectionEventArgs(0, "Not connected", null, null);
				Task.Run(() => Raise(Disconnected, args));
			}
		}

		/// <summary>
		/// Drops every request in flight without telling the server and raises nothing.
		/// </summary>
		public void AbandonConnection()
		{
			lock (_sync)
			{
				_cancel.Cancel();
				Drop();
			}
		}

		public void Dispose()
		{
			lock (_sync)
			{
				if (_disposed)
				{
					return;
				}
				_disposed = true;
				_cancel.Cancel();
				Drop();
			}
			_http.Dispose();
		}

		private void Send(string channel, Action<Utf8JsonWriter> members)
		{
			string body;
			lock (_sync)
			{
				CheckCanSend(true);
				if (Request != null)
				{
					throw new InvalidOperationException("Another request is in progress");
				}
				body = Message(channel, members);
				Request = body;
			}
			Post(channel, body, _cancel.Token, 0, RequestTimeout);
		}

		private void CheckCanSend(bool needsSession)
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(GetType().Name);
			}
			if (needsSession && State != BayeuxConnectionState.Connected)
			{
				throw new InvalidOperationException("Not connected: a handshake must succeed first");
			}
		}

		/// <summary>
		/// One message in an array, with the channel, a fresh id and the client id when known.
		/// </summary>
		private string Message(string channel, Action<Utf8JsonWriter> members)
		{
			using (var stream = new MemoryStream())
			{
				using (var writer = new Utf8JsonWriter(stream))
				{
					writer.WriteStartArray();
					writer.WriteStartObject();
					writer.WriteString("channel", channel);
					writer.WriteString("id", (++_nextId).ToString());
					if (ClientID != null)
					{
						writer.WriteString("clientId", ClientID);
					}
					if (members != null)
					{
						members(writer);
					}
					writer.WriteEndObject();
					writer.WriteEndArray();
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		private void ClosePoll()
		{
			if (_pollCancel != null)
			{
				_pollCancel.Cancel();
				_pollCancel = null;
			}
			LongPollingRequest = null;
		}

		private void Drop()
		{
			ClosePoll();
			Request = null;
			State = BayeuxConnectionState.Disconnected;
			_subscriptions.Clear();
		}

		#endregion

		#region Replies

		private void Post(string channel, string body, CancellationToken token, int delay, TimeSpan timeout)
		{
			// Runs on its own; PostAsync reports every outcome through the events.
			PostAsync(channel, body, token, delay, timeout);
		}

		private async Task PostAsync(string channel, string body, CancellationToken token, int delay, TimeSpan timeout)
		{
			HttpStatusCode status = 0;
			string description = null;
			IJSonObject reply = null;
			try
			{
				if (delay > 0)
				{
					await Task.Delay(delay, token).ConfigureAwait(false);
				}
				using (var limit = CancellationTokenSource.CreateLinkedTokenSource(token))
				using (var content = new StringContent(body, Encoding.UTF8, "application/json"))
				{
					limit.CancelAfter(timeout);
					using (var response = await _http.PostAsync(_url, content, limit.Token).ConfigureAwait(false))
					{
						status = response.StatusCode;
						description = response.ReasonPhrase;
						var text = await response.Content.ReadAsStringAsync(limit.Token).ConfigureAwait(false);
						if (response.IsSuccessStatusCode)
						{
							reply = new JSonReader().ReadAsJSonObject(text);
						}
					}
				}
			}
			catch (Exception e)
			{
				// A request cancelled by Disconnect, AbandonConnection or Dispose ends silently.
				if (token.IsCancellationRequested)
				{
					return;
				}
				description = e is OperationCanceledException ? "Timed out" : e.Message;
			}

			if (reply != null)
			{
				try
				{
					OnReply(channel, body, reply, status, description);
				}
				catch (Exception e)
				{
					OnFailure(channel, body, status, "Invalid reply: " + e.Message);
				}
			}
			else
			{
				OnFailure(channel, body, status, description);
			}
		}

		private void OnReply(string requestChannel, string body, IJSonObject reply, HttpStatusCode status, string description)
		{
			var messages = new List<IJSonObject>();
			if (reply.IsArray)
			{
				messages.AddRange(reply.ArrayItems);
			}
			else
			{
				messages.Add(reply);
			}

			IJSonObject connected = null;
			var refused = false;
			IJSonObject refusal = null;
			var dropped = false;
			lock (_sync)
			{
				if (_disposed || !Free(body))
				{
					return;
				}

				foreach (var message in messages)
				{
					var channel = Text(message, "channel");
					var successful = message.Contains("successful") && message["successful"].BooleanValue;
					if (message.Contains("advice"))
					{
						ReadAdvice(message["advice"]);
					}

					switch (channel)
					{
						case HandshakeChannel:
							if (successful && message.Contains("clientId"))
							{
								ClientID = message["clientId"].StringValue;
								State = BayeuxConnectionState.Connected;
								connected = message;
							}
							else
							{
								Drop();
								refused = true;
								refusal = message;
							}
							break;

						case ConnectChannel:
							// A refused connect, or advice other than retry, means the session is
							// gone: the client has to handshake again (or stay away).
							if (!successful || _adviceReconnect != "retry")
							{
								Drop();
								dropped = true;
							}
							break;

						case SubscribeChannel:
							if (successful)
							{
								_subscriptions.Add(Text(message, "subscription"));
							}
							break;

						case UnsubscribeChannel:
							if (successful)
							{
								_subscriptions.Remove(Text(message, "subscription"));
							}
							break;
					}
				}

				if (requestChannel == DisconnectChannel)
				{
					Drop();
					dropped = true;
				}
				else if (requestChannel == HandshakeChannel && State == BayeuxConnectionState.Connecting)
				{
					// The reply held no handshake answer.
					Drop();
					refused = true;
				}
			}

			if (connected != null)
			{
				Raise(Connected, new BayeuxConnectionEventArgs(status, description, reply, connected));
			}
			foreach (var message in messages)
			{
				Raise(ResponseReceived, new BayeuxConnectionEventArgs(status, description, reply, message));
			}
			Raise(DataReceived, new BayeuxConnectionEventArgs(status, description, reply, null));
			if (refused)
			{
				var error = (refusal != null ? Text(refusal, "error") : null) ?? "Handshake refused";
				Raise(ConnectionFailed, new BayeuxConnectionEventArgs(status, error, reply, refusal));
			}
			if (dropped)
			{
				Raise(Disconnected, new BayeuxConnectionEventArgs(status, description, reply, null));
			}
		}

		/// <summary>
		/// A failed disconnect still ends the connection; any other failure drops it as failed.
		/// Requests still in flight then are dropped with it, so their failures stay silent.
		/// </summary>
		private void OnFailure(string requestChannel, string body, HttpStatusCode status, string description)
		{
			EventHandler<BayeuxConnectionEventArgs> handler;
			lock (_sync)
			{
				if (_disposed || !Free(body))
				{
					return;
				}
				handler = requestChannel == DisconnectChannel ? Disconnected : ConnectionFailed;
				Drop();
			}
			Raise(handler, new BayeuxConnectionEventArgs(status, description, null, null));
		}

		/// <summary>
		/// Frees the line that carried this request. False when the request was dropped meanwhile
		/// (by Disconnect or a failure): its outcome no longer counts.
		/// </summary>
		private bool Free(string body)
		{
			if (ReferenceEquals(Request, body))
			{
				Request = null;
				return true;
			}
			if (ReferenceEquals(LongPollingRequest, body))
			{
				LongPollingRequest = null;
				_pollCancel = null;
				return true;
			}
			return false;
		}

		private void ReadAdvice(IJSonObject advice)
		{
			if (advice.Contains("reconnect"))
			{
				_adviceReconnect = advice["reconnect"].StringValue;
			}
			if (advice.Contains("interval"))
			{
				_adviceInterval = advice["interval"].Int32Value;
			}
			if (advice.Contains("timeout"))
			{
				_adviceTimeout = advice["timeout"].Int32Value;
			}
		}

		private static string Text(IJSonObject message, string name)
		{
			return message.Contains(name) ? message[name].StringValue : null;
		}

		/// <summary>
		/// A handler that throws does not stop the connection's own work.
		/// </summary>
		private void Raise(EventHandler<BayeuxConnectionEventArgs> handler, BayeuxConnectionEventArgs args)
		{
			if (handler == null)
			{
				return;
			}
			try
			{
				handler(this, args);
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.TraceError("Bayeux event handler failed: {0}", e);
			}
		}

		#endregion
	}
}
