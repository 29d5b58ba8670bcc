/*
 * Holds the options for a game-update call. Each bool asks for one section of data, BonusTypes
 * narrows the bonuses that are wanted, and a null GameId means no specific game is named.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Types;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
    public class GameUpdateRequest
    {
        public GameUpdateRequest()
        {

        }

        public bool GlobalVault { get; set; }
        public bool User { get; set; }
        public bool Bonuses { get; set; }
        public bool Jackpots { get; set; }
        public bool GameCategories { get; set; }
        public IEnumerable<string> BonusTypes { get; set; }
        public bool ProgressionMeter { get; set; }
        public bool Levels { get; set; }
        public int? GameId { get; set; }
        public bool UncollectedRewards { get; set; }
        public bool AllocatedItems { get; set; }
        public bool PiggyBank { get; set; }
    }
}
