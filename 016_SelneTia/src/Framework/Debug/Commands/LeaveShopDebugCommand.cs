/*
 * Debug command that dispatches the ShopExit trigger by calling Dispatch on the Dispatcher member,
 * not the inherited Dispatch helper the other commands use.
 */
namespace SelneTia.Framework.Debug.Commands
{
    using Selderen.CommandHandlerSystem;

    public class LeaveShopDebugCommand : DebugBehaviour
    {
        [CommandHandler(Description = "Leave Shop")]
        public void LeaveShop()
        {
            Dispatcher.Dispatch<StateMachineEvents.Triggers>(StateMachineEvents.Triggers.ShopExit);
        }
    }
}
