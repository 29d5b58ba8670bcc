/*
 * Turns Facebook SDK failures into a single exception type that exposes the error type, messages
 * and two classified codes. The IResult constructor reads the "error" object of the result
 * dictionary. It maps the numeric code to FacebookApiError and the subcode to FacebookAuthError
 * through the static tables. The string constructor covers failures that have no result. Create
 * picks the path from whatever object a caller holds, and ToString reports cancellation, an
 * unknown error or the parsed details, in that order.
 */
namespace SelneTia.CyleBex.Infrastructure.Facebook
{
    using global::Facebook.Unity;
    using System;
    using System.Collections.Generic;
    using Core.Logging;

    public class FacebookException : Exception
    {
        /// <summary>
        /// Codes missing from this table map to Unknown, except 200–299, which the constructor
        /// turns into ApiPermissionError before consulting it.
        /// </summary>
        private static IDictionary<int, FacebookApiError> ApiErrorMap = new Dictionary<int, FacebookApiError>
        {
            {1, FacebookApiError.ApiUnknown},
            
            {102, FacebookApiError.ApiSession},
            {2, FacebookApiError.ApiService},
            
            {4, FacebookApiError.ApiTooManyCalls},
            {17, FacebookApiError.ApiUserTooManyCalls},
            
            {10, FacebookApiError.ApiPermissionDenied},
            {200, FacebookApiError.ApiPermissionError},
            
            {341, FacebookApiError.ApplicationLimitReached},
            {506, FacebookApiError.DuplicatePost},
            {1609005, FacebookApiError.ErrorPostingLink},
            {190, FacebookApiError.OAuthError},
        };

        private static IDictionary<int, FacebookAuthError> AuthErrorMap = new Dictionary<int, FacebookAuthError>
        {
            {458, FacebookAuthError.AppNotInstalled},
            {459, FacebookAuthError.UserCheckpointed},
            {460, FacebookAuthError.PasswordChanged},
            {463, FacebookAuthError.Expired},
            {464, FacebookAuthError.UnconfirmedUser},
            {467, FacebookAuthError.InvalidAccessToken},
        };

        /// <summary>
        /// Unknown comes first, so it is the default value and the result whenever the error has no
        /// code.
        /// </summary>
        public enum FacebookApiError
        {
            Unknown,
            ApiSession,
            ApiUnknown,
            ApiService,
            ApiTooManyCalls,
            ApiUserTooManyCalls,
            ApiPermissionDenied,
            ApiPermissionError,
            ApplicationLimitReached,
            DuplicatePost,
            ErrorPostingLink,
            OAuthError
        }

        /// <summary>
        /// Unknown comes first, so it is the default when the error has no subcode.
        /// </summary>
        public enum FacebookAuthError
        {
            Unknown,
            AppNotInstalled,
            UserCheckpointed,
            PasswordChanged,
            Expired,
            UnconfirmedUser,
            InvalidAccessToken
        }

        private IResult _innerResponse;
        private string _type;
        private string _facebookMessage;
        private string _userMessage;

        public string Type { get { return _type; } }
        public string FacebookMessage { get { return _facebookMessage; } }
        public string UserMessage { get { return _userMessage; } }

        public FacebookAuthError AuthError { get; private set; }
        public FacebookApiError ApiError { get; private set; }

        /// <summary>
        /// Only a result-based exception can report cancellation; the string constructor leaves the
        /// response null, so this is false there.
        /// </summary>
        public bool WasCancelled
        {
            get
            {
                return _innerResponse != null && _innerResponse.Cancelled;
            }
        }

        public FacebookException(IResult result)
            : base(result.Error)
        {
            Log.Debug(this, "Facebook error result {0}", result.RawResult);
            _innerResponse = result;

            IDictionary<string, object> errorResponse;
            if (Utilities.TryGetValue(_innerResponse.ResultDictionary, "error", out errorResponse))
            {
                Utilities.TryGetValue(errorResponse, "type", out _type);
                Utilities.TryGetValue(errorResponse, "message", out _facebookMessage);
                Utilities.TryGetValue(errorResponse, "error_user_msg", out _userMessage);
                var errorCode = 0;
                object value;
                if (errorResponse.TryGetValue("code", out value))
                {
                    // Convert.ToInt32 accepts the boxed value whatever numeric type the parsed
                    // dictionary used for it.
                    errorCode = Convert.ToInt32(value);
                    // The whole 200–299 range counts as a permission error, so a code such as 250
                    // that is absent from ApiErrorMap still gives ApiPermissionError rather than
                    // Unknown.
                    if (errorCode >= 200 && errorCode < 300)
                    {
                        ApiError = FacebookApiError.ApiPermissionError;
                    }
                    else
                    {
                        ApiError = ApiErrorMap.ContainsKey(errorCode) ? ApiErrorMap[errorCode] : FacebookApiError.Unknown;
                    }
                }

                if (errorResponse.TryGetValue("error_subcode", out value))
                {
                    errorCode = Convert.ToInt32(value);
                    // Example: subcode 463 gives Expired, and any unlisted subcode gives Unknown.
                    AuthError = AuthErrorMap.ContainsKey(errorCode) ? AuthErrorMap[errorCode] : FacebookAuthError.Unknown;
                }
            }
        }

        public FacebookException(string message)
            : base(message)
        {
            Log.Debug(this, "Facebook Unknown Error String {0}", message);
            ApiError = FacebookApiError.Unknown;
        }

        public override string ToString()
        {
            if (WasCancelled)
            {
                return "[Facebook Exception: Was Cancelled]";
            }

            // An exception with a known AuthError but an unknown ApiError still takes this short
            // form. The detailed form prints enum names, not the numeric codes.
            if (ApiError == FacebookApiError.Unknown)
            {
                return "[Facebook Exception: Unknown Error] " + Message;
            }
            return string.Format("[FacebookException: Type={0}, FacebookMessage={1}, UserMessage={2}, ErrorCode={3}, ErrorSubcode={4}]", Type, FacebookMessage, UserMessage, ApiError, AuthError);
        }

        public static FacebookException Create(object obj = null)
        {
            if (obj == null)
            {
                return new FacebookException("Unknown error");
            }

            // An existing FacebookException is returned as the same instance, not wrapped again.
            var ex = obj as FacebookException;
            if (ex != null)
            {
                return ex;
            }

            var result = obj as IResult;
            // Any other object becomes a message-only exception built from its ToString text.
            return result != null ? new FacebookException(result) : new FacebookException(obj.ToString());
        }
    }
}
