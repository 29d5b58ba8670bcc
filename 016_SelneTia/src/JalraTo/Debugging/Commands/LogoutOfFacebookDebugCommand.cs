/*
 * Debug command in the Facebook group, registered as LogOut, that writes an info log line and then
 * calls Logout on the FacebookFactory instance.
 */
namespace SelneTia.JalraTo.Debugging.Commands
{
    using SelneTia.CyleBex.Core.Logging;
    using SelneTia.CyleBex.Infrastructure.Facebook;

    using Framework.Debugging;

    using Selderen.CommandHandlerSystem;

    public class LogoutOfFacebookDebugCommand : DebugCommand
    {
        [CommandHandler(Group = "Facebook", Description = "Logout of Facebook", Name = "LogOut")]
        public void DebugLogoutOfFacebook()
        {
            Log.Info(this, "Logout of Facebook");
            FacebookFactory.Instance.Logout();
        }
    }
}
