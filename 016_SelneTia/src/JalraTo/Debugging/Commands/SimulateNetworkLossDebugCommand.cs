/*
 * Toggles a simulated network loss: one call dispatches the NetworkLoss trigger, the next steps
 * the state machine back, and so on.
 */
using Selderen.CommandHandlerSystem;

namespace SelneTia.JalraTo.Debugging.Commands
{
    public class SimulateNetworkLossDebugCommand : CashmanDebugCommand
    {
        /// <summary>
        /// Static, so every instance shares one toggle state.
        /// </summary>
        private static bool _networkLost;

        [CommandHandler(Group = "Network", Description = "Toggle Network Loss")]
        public void ToggleNetworkLoss()
        {
            if (_networkLost)
            {
                Back<StateMachineEvents.Triggers>();
            }
            else
            {
                Dispatch(StateMachineEvents.Triggers.NetworkLoss);
            }

            _networkLost = !_networkLost;
        }
    }
}
