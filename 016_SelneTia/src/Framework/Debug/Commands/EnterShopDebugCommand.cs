namespace SelneTia.Framework.Debug.Commands
{
    using Selderen.CommandHandlerSystem;

    /// <summary>
    /// Command for entering the shop
    /// </summary>
    public class EnterShopDebugCommand : DebugBehaviour
    {
        /// <summary>
        /// Starts a transition to the shop.
        /// </summary>
        [CommandHandler(Description = "ToShopEntry")]
        public void EnterShop()
        {
            // Fires the shop entry trigger and waits at the gate for the shop ready trigger.
            Dispatcher.EnterGate(StateMachineEvents.Triggers.ShopEntry, StateMachineEvents.Triggers.ShopReady);
        }
    }
}
