/*
 * Console commands over the user. They log the platform account id and the user's experience, open
 * the account's admin page in a browser, and reset the user or only the stored API token.
 * ResetUser calls ResetApiToken, so the token clearing happens whichever of the two commands is
 * run.
 */
using UnityEngine;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Infrastructure.Facebook;
using SelneTia.Framework.Mvp.Models.Application;
using SelneTia.Framework.Mvp.Models.PersistentStore;
using Selderen.CommandHandlerSystem;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Application.Impl;
using SelneTia.Framework.Mvp.Models.User;
using ApplicationModel = SelneTia.Framework.Mvp.Models.Application.Impl.ApplicationModel;

namespace SelneTia.Framework.Debugging.Commands.Models
{
    public class UserModelDebugCommand : DebugCommand
    {
        [CommandHandler(Group = "User")]
        public void PrintPlatformAccountId()
        {
            Log.Info(Name, "PlatformAccountId: {0}", Get<IUserModel>().PlatformAccountId);
        }

        [CommandHandler(Group = "User")]
        public void PrintUserExperience()
        {
            // UserExperience is unwrapped through Value, and Level and Xp are then read from the
            // same experience object.
            IPlayerExperience userExp = Get<IUserModel>().UserExperience.Value;
            Log.Info(Name, "UserExperience: Level: {0} Xp: {1}", userExp.Level, userExp.Xp);
        }

        [CommandHandler(Group = "User")]
        public void OpenPlatformAccountPage()
        {
            string atlasUrl = Get<IApplicationConfigurationModel>().AtlasHost.Replace("https", "http");  
            string platformAccountId = Get<IUserModel>().PlatformAccountId.Value;
            string platformAccountUrl = string.Format("{0}admin/platform_accounts/{1}/edit", atlasUrl, platformAccountId);

            Application.OpenURL(platformAccountUrl);
        }

        [CommandHandler(Group = "User")]
        public void ResetUser()
        {
            // The order is Facebook logout, then the user model reset, then clearing the token;
            // the warning says that a restart is needed afterwards.
            FacebookFactory.Instance.Logout();
            Get<IUserModel>().ResetUser();
            ResetApiToken();

            Log.Warn(Name, "Warning: User Reset, Please restart app!");
        }

        [CommandHandler(Group = "User")]
        public void ResetApiToken()
        {
            // Clears both the in-memory token on the app context and its persisted key, so the
            // token is not kept in memory or in the store.
            GetCoreTechContext().App.ApiToken = null;
            Get<IPersistentStoreModel>().RemoveKey(ApplicationModel.ApiTokenKey);
        }
    }
}
