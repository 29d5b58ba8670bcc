/*
 * Contract for a typed game event that sends itself to the server and exposes a promise.
 */
using SelneTia.CyleBex.Core.Promises;

namespace Framework.Models.Game.ServerQueue
{
  public interface IGdkGameEvent
  {
    IPromise Promise { get; }
    GdkGameEventType GdkGameEventType { get; }
    void SendEventToServer();
  }
}
