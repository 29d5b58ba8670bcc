/*
 * Adds to the Facebook model: initialized and logged-in checks, logout, automatic sign-in, and an
 * Initialized promise next to the IsInitialized bool.
 */
using SelneTia.CyleBex.Core.Promises;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Facebook;

namespace SelneTia.JalraTo.Mvp.Models
{
    public interface ICashmanFacebookModel : IFacebookModel, IModel
    {
        bool IsInitialized { get; }

        bool IsLoggedIn { get; }

        void Logout();

        IPromise AutomaticSignIn();

        IPromise Initialized { get; }
    }
}
