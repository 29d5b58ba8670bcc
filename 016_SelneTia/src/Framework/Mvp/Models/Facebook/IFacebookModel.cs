/*
 * Holds the signed-in Facebook user's names, id and image as bindable properties. It has sign-in,
 * automatic sign-in, logout, refresh and wall sharing calls, and sign-in and initialization are
 * promises.
 */
using UnityEngine;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure.Facebook;
using SelneTia.CyleBex.Integration.Facebook;

namespace SelneTia.Framework.Mvp.Models.Facebook
{
    public interface IFacebookModel : IModel
    {
        BindableProperty<Texture> UserImage { get; }
        BindableProperty<string> UserFirstName { get; }
        BindableProperty<string> UserName { get; }
        BindableProperty<string> UserLastName { get; }
        BindableProperty<string> UserId { get; }
        FacebookComponent FacebookApi { get; }
        bool IsSignedIn { get; }
        IPromise Initialized { get; }
        IPromise SignIn();
        IPromise AutomaticSignIn();
        void RefreshMeData();
        void LogOut();
        void ShareToWall(FacebookPost post);
    }
}
