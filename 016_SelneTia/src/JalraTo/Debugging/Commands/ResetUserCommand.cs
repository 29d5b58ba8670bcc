/*
 * Resets the local user account. It logs out of Facebook, resets the user model, and removes the
 * stored API token. The token is cleared in two places: its key in the persistent store and the
 * live value in the application configuration context.
 */
using Selderen.CommandHandlerSystem;
using SelneTia.JalraTo.Debugging;
using SelneTia.CyleBex.Infrastructure.Facebook;
using SelneTia.Framework.Debugging;
using SelneTia.Framework.Mvp.Models.Application.Impl;
using SelneTia.Framework.Mvp.Models.PersistentStore;
using SelneTia.Framework.Mvp.Models.User;

namespace SelneTia.JalraTo.Debugging.Commands
{
    public class ResetUserCommand : DebugCommand
    {
        [CommandHandler(Group = "User", Description = "Reset user account")]
        public void ResetUser()
        {
            FacebookFactory.Instance.Logout();
            
            Get<IUserModel>().ResetUser();

            IPersistentStoreModel persistentStoreModel = Get<IPersistentStoreModel>();
            // Removing only the stored key would leave the running configuration still holding the
            // token, which the next line clears.
            persistentStoreModel.RemoveKey(ApplicationModel.ApiTokenKey);

            ApplicationConfigurationStorage.Instance.CoreTechContext.App.ApiToken = null; 
        }
    }
}
