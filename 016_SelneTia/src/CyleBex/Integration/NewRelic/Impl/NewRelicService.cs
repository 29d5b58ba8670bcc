/*
 * Reports app errors and Facebook call outcomes to New Relic as custom events, and passes network
 * request timings and failures to the agent. Each event carries the application name from
 * Initialize and the ids of the latest complete player received from the data router. Events also
 * carry a context log built from the buffered log target. The free-text fields of one event share
 * a 5000-character budget, enforced through Truncate. Exception events add an MD5 hex digest of
 * the trace, so identical traces share a key. The network methods do nothing until IsInitialised
 * is set.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Logging;
using SelneTia.CyleBex.Integration.Routing;

namespace SelneTia.CyleBex.Integration.NewRelic.Impl
{
    internal partial class NewRelicService : INewRelicService
    {
        private const string ExceptionKey = "Exception";
        private const string FacebookEventKey = "FacebookEvent";
        private const string ConditionKey = "condition";
        private const string TraceKey = "trace";
        private const string FacebookEventNameKey = "facebook_event_name";
        private const string FacebookResultKey = "facebook_result";
        private const string FacebookErrorKey = "facebook_error";
        private const string AppNameKey = "application";
        private const string PlatformAccountIdKey = "platform_id";
        private const string GameAccountIdKey = "account_id";
        private const string ContextLogKey = "context_log";
        private const string MD5HashKey = "md5_hash";
        private const string ChannelKey = "channel";
        /// <summary>
        /// Shared budget for trace plus context, or for result plus error plus context, within one
        /// event.
        /// </summary>
        private const int MaxTotalLogLength = 5000;

        private string _applicationName;

        public NewRelicService(NewRelicAgent agent, IDataRouterService router)
        {
            Agent = agent;
            // Only a player with both ids non-empty replaces CurrentUser. An incomplete one is
            // ignored and the previous player stays.
            router.Subscribe<IPlayer>(user =>
            {
                if (string.IsNullOrEmpty(user.GameAccountId) || string.IsNullOrEmpty(user.PlatformAccountId))
                {
                    return;
                }
                CurrentUser = user;
            });
        }

        #region INewRelicService implementation

        public NewRelicAgent Agent { get; private set; }
        public bool IsInitialised { get; private set; }
        public IPlayer CurrentUser { get; private set; }

        public void RecordExceptionEvent(string condition, string trace, string contextLog = null, string channel = null)
        {
            // An explicit context log, even an empty one, is kept as given, and only null pulls
            // the buffer. The buffer gets the budget the trace leaves: a 1200-character trace
            // leaves 3800.
            if (contextLog == null && BufferedLogTarget.IsAvailable)
            {
                contextLog = Truncate(string.Join(",", BufferedLogTarget.Buffer), MaxTotalLogLength - trace.Length);
            }

            // A missing user or application name is sent as an empty string, so every key is
            // present in each event.
            NewRelicAgent.RecordEvent(ExceptionKey, new Dictionary<string, object>()
            {
                { ConditionKey, condition },
                { TraceKey, trace },
                { AppNameKey, _applicationName ?? string.Empty },
                { PlatformAccountIdKey, CurrentUser == null ? string.Empty : CurrentUser.PlatformAccountId},
                { GameAccountIdKey, CurrentUser == null ? string.Empty : CurrentUser.GameAccountId},
                { ContextLogKey, contextLog ?? string.Empty},
                { MD5HashKey, CreateMD5Hash(trace) },
                { ChannelKey, channel ?? string.Empty }
            });
        }

        public void RecordFacebookEvent(string name, string result, string error)
        {
            error = error ?? string.Empty;
            // The error is kept whole and the result is cut to the space the error leaves. Context
            // gets what remains: a 1000-character error and a 2000-character result leave 2000 for
            // context.
            result = result == null ? string.Empty : Truncate(result, MaxTotalLogLength - error.Length);
            var availableSpace = result.Length + error.Length;

            var context = string.Empty;
            // When result and error already fill the budget, the context stays empty.
            if (availableSpace < MaxTotalLogLength && BufferedLogTarget.IsAvailable)
            {
                context = Truncate(string.Join(",", BufferedLogTarget.Buffer), MaxTotalLogLength - availableSpace);
            }
            
            NewRelicAgent.RecordEvent(FacebookEventKey, new Dictionary<string, object>()
            {
                { FacebookEventNameKey, name },
                { FacebookResultKey, result },
                { FacebookErrorKey, error },
                { AppNameKey, _applicationName ?? string.Empty },
                { PlatformAccountIdKey, CurrentUser == null ? string.Empty : CurrentUser.PlatformAccountId},
                { GameAccountIdKey, CurrentUser == null ? string.Empty : CurrentUser.GameAccountId},
                { ContextLogKey, context }
            });
        }

        public void Initialize(string appToken, string version, string appName = null, bool httpResponseBodyCapture = false)
        {
            // Stored before the branch so both setup paths tag events with this name. Null becomes
            // an empty string when events are built.
            _applicationName = appName;
            // The context's service sets up the agent it was given instead.
            if (_agent != null)
            {
                // This path returns before IsInitialised is set in this method.
                Configure(_agent, appToken, version, httpResponseBodyCapture);
                return;
            }
            // Crash reporting and analytics events are always switched on here, and the token is
            // written to the Android token field.
            Agent.httpResponseBodyCapture = httpResponseBodyCapture;
            Agent.crashReporting = true;
            Agent.applicationVersion = version;
            Agent.androidApplicationToken = appToken;
            Agent.analyticsEvents = true;
            IsInitialised = true;
        }

        public void NoticeNetworkFailure(string url, string httpMethod, Timer timer, long statusCode, string message)
        {
            if (!IsInitialised || url == null) return;

            // A null timer is replaced with a new one, so Stop can run and the agent still
            // receives a timer.
            timer = timer ?? new Timer();
            timer.Stop();

            // 400–499 gives BadURL, and 500 and above gives BadServerResponse. Anything else, such
            // as 0 or 302, stays NetworkConnectionLost. For example, 404 gives BadURL and 503
            // gives BadServerResponse.
            var failureCode = NewRelicAgent.NetworkFailureCode.NetworkConnectionLost;
            if (statusCode >= 400 && statusCode < 500)
            {
                failureCode = NewRelicAgent.NetworkFailureCode.BadURL;
            }
            else if (statusCode >= 500)
            {
                failureCode = NewRelicAgent.NetworkFailureCode.BadServerResponse;
            }

            NewRelicAgent.NoticeNetworkFailure(url, httpMethod, timer, failureCode, message);
        }

        public void NoticeNetworkRequest(string url, string httpMethod, Timer timer, int statusCode, int bytesSent, int bytesReceived, Dictionary<string, object> headers, Dictionary<string, object> parameters, byte[] data)
        {
            if (!IsInitialised || url == null) return;

            timer = timer ?? new Timer();
            timer.Stop();

            NewRelicAgent.NoticeNetworkRequest(url, httpMethod, timer, headers, statusCode, bytesSent, bytesReceived, data, parameters);
        }

        #endregion

        /// <summary>
        /// Hashes the UTF-8 bytes of input and writes each of the 16 digest bytes as two lowercase
        /// hex digits, giving a 32-character string.
        /// </summary>
        private string CreateMD5Hash(string input)
        {
            using (var md5Hash = MD5.Create())
            {
                byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));
                var stringBuilder = new StringBuilder();

                for (int i = 0; i < data.Length; i++)
                {
                    stringBuilder.Append(data[i].ToString("x2"));
                }

                return stringBuilder.ToString();
            }
        }

        /// <summary>
        /// A non-positive limit returns the log whole, which happens when the trace is 5000
        /// characters or more. A longer log is cut with Remove at maxLength - 1, so with maxLength
        /// 10 a 15-character log comes back as its first 9 characters.
        /// </summary>
        private string Truncate(string log, int maxLength = 3000)
        {
            if (maxLength > 0 && log.Length > maxLength)
            {
                return log.Remove(maxLength - 1);
            }
            
            return log;
        }
    }
}
