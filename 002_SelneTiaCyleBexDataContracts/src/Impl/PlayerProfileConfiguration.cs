/*
 * Reads the player-name length limit and the profile fetch, badge and name endpoints. All four
 * keys are optional, and a missing key leaves 0 or null.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    public class PlayerProfileConfiguration : IPlayerProfileConfiguration, IJSonReadable
    {
        private const string NameMaxCharKey = "name_max_char";
        private const string PlayerProfileUrlKey = "get_player_profile_url";
        private const string ProfileBadgeUrlKey = "set_profile_badge_url";
        private const string ProfileNameUrlKey = "set_profile_name_url";

        /// <summary>
        /// Holds name_max_char as given, with no check that it is positive. On a fresh instance, 0
        /// covers both an absent key and an explicit 0.
        /// </summary>
        public int PlayerNameMaxChar { get; private set; }

        public string GetPlayerProfileUrl { get; private set; }

        public string SetPlayerProfilBadgeUrl { get; private set; }

        public string SetPlayerProfileNameUrl { get; private set; }

        public void Read(IJSonObject input)
        {
            if (input.Contains(NameMaxCharKey))
            {
                PlayerNameMaxChar = input[NameMaxCharKey].Int32Value;
            }

            if (input.Contains(PlayerProfileUrlKey))
            {
                GetPlayerProfileUrl = input[PlayerProfileUrlKey].StringValue;
            }
            
            if (input.Contains(ProfileBadgeUrlKey))
            {
                SetPlayerProfilBadgeUrl = input[ProfileBadgeUrlKey].StringValue;
            }

            if (input.Contains(ProfileNameUrlKey))
            {
                SetPlayerProfileNameUrl = input[ProfileNameUrlKey].StringValue;
            }
        }
    }
}
