/*
 * Form post that updates permissions. It adds the permissions text as a single permissions field
 * after the base api_token, client and version; any list format inside that text is up to the
 * caller.
 */
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
  public class UpdatePermissionsHttpRequest : DefaultHttpRequest
  {
    #region Constants

    private const string PermissionsKey = "permissions";

    #endregion

    #region Constructor

    public UpdatePermissionsHttpRequest(string apiToken, string client, string version, string permissions) : 
      base(apiToken, client, version)
    {
      FormData.Add(PermissionsKey, permissions);
    }

    #endregion
  }
}
