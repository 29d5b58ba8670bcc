/*
 * Exposes the current player to the rest of the client. Account data comes from the user manager,
 * while the profile and Facebook user are cached from router messages. Incoming player messages
 * are handed to the manager. The manager's Updated, UserChanged and LanguageUpdated events are
 * logged and re-raised here. The language code is resolved lazily from the persistent store or the
 * system language, and is written back on every set.
 */
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.User;
using SelneTia.CyleBex.Infrastructure.Device;
using SelneTia.CyleBex.Infrastructure.Facebook;
using SelneTia.CyleBex.Infrastructure.FileManagement;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request;
using SelneTia.CyleBex.Integration.Routing;

namespace SelneTia.CyleBex.Integration.User.Impl
{
    using System;
    using Core.Promises;

    internal class UserService : IUserService
    {
        private readonly IMutableUserManager _user;
        private IPlayerProfile _profile;

        private IFacebookUser _facebookUser;
        private string _languageCode;
        private const string LanguageKey = "user_language";
        private readonly IPersistentStore _store;

        /// <summary>
        /// Without a router, profile, player and Facebook data never arrive. userManager is
        /// dereferenced right away, so it must not be null.
        /// </summary>
        public UserService(IMutableUserManager userManager, IDataRouterService router, IPersistentStore store)
        {
            if (router != null)
            {
                router.Subscribe<IPlayerProfile>(OnPlayerProfile);
                router.Subscribe<IPlayer>(OnPlayerData);
                router.Subscribe<IFacebookUser>(OnFacebookUserData);
            }

            _user = userManager;
            _store = store;

            _user.Updated +=
                () =>
                {
                    Log.Debug(this, "Updated");

                    if (Updated != null) Updated();
                };

            _user.ApiTokenRefreshed +=
                () => Log.Debug(this, "ApiTokenRefreshed");

            _user.UserChanged +=
                () =>
                {
                    Log.Debug(this, "UserChanged");

                    // Subscribers get the player as read from GameAccount after the change.
                    if (UserChanged != null) UserChanged(Player);
                };

            _user.LanguageUpdated +=
                () =>
                {
                    Log.Debug(this, "LanguageUpdated");

                    // An empty player language keeps the current code. Otherwise the code is
                    // cached and persisted through the setter. Listeners are notified either way.
                    if (!string.IsNullOrEmpty(Player.Language))
                    {
                        LanguageCode = Player.Language;
                    }

                    if (LanguageUpdated != null) LanguageUpdated();
                };
        }

        public IPlayer Player
        {
            // Experience, Balance, ApiToken and PlatformAccountId all dereference this, so they
            // need the manager to hold a game account.
            get { return _user.GameAccount; }
        }

        public IPlayerProfile Profile
        {
            get { return _profile; }
        }

        public IPlayerExperience Experience
        {
            get { return Player.Experience; }
        }

        public long Balance
        {
            get { return Player.Balance; }
        }

        public string LanguageCode
        {
            get
            {
                // Resolution order is the cached value, then the stored user_language string, then
                // the system language. The result is cached in the field but not written to the
                // store.
                if (_languageCode != null) return _languageCode;

                string lang;
                _languageCode = _store.Strings.TryGetValue(LanguageKey, out lang) ? lang : LanguageUtil.GetIETFSystemLanguage();

                return _languageCode;
            }
            set
            {
                _languageCode = value;
                // Each set writes the value and commits the store straight away.
                _store.Strings[LanguageKey] = value;
                _store.Commit();
            }
        }

        public event Action Updated;

        public event Action<IPlayer> UserChanged;

        public event Action LanguageUpdated;

        public string ApiToken
        {
            get { return Player.ApiToken; }
        }

        public string PlatformAccountId
        {
            get { return Player.PlatformAccountId; }
        }

        public IFacebookUser FacebookUser
        {
            get { return _facebookUser; }
        }

        private void OnFacebookUserData(IFacebookUser fbUser)
        {
            _facebookUser = fbUser;
        }

        private void OnPlayerData(IPlayer player)
        {
            // Player data is not stored here; it goes to the manager.
            _user.Update(player);
        }

        private void OnPlayerProfile(IPlayerProfile profile)
        {
            _profile = profile;
        }
    }
}
