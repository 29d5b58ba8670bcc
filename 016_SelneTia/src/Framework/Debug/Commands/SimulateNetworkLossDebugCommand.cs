/*
 * Debug command that toggles a simulated network loss. Odd-numbered calls dispatch NetworkLoss,
 * and even-numbered calls step the state machine back.
 */
namespace SelneTia.Framework.Debug.Commands
{
  using Selderen.CommandHandlerSystem;

  public class SimulateNetworkLossDebugCommand : DebugBehaviour
  {
    /// <summary>
    /// Static, so the toggle is shared by all instances.
    /// </summary>
    private static bool  _networkLost = false;

    [CommandHandler(Description = "Toggle Network Loss")]
    public void ToggleNetworkLoss()
    {
      if(_networkLost)
      {
        Back<StateMachineEvents.Triggers>();
      }
      else
      {
        Dispatch<StateMachineEvents.Triggers>(StateMachineEvents.Triggers.NetworkLoss);
      }

       _networkLost = !_networkLost;
    }
  }
}
