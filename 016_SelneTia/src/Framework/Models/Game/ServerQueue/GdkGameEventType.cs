/*
 * Kinds of game event sent to the server; Unknown, the first member, is the default value.
 */
namespace Framework.Models.Game.ServerQueue
{
  public enum GdkGameEventType
  {
    Unknown,
    PlaceBet,
    SettleBet,
    JackpotTriggered,
    JackpotCollected
  }
}
