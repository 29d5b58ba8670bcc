/*
 * Debug command whose only action is calling NetworkIsDown on the shared PingConnectivity
 * instance. It passes no arguments and reads no result.
 */
namespace SelneTia.Framework.Debug.Commands
{
    using SelneTia.CyleBex.Infrastructure.Networking.Reachability.Impl;
    using Selderen.CommandHandlerSystem;

    public class RefreshNetworkStatusDebugCommand : DebugBehaviour
    {
        [CommandHandler(Description = "Refreshes network status without making a server call")]
        public void RefreshNetworkStatus()
        {
            PingConnectivity.Instance.NetworkIsDown();
        }
    }
}
