/*
 * Plain data holder for a bet that PlaceBetHttpRequest copies field by field; WagerPerLevel is a
 * collection of long wagers passed on as it is.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request
{
  public class PlaceBetRequest
  {
    #region Properties

    public string UserId { get; set; }
    public int GameId { get; set; }
    public long Wager { get; set; }
    public long Token { get; set; }
    public string SessionId { get; set; }
    public string GameSignature { get; set; }
    public ICollection<long> WagerPerLevel { get; set; }

    #endregion
  }
}
