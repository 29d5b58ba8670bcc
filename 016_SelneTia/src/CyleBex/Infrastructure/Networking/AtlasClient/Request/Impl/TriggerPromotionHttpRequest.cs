/*
 * Form post that triggers a promotion. It adds the given code under promotion_code after the base
 * api_token, client and version, with no null check on the code.
 */
using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
  public class TriggerPromotionHttpRequest : DefaultHttpRequest
  {
    #region Constants

    private const string PromotionCodeKey = "promotion_code";

    #endregion

    #region Constructor

    public TriggerPromotionHttpRequest(string apiToken, string client, string version, string promotionCode) : 
      base(apiToken, client, version)
    {
      FormData.Add(PromotionCodeKey, promotionCode);
    }

    #endregion
  }
}
