/*
 * A Unity asset that serializes Google OAuth2 client credentials, an access code and tokens, so
 * they persist in the asset file between sessions. Other code reads and replaces them through the
 * plain properties.
 */
using UnityEngine;

namespace SelneTia.JalraTo.Core.Google.OAuth2
{
    [CreateAssetMenu(fileName = "OAuth2Credentials", menuName = "Google/OAuth2Credentials")]
    public class OAuth2CredentialsStore : ScriptableObject
    {
        [SerializeField]
        private string _clientId = string.Empty;

        [SerializeField]
        private string _clientSecret = string.Empty;
        
        [SerializeField]
        private string _accessCode = string.Empty;
        
        [SerializeField]
        private string _refreshToken = string.Empty;
        
        [SerializeField]
        private string _accessToken = string.Empty;

        public string ClientId
        {
            get { return _clientId; }
            set { _clientId = value; }
        }

        public string ClientSecret
        {
            get { return _clientSecret; }
            set { _clientSecret = value; }
        }

        public string AccessCode
        {
            get { return _accessCode; }
            set { _accessCode = value; }
        }

        public string RefreshToken
        {
            get { return _refreshToken; }
            set { _refreshToken = value; }
        }

        public string AccessToken
        {
            get { return _accessToken; }
            set { _accessToken = value; }
        }

        /// <summary>
        /// True for any non-empty access code; its content is not checked.
        /// </summary>
        public bool HasAccessCode => !string.IsNullOrEmpty(_accessCode);
        /// <summary>
        /// Needs both the access token and the refresh token to be non-empty; one alone counts as
        /// having no tokens.
        /// </summary>
        public bool HasTokens => !string.IsNullOrEmpty(_accessToken) && !string.IsNullOrEmpty(_refreshToken);
    }
}
