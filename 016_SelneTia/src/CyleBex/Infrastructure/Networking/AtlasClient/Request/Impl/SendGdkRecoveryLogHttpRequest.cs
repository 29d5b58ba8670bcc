/*
 * Builds a recurring-log upload as form data. A private constructor adds api_token and
 * internal_name. Each public constructor chains to it and then adds the payload, either text under
 * "data" or raw bytes under "file". So a request carries exactly one of the two payload keys.
 */
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
    internal class SendGdkRecoveryLogHttpRequest : HttpFormDataRequest
    {
        #region constants

        private const string ApiTokenKey = "api_token";
        private const string InternalNameKey = "internal_name";

        private const string fileKey = "file";
        private const string dataKey = "data";

        #endregion //constants

        #region data

        private readonly string _apiToken;
        private readonly string _internalName;
        private readonly string _strData;
        private readonly byte[] _fileData;
        #endregion //data

        #region .ctors

        public SendGdkRecoveryLogHttpRequest(string apiToken, string internalName, string data)
            : this(apiToken, internalName)
        {
            // The chained constructor runs first, so the token and internal name are already in
            // the form when the text payload is added.
            FormData.Add(dataKey, data);
        }

        public SendGdkRecoveryLogHttpRequest(string apiToken, string internalName, byte[] data)
            : this(apiToken, internalName)
        {
            // Byte data goes under "file" rather than "data", so the server receives it as a file
            // part, not as a text field.
            FormData.Add(fileKey, data);
        }

        private SendGdkRecoveryLogHttpRequest(string apiToken, string internalName)
        {
            FormData.Add(ApiTokenKey, apiToken);
            FormData.Add(InternalNameKey, internalName);
        }

        #endregion //.ctors
    }
}
