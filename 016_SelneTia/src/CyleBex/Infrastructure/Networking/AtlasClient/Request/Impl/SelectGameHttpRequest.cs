/*
 * Form post that selects a game. It adds the int id under id after the base fields; the token
 * argument is what fills api_token.
 */
namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
  public class SelectGameHttpRequest: DefaultHttpRequest
  {
    #region Constants

    private const string IdKey = "id";

    #endregion

    #region Constructor

    public SelectGameHttpRequest(int id, string token, string client, string version)
      : base(token, client, version)
    {
      FormData.Add(IdKey, id);
    }

    #endregion
  }
}
