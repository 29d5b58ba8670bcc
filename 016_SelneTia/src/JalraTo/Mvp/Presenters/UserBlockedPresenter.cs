/*
 * Supplies the blocked-account text from UserModel and quits the application through
 * ApplicationModel, resolving each model from Locator at call time.
 */
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.Mvp.Models.Application;
using SelneTia.Framework.Mvp.Models.User;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public class UserBlockedPresenter : PresenterBehaviour
    {
        public void ApplicationQuit()
        {
            Locator.Get<ApplicationModel>().ApplicationQuit();
        }

        public string UserBlockedText()
        {
            return Locator.Get<UserModel>().AccountStatus.DisplayText;
        }
    }
}
