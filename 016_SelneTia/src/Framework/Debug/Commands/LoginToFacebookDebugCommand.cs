/*
 * Registers a debug command whose handler body is empty, so running it changes nothing.
 */
namespace SelneTia.Framework.Debug.Commands
{
    using Selderen.CommandHandlerSystem;

    public class LoginToFacebookDebugCommand : DebugBehaviour
    {
        [CommandHandler(Description = "Login to Facebook")]
        public void DebugLoginToFacebook()
        {
        }
    }
}
