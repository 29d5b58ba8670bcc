/*
 * Reads a player profile. Badges and stats are parsed by their own classes through Json.ToObject,
 * and the profile name is optional.
 */
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts.Impl;

namespace SelneTia.CyleBex.DataContracts.Impl {
    internal class PlayerProfile : IPlayerProfile, IJSonReadable {
        private const string ProfileNameKey = "profile_name";
        private const string BadgesKey = "badges";
        private const string StatsKey = "stats";

        #region Implementation of IPlayerProfile

        public string ProfileName { get; private set; }
        public IBadges Badges { get; private set; }
        public IStats Stats { get; private set; }

        #endregion
        public void Read(IJSonObject input) {
            // badges and stats are indexed without a Contains check, unlike profile_name.
            Badges = Json.ToObject<Badges>(input[BadgesKey]);
            Stats = Json.ToObject<Stats>(input[StatsKey]);
            if (input.Contains(ProfileNameKey))
                ProfileName = input[ProfileNameKey].StringValue;
        }
    }
}
