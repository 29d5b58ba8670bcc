/*
 * Translates WebSocketSharp log entries into this library's LogLevel values and passes on only the
 * message text to one callback. WebsocketConnection routes that callback into its OnLog event, so
 * the library's diagnostics arrive alongside its own.
 */
using System;
using WebSocketSharp;

namespace SelneTia.CyleBex.Infrastructure.Websocket
{
	internal class WebsocketLogAdapter
	{
		private readonly Action<LogLevel, string> _logger;

		public WebsocketLogAdapter(Action<LogLevel, string> logger)
		{
			_logger = logger;
		}

		/// <summary>
		/// Plugs into WebSocketSharp's Logger.Output, which has no ILogger hook.
		/// </summary>
		public void Output(LogData data, string file)
		{
			// Levels not matched by the five cases above, such as Fatal, fall to the default and
			// go through the Fatal method.
			switch (data.Level)
			{
				case WebSocketSharp.LogLevel.Trace: Trace(data.Message); break;
				case WebSocketSharp.LogLevel.Debug: Debug(data.Message); break;
				case WebSocketSharp.LogLevel.Info: Info(data.Message); break;
				case WebSocketSharp.LogLevel.Warn: Warn(data.Message); break;
				case WebSocketSharp.LogLevel.Error: Error(data.Message); break;
				default: Fatal(data.Message); break;
			}
		}

		public void Debug(string message)
		{
			// Each forwarding method does nothing when no callback was supplied.
			if (_logger != null)
			{
				_logger(LogLevel.Trace, message);
			}
		}

		public void Fatal(string message)
		{
			if (_logger != null)
			{
				_logger(LogLevel.Error, message);
			}
		}

		public void Warn(string message)
		{
			if (_logger != null)
			{
				_logger(LogLevel.Warning, message);
			}
		}

		public void Trace(string message)
		{
			if (_logger != null)
			{
				_logger(LogLevel.Trace, message);
			}
		}

		public void Error(string message)
		{
			if (_logger != null)
			{
				_logger(LogLevel.Error, message);
			}
		}

		public void Info(string message)
		{
			if (_logger != null)
			{
				_logger(LogLevel.Trace, message);
			}
		}
	}
}
