/*
 * Serves as a game-update result that takes a snapshot of another IGameUpdate. The constructor
 * copies twelve data properties (player, bonuses, jackpots, vault, games configuration, allocated
 * items, progression meter and its rewards, levels, error, uncollected rewards, piggy bank) into
 * private-set properties. Only the constructor can set them afterwards. The Is*Request flags,
 * RequestBonusTypes and RequestGameId are not taken from the source and stay at their defaults
 * until a caller sets them.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient
{
    public class GameUpdateResponse : IGameUpdate
    {
        #region .ctor

        public GameUpdateResponse(IGameUpdate data) 
        {
            // A null source leaves every data property null and every request flag false, and
            // still yields a usable object.
            if (data == null)
            {
                return;
            }

            // These are reference assignments, so collections such as Levels or AllocatedItems are
            // shared with the source object, not copied.
            User = data.User;
            BonusesStatus = data.BonusesStatus;
            JackpotsUpdate = data.JackpotsUpdate;
            GlobalVault = data.GlobalVault;
            GamesConfiguration = data.GamesConfiguration;
            AllocatedItems = data.AllocatedItems;
            ProgressMeter = data.ProgressMeter;
            ProgressMeterRewards = data.ProgressMeterRewards;
            Levels = data.Levels;
            Error = data.Error;
            UncollectedRewards = data.UncollectedRewards;
            PiggyBank = data.PiggyBank;
        }

	    #endregion //.ctor

        /// <summary>
        /// The request flags are public read-write and are not filled from the source, so the
        /// caller sets them to record what was asked for.
        /// </summary>
        public bool IsGlobalVaultRequest { get; set; }
        public bool IsUserRequest { get; set; }
        public bool IsBonusesRequest { get; set; }
        public bool IsJackpotsRequest { get; set; }
        public bool IsGameCategoriesReqeust { get; set; }
        public IEnumerable<string> RequestBonusTypes { get; set; }
        public int? RequestGameId { get; set; }
        public bool IsProgressionMeterRequest { get; set; }
        public bool IsLevelsRequest { get; set; }
        public IPlayer User { get; private set; }
        public IBonusesStatus BonusesStatus { get; private set; }
        public IJackpotsUpdate JackpotsUpdate { get; private set; }
        public IGlobalVault GlobalVault { get; private set; }
        public IGamesConfiguration GamesConfiguration { get; private set; }
        public IProgressionMeter ProgressMeter { get; private set; }
        public IEnumerable<IProgressionMeterReward> ProgressMeterRewards { get; private set; }
        public IEnumerable<ILevel> Levels { get; private set; }
        public IEnumerable<IUncollectedReward> UncollectedRewards { get; private set; }
        public IPiggyBank PiggyBank { get; private set; }
        public ICollection<IAllocatedItem> AllocatedItems { get; private set; }
        public IError Error { get; private set; }
    }
}
