/*
 * Tracks the player's experience and platform account id from IPlayer messages on the router.
 * Versioned messages are ignored unless they are newer than the last version applied for that
 * field. Level-up pushes move experience forward to the start of the new level, using the level
 * table from the level model. Initialize subscribes both handlers and Dispose removes them.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp.Models.Level;

namespace SelneTia.Framework.Mvp.Models.User.Impl
{
    public class UserModel : Model
    {
        /// <summary>
        /// Separate counters per field, both starting at 0, so a message that lacks experience does
        /// not advance the experience version.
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
            CoreTechContext.Router.Subscribe<ILevelUpBonusNotification>(OnLevelUp);
        }

        protected override void Dispose()
        {
            CoreTechContext.Router.Unsubscribe<IPlayer>(OnPlayerData);
            CoreTechContext.Router.Unsubscribe<ILevelUpBonusNotification>(OnLevelUp);
        }

        /// <summary>
        /// A level-up push names the level the player reached: the experience, which the level-up
        /// models read, moves to the start of that level.
        /// </summary>
        private void OnLevelUp(ILevelUpBonusNotification levelUp)
        {
            ILevel level;
            // Only a strictly higher level that the level model knows about is applied; equal,
            // lower or unknown levels leave experience unchanged.
            if (levelUp.Level > _userExperience.Value.Level && Get<ILevelModel>().TryGetLevel(levelUp.Level, out level))
            {
                // For example, at level 3 a push for level 5 sets Xp to level 5's Xp and Level to
                // 5.
                _userExperience.Value = new LevelExperience(level.Xp, levelUp.Level);
            }
        }

        private class LevelExperience : IPlayerExperience
        {
            public LevelExperience(long xp, int level)
            {
                Xp = xp;
                Level = level;
            }

            public long Xp { get; private set; }
            public int Level { get; private set; }
        }

        private void OnPlayerData(IPlayer user)
        {
            if (user.Experience != null)
            {
                // An unversioned message is always applied and leaves the stored version
                // unchanged.
                if (user.UpdateVersion == null)
                {
                    _userExperience.Value = user.Experience;
                }
                else
                {
                    // For example, with stored version 7 a message at 7 is ignored, while one at 8
                    // is applied and 8 is stored.
                    if (user.UpdateVersion.Value > _userExperienceUpdateVersion)
                    {
                        _userExperience.Value = user.Experience;
                        _userExperienceUpdateVersion = user.UpdateVersion.Value;
                    }
                }
            }

            // This field has its own version check, so experience and account id can be updated by
            // different messages.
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

        /// <summary>
        /// Deactivation goes through the platform service; this model's cached values are not
        /// cleared here.
        /// </summary>
        public void ResetUser()
        {
            CoreTechContext.Atlas.DeactivatePlatformAccount();
        }
    }
}
