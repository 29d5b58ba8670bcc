/*
 * Builds a form request that sends the given age under the key age, in addition to the base
 * request fields.
 */
namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
    internal class ValidateAgeHttpRequest : DefaultHttpRequest
    {
        #region constants

        private const string AgeKey = "age";

        #endregion

        #region .ctor

        public ValidateAgeHttpRequest(string apiToken, string client, string version, int age)
            : base(apiToken, client, version, null)
        {
            FormData.Add(AgeKey, age);
        }

        #endregion //.ctor
    }
}
