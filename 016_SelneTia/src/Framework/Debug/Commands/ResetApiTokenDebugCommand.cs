/*
 * Debug command that logs, removes the ApiToken string from the persistent store, and commits the
 * store.
 */
namespace SelneTia.Framework.Debug.Commands
{
    using SelneTia.CyleBex.Core.Logging;
    using Mvp.Models.PersistentStore;
    using Selderen.CommandHandlerSystem;

    public class ResetApiTokenDebugCommand : DebugBehaviour
    {
        [CommandHandler(Description = "Reset Api Token")]
        public void DebugResetApiToken()
        {
            Log.Info(this, "Reset Api Token");
            var persitentStoreModel = Locator.Get<PersistentStoreModel>();
            persitentStoreModel.PersistentStore.Strings.Remove("ApiToken");
            // Commit follows Remove so that the removal is part of what gets committed.
            persitentStoreModel.PersistentStore.Commit();
        }
    }
}
