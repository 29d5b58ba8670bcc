/*
 * Sends the state machine into the shop through a gate, naming ShopEntry as the entering trigger
 * and ShopReady as the one that completes it, with no payload.
 */
using Selderen.CommandHandlerSystem;
using SelneTia.JalraTo.Debugging;

namespace SelneTia.JalraTo.Debugging.Commands
{
    public class EnterShopDebugCommand : CashmanDebugCommand
    {
        [CommandHandler(Group = "State Machine", Description = "ToShopEntry")]
        public void EnterShop()
        {
            Dispatcher.EnterGate(StateMachineEvents.Triggers.ShopEntry, StateMachineEvents.Triggers.ShopReady, null);
        }
    }
}
