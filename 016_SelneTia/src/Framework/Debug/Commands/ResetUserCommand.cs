/*
 * Debug command that wipes the local account in order: Facebook logout, removal of the stored
 * ApiToken, a store commit, and finally UserModel.ResetUser. The token is removed and committed
 * before the user model is reset.
 */
namespace SelneTia.Framework.Debug.Commands
{
    using SelneTia.CyleBex.Infrastructure.Facebook;
    using Mvp.Models;
    using Mvp.Models.PersistentStore;
    using Mvp.Models.User;
    using Selderen.CommandHandlerSystem;

    public class ResetUserCommand : DebugBehaviour
    {
        [CommandHandler(Description = "Reset user account")]
        public void ResetUser()
        {
            FacebookFactory.Instance.Logout();
            var persitentStoreModel = Locator.Get<PersistentStoreModel>();
            persitentStoreModel.PersistentStore.Strings.Remove("ApiToken");
            persitentStoreModel.PersistentStore.Commit();
            Locator.Get<UserModel>().ResetUser();
        }
    }
}
