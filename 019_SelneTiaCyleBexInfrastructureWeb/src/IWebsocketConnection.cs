/*
 * Defines a websocket client whose Open, Send and Close return promises and whose events report
 * opening, closing, messages, errors, recovery and log lines. Pluggable retry and back-off
 * strategies and two ping timeouts control reconnection.
 */
using System;
using SelneTia.CyleBex.Core.Policies.Reconnect;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.CyleBex.Infrastructure.Websocket
{
	public enum LogLevel
	{
		Trace,
		Debug,
		Info,
		Warning,
		Error,
		Fatal
	};

	public interface IWebsocketConnection : IDisposable
	{
		bool IsAlive { get; }
		event Action OnOpen;
		event Action OnClose;
		event Action<string> OnMessage;
		event Action<Exception> OnError;
		event Action OnRecover;
		event Action<LogLevel, string> OnLog;

		IPromise Open();
		IPromise Send(string msg);
		IPromise Close();
		IEscalationStrategy BackOffStrategy { get; set; }
		IRetryStrategy RetryStrategy { get; set; }
		TimeSpan PingTimeout { get; set; }
		TimeSpan AdditionalPingTimeout { get; set; }
		void StartPeriodicPing();
	}
}
