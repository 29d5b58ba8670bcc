using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.User.Impl
{
    /// <summary>
    /// Tracks the player's experience and platform account id from routed player updates.
    /// </summary>
    public class UserModel : Model
    {
        /// <summary>
        /// Each field keeps its own last applied version, so a message lacking one field does not
        /// advance the other's version.
        /// </summary>
        private int _userExperienceUpdateVersion;
        private int _platformAccountIdUpdateVersion;

        private readonly MutableBindableProperty<IPlayerExperience> _userExperience =
            new MutableBindableProperty<IPlayerExperience>();

        private readonly Dictionary<long, ILevel> _levelStore = new Dictionary<long, ILevel>();

        private List<ILevel> _userLevels = new List<ILevel>();

        public UserModel()
        {
        }

        public BindableProperty<IPlayerExperience> UserExperience
        {
            get { return _userExperience; }
        }

        public string PlatformAccountId { get; private set; }

        protected override void Initialize()
        {
            CoreTechContext.Router.Subscribe<IPlayer>(OnPlayerData);
        }

        protected override void Dispose()
        {
            CoreTechContext.Router.Unsubscribe<IPlayer>(OnPlayerData);
        }

        private void OnPlayerData(IPlayer user)
        {
            if (user.Experience != null)
            {
                // Updates without a version are always applied and leave the stored version
                // unchanged.
                if (user.UpdateVersion == null)
                {
                    _userExperience.Value = user.Experience;
                }
                else
                {
                    // Only strictly newer versions apply; an equal or older version is ignored as
                    // stale or duplicate. For example, after version 5, versions 5 and 3 are
                    // skipped and 6 applies.
                    if (user.UpdateVersion.Value > _userExperienceUpdateVersion)
                    {
                        _userExperience.Value = user.Experience;
                        _userExperienceUpdateVersion = user.UpdateVersion.Value;
                    }
                }
            }

            // A null account id means the update carries none, so the current value is kept.
            if (user.PlatformAccountId != null)
            {
                if (user.UpdateVersion == null)
                {
                    PlatformAccountId = user.PlatformAccountId;
                }
                else
                {
                    if (user.UpdateVersion.Value > _platformAccountIdUpdateVersion)
                    {
                        PlatformAccountId = user.PlatformAccountId;
                        _platformAccountIdUpdateVersion = user.UpdateVersion.Value;
                    }
                }
            }
        }

        public void ResetUser()
        {
            CoreTechContext.Atlas.DeactivatePlatformAccount();
        }
    }
}
