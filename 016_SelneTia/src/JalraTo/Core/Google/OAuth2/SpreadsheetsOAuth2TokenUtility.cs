/*
 * Runs a two-step OAuth2 flow for Google Sheets access. GetAccessCode builds an authorization URL
 * from the stored client credentials and opens it in a browser. GetTokens then exchanges the
 * access code held in the same credentials store for access and refresh tokens, and writes them
 * back to the store. GetParameters is the shared builder both steps use: it combines fixed scope,
 * redirect and access-type settings with whatever the store currently holds. GetAccessCode never
 * sets AccessCode itself, so the code must be put into the store before GetTokens will proceed.
 */
using System.Net.Security;
using Google.GData.Client;
using SelneTia.JalraTo.Core.ServerCertificaiton;
using SelneTia.CyleBex.Core.Logging;
using UnityEngine;

namespace SelneTia.JalraTo.Core.Google.OAuth2
{
    public static class SpreadsheetsOAuth2TokenUtility
    {
        #region Fields

        #region Static Fields

        private const string Scope = "https://www.googleapis.com/auth/spreadsheets.readonly https://www.googleapis.com/auth/drive";
        private const string TokenType = "refresh";
        /// <summary>
        /// Offline access asks Google to issue a refresh token along with the access token.
        /// </summary>
        private const string AccessType = "offline";
        /// <summary>
        /// The out-of-band redirect shows the code to the user to copy, instead of sending it to a
        /// local listener.
        /// </summary>
        private const string RedirectUri = "urn:ietf:wg:oauth:2.0:oob";

        #endregion Static Fields

        #endregion Fields

        #region Methods

        #region Public Methods

        public static OAuth2Parameters GetParameters(OAuth2CredentialsStore credentials)
        {
            OAuth2Parameters parameters = new OAuth2Parameters();

            parameters.ClientId = credentials.ClientId;
            parameters.ClientSecret = credentials.ClientSecret;

            parameters.RedirectUri = RedirectUri;
            parameters.Scope = Scope;
            parameters.AccessType = AccessType;
            parameters.TokenType = TokenType;

            // Copying every token field lets one builder serve both URL creation and token
            // exchange; empty fields pass through unchanged.
            parameters.AccessCode = credentials.AccessCode;
            parameters.AccessToken = credentials.AccessToken;
            parameters.RefreshToken = credentials.RefreshToken;

            return parameters;
        }

        public static void GetAccessCode(OAuth2CredentialsStore credentials)
        {
            RemoteCertificationValidationManger.ApplyServerCertificateValidation();
            // If either value is missing, the method only logs a message and returns, and no
            // browser is opened.
            if (string.IsNullOrEmpty(credentials.ClientId) ||
                string.IsNullOrEmpty(credentials.ClientSecret))
            {
                Log.Info("SpreadsheetsOAuth2ToekUtility", "Please paste Client ID and Client Secret");
                return;
            }

            string authorizeUrl = OAuthUtil.CreateOAuth2AuthorizationUrl(GetParameters(credentials));


            Application.OpenURL(authorizeUrl);
        }
        public static void GetTokens(OAuth2CredentialsStore credentials)
        {
            RemoteCertificationValidationManger.ApplyServerCertificateValidation();
            if (string.IsNullOrEmpty(credentials.AccessCode))
            {
                Log.Info("SpreadsheetsOAuth2ToekUtility", "Please get Access Code");
                return;
            }

            OAuth2Parameters parameters = GetParameters(credentials);

            // GetAccessToken fills the tokens into the passed parameters object, which is why they
            // are read back from it afterwards.
            OAuthUtil.GetAccessToken(parameters);
            string accessToken = parameters.AccessToken;
            string refreshToken = parameters.RefreshToken;

            // These assignments overwrite any tokens the store held before.
            credentials.AccessToken = accessToken;
            credentials.RefreshToken = refreshToken;
        }
        #endregion Public Methods

        #endregion Methods
    }
}
