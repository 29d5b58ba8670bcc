/*
 * Reads a player's badges: an optional profile badge id, an account badge list, and per-season
 * lists of badge ids keyed by badge name.
 */
using System.Collections.Generic;
using System.Linq;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl {
    public class Badges : IBadges, IJSonReadable {
        private const string ProfileBadgeIdKey = "profile_badge_id";
        private const string AccountBadgesKey = "account_badges";
        private const string BadgesKey = "badges";
        private const string SeasonBadgesKey = "season_badges";
        private const string NameKey = "name";

        public int? ProfileBadgeId { get; private set; }

        public ICollection<IBadge> AccountBadges { get; private set; }

        public IDictionary<string, ICollection<int>> SeasonBadges { get; private set; }

        public void Read(IJSonObject input) {
            // A JSON null profile badge is treated like a missing key, so ProfileBadgeId stays
            // null instead of reading as zero.
            if (input.Contains(ProfileBadgeIdKey) && input[ProfileBadgeIdKey].ObjectValue != null)
                ProfileBadgeId = input[ProfileBadgeIdKey].Int32Value;

            AccountBadges = Json.ToArray<ICollection<IBadge>, IBadge, Badge>(AccountBadgesKey, input);

            // SeasonBadges stays null when the key is missing or is not an array. An empty array
            // gives an empty dictionary.
            if (input.Contains(SeasonBadgesKey) && input[SeasonBadgesKey].IsArray) {
                var badges = new Dictionary<string, ICollection<int>>();
                foreach (IJSonObject element in input[SeasonBadgesKey].ArrayItems) {
                    var badgeName = element[NameKey].StringValue;
                    ICollection<int> badgesBySeason = Json.ToArrayPrimitive<ICollection<int>, int>(BadgesKey, element);

                    // Because this uses indexer assignment, a repeated name keeps the last entry's
                    // list instead of throwing.
                    badges[badgeName] = badgesBySeason;
                }
                SeasonBadges = badges;
            }
        }
    }
}
