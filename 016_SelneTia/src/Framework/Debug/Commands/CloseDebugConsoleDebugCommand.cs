namespace SelneTia.Framework.Debug.Commands
{
    using Selderen.CommandHandlerSystem;

    /// <summary>
    /// Command for closing the debug console.
    /// </summary>
    public class CloseDebugConsoleDebugCommand : DebugBehaviour
    {
        /// <summary>
        /// Closes the debug console.
        /// </summary>
        [CommandHandler(Description = "CloseDebugConsole")]
        public void CloseDebugConsole()
        {
            // This only hides the console. Registered commands stay available.
            Selderen.Console.DebugConsole.IsVisible = false;
        }
    }
}
