using System;
using CodeTitans.JSon;
using SelneTia.CyleBex.Infrastructure.Reconnect;

namespace SelneTia.CyleBex.Infrastructure.Faye
{
	/// <summary>
	/// Intreface provided by Faye Client to its users
	/// </summary>
	public interface IFayeClient : IDisposable
	{
		/// <summary>
		/// Escalation strategy for connection timeout
		/// </summary>
		IEscalationStrategy TimeoutStrategy { get; set; }

		/// <summary>
		/// Retry strategy for connection attempts
		/// </summary>
		IRetryStrategy RetryStrategy { get; set; }

		/// <summary>
		/// Property to check if logic of connection retry is active or not.
		/// This call is supposed to be thread-safe.
		/// It's intended purpose is to provide a snapshot of the current state and should
		/// not be used to provide subscription/unsubscription process control
		/// </summary>
		bool IsRunning { get; }

		/// <summary>
		/// Generated on successful connection to the server
		/// </summary>
		event EventHandler Connected;

		/// <summary>
		/// Generated when connection to the server is lost for any reason
		/// </summary>
		event EventHandler Disconnected;

		/// <summary>
		/// Generated when the successful response to send a subscribe request to the service is received.
		/// This event doesn't notify that there have been any values received
		/// </summary>
		event EventHandler<JsonEventArg> ChannelSubscribed;

		/// <summary>
		/// Generated when the successful response to send a unsubscribe request to the service is received.
		/// this event doesn't notify that there have been any changes to the channel
		/// </summary>
		event EventHandler<JsonEventArg> ChannelUnsubscribed;

		/// <summary>
		/// Generated when server completes a long polling request to the server
		/// </summary>
		event EventHandler<JsonEventArg> LongPollResponse;

		/// <summary>
		/// Generated when the connection to the server fails.
		/// There may be retries against this event
		/// </summary>
		event EventHandler ConnectionFailed;

		/// <summary>
		/// Start the Faye client.
		/// If connection is already established this method will not do anything
		/// </summary>
		void Start();

		/// <summary>
		/// Stop the Faye client.
		/// If client is connect, this call will disconnect the client.
		/// Any pending connection attempts will be canceled.
		/// </summary>
		void Stop();

		/// <summary>
		/// Subscribe to changes on a channel.
		/// If Faye client is already connected the subscription will be performed
		/// immediately, otherwise it will be done after the connection becomes alive
		/// </summary>
		/// <param name="channel">Channel name to subscribe to, must begin with a '/' character</param>
		/// <param name="receiver">Action delegate to be called when the value is changed</param>
		void Subscribe( string channel, Action<IJSonObject> receiver );

		/// <summary>
		/// Unsubscribe from a channel
		/// </summary>
		/// <param name="channel"></param>
		void Unsubscribe( string channel, Action<IJSonObject> receiver );
	}
}
