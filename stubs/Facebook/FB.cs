// Stands in for the Facebook Unity SDK (Facebook.Unity): the SDK entry point, answering as for a person who is not logged in.
using System.Collections.Generic;

namespace Facebook.Unity
{
    /// <summary>
    /// Sign-in is not rebuilt: the SDK initialises, nobody is ever logged in, and every log-in
    /// comes back cancelled.
    /// </summary>
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return false; }
        }

        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            if (callback != null)
            {
                callback(new LoginResult());
            }
        }

        public static void LogOut()
        {
        }

        /// <summary>
        /// A log-in that the person cancelled: no error, no token.
        /// </summary>
        private class LoginResult : ILoginResult
        {
            private readonly Dictionary<string, object> _resultDictionary = new Dictionary<string, object>() { { "cancelled", true } };

            public bool Cancelled
            {
                get { return true; }
            }

            public string Error
            {
                get { return null; }
            }

            public string RawResult
            {
                get { return "{\"cancelled\":true}"; }
            }

            public IDictionary<string, object> ResultDictionary
            {
                get { return _resultDictionary; }
            }

            public AccessToken AccessToken
            {
                get { return null; }
            }
        }
    }
}
