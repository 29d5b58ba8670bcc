/*
 * Plain data holder for settling a bet; SettleBetHttpRequest copies the ids to top-level fields
 * and the rest into GdkParams.
 */
namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request
{
  public class SettleBetRequest
  {
    #region Properties

    public string UserId { get; set; }
    public int GameId { get; set; }
    public long Win { get; set; }
    public long Wager { get; set; }
    public long Token { get; set; }
    public string SessionId { get; set; }
    public string GameSignature { get; set; }

    #endregion
  }
}
