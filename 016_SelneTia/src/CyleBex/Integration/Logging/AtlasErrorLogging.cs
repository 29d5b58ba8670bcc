/*
 * Sends error and exception log messages to the server through the Atlas client, one request at a
 * time. The log target queues each such message with a stack trace. The static service holds the
 * queue and the single in-flight request, and each completed request clears it and tries the next.
 * Every Log call, at any level, also tries to send, so queued errors go out once the network and
 * client become ready.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Networking.Reachability;
using SelneTia.CyleBex.Integration.Atlas;

namespace SelneTia.CyleBex.Integration.Logging
{
    public class AtlasErrorLogTarget : ILogTarget
    {
        public void Log(string message, LogLevel logLevel, object source = null, long timestamp = 0)
        {
            if (logLevel == LogLevel.Error || logLevel == LogLevel.Exception)
            {
                try
                {
                    throw new Exception();
                }
                catch (Exception e)
                {
                    ErrorLoggingService.EnqueueError(message, e.StackTrace);
                }
            }

            // This runs for every level, so any log line can restart sending after the network or
            // client has come back.
            ErrorLoggingService.SendNextError();
        }
    }

    public static class ErrorLoggingService
    {
        class LogMessage
        {
            public string Type;
            public string Message;
            public IDictionary<string, string> CustomParams;
        }

        /// <summary>
        /// Shared, unbounded first-in first-out queue. Messages stay in it until every sending
        /// condition holds.
        /// </summary>
        private static readonly Queue<LogMessage> _logQueue = new Queue<LogMessage>();
        /// <summary>
        /// Non-null while a request is pending. That keeps at most one request in flight.
        /// </summary>
        private static IBasePromise _currentLogRequest;

        public static void EnqueueError(string message, string stackTrace = null)
        {
            LogMessage logMessage;

            // With a trace, the message gets the traced type and carries the trace in its custom
            // parameters. Without one, CustomParams stays null.
            if (stackTrace != null)
            {
                logMessage = new LogMessage
                {
                    Type = "unity_client_error_with_trace",
                    Message = message,
                    CustomParams = new Dictionary<string, string>
                    {
                        {"error_stacktrace", stackTrace}
                    }
                };
            }
            else
            {
                logMessage = new LogMessage
                {
                    Type = "unity_client_error",
                    Message = message
                };
            }

            _logQueue.Enqueue(logMessage);
            SendNextError();
        }

        public static void SendNextError()
        {
            // All four conditions must hold. If any fails, nothing is dequeued and the message
            // waits for the next Log or Enqueue call.
            if (NetworkConnectivity.IsInternetReachable &&
                _currentLogRequest == null &&
                _logQueue.Count > 0 &&
                AtlasComponent.IsClientInitialized)
            {
                var nextError = _logQueue.Dequeue();

                // The message is dequeued before the request. Finally clears the slot and calls
                // back in, so the queue drains one message at a time, and this message is never
                // put back.
                _currentLogRequest = AtlasComponent.Client.LogError(nextError.Type, nextError.Message, nextError.CustomParams)
                    .Finally(() =>
                    {
                        _currentLogRequest = null;
                        SendNextError();
                    });
            }
        }
    }
}
