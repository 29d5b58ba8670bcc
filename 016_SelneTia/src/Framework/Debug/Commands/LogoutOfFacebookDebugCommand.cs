/*
 * Debug command that writes an info log entry and then logs out of Facebook through the shared
 * FacebookFactory instance. It does not clear the stored ApiToken.
 */
namespace SelneTia.Framework.Debug.Commands
{
    using SelneTia.CyleBex.Core.Logging;
    using SelneTia.CyleBex.Infrastructure.Facebook;
    using Selderen.CommandHandlerSystem;

    public class LogoutOfFacebookDebugCommand : DebugBehaviour
    {
        [CommandHandler(Description = "Logout of Facebook")]
        public void DebugLogoutOfFacebook()
        {
            Log.Info(this, "Logout of Facebook");
            FacebookFactory.Instance.Logout();
        }
    }
}
