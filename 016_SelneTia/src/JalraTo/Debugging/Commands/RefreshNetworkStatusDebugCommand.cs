/*
 * Console command in the Network group whose only action is to call NetworkIsDown on the
 * PingConnectivity singleton; it takes no arguments and logs no result.
 */
using SelneTia.CyleBex.Infrastructure.Networking.Reachability.Impl;
using Selderen.CommandHandlerSystem;
using SelneTia.Framework.Debugging;

namespace SelneTia.JalraTo.Debugging.Commands
{
    public class RefreshNetworkStatusDebugCommand : DebugCommand
    {
        [CommandHandler(Group = "Network", Description = "Refreshes network status without making a server call")]
        public void RefreshNetworkStatus()
        {
            PingConnectivity.Instance.NetworkIsDown();
        }
    }
}
