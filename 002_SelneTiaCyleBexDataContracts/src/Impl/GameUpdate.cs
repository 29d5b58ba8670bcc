/*
 * Builds a game update from one JSON response by reading each section into its own contract type.
 * After the inherited ErrorableData.Read, Read fills these sections only when their keys are
 * present, leaving the rest null: the player, global vault, game configuration, allocated items,
 * progression meter and its rewards, levels, uncollected rewards and piggy bank. BonusesStatus and
 * JackpotsUpdate are built on every call and read from the whole response rather than from a
 * nested key, so they are never null after Read. Apart from the base read coming first, the
 * sections do not depend on each other.
 */
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class GameUpdate : ErrorableData, IGameUpdate
    {
        private const string UserKey = "user";
        private const string GlobalVaultKey = "global_vault";
        private const string GameCategoriesKey = "game_categories";
        private const string GameConfigurationsKey = "game_configurations";
        private const string GameNameKey = "name";
        private const string AllocatedItemsKey = "allocated_items";
        private const string ProgressMeterKey = "progression_meter";
        private const string ProgressMeterRewardsKey = "progression_meter_rewards";
        private const string LevelsKey = "levels";
        private const string UncollectedRewardsKey = "uncollected_rewards";
        private const string PiggyBankKey = "piggy_bank";

        public IPlayer User { get; private set; }
        public IBonusesStatus BonusesStatus { get; private set; }
        public IJackpotsUpdate JackpotsUpdate { get; private set; }
        public IGlobalVault GlobalVault { get; private set; }

        public IGamesConfiguration GamesConfiguration { get; private set; }
        public ICollection<IAllocatedItem> AllocatedItems { get; private set; }
        public IProgressionMeter ProgressMeter { get; private set; }
        public IEnumerable<IProgressionMeterReward> ProgressMeterRewards { get; private set; }
        public IEnumerable<ILevel> Levels { get; private set; }
        public IEnumerable<IUncollectedReward> UncollectedRewards { get; private set; }
        public IPiggyBank PiggyBank { get; private set; }

        public override void Read(IJSonObject input)
        {
            base.Read(input);
            if (input.Contains(UserKey))
            {
                Player player = new Player();
                // Player reads the nested user object. The bonus and jackpot readers below instead
                // receive the top-level input.
                player.Read(input[UserKey]);
                User = player;
            }
            // Created on every call without a key check, and handed the whole response rather than
            // a sub-object.
            var bonus = new BonusesStatus();
            bonus.Read(input);
            BonusesStatus = bonus;

            JackpotsUpdate jackpotsUpdate = new JackpotsUpdate();
            jackpotsUpdate.Read(input);
            JackpotsUpdate = jackpotsUpdate;

            if (input.Contains(GlobalVaultKey))
            {
                GlobalVault globalVault = new GlobalVault();
                globalVault.Read(input[GlobalVaultKey]);
                GlobalVault = globalVault;
            }

            // The game_categories key only decides whether this section is read.
            // GamesConfiguration.Read then receives the whole input, not input[game_categories].
            if (input.Contains(GameCategoriesKey))
            {
                GamesConfiguration gamesConfiguration = new GamesConfiguration();
                gamesConfiguration.Read(input);
                GamesConfiguration = gamesConfiguration;
            }

            // A present but non-array value leaves AllocatedItems null, the same as a missing key.
            // An empty array gives an empty list.
            if (input.Contains(AllocatedItemsKey) && input[AllocatedItemsKey].IsArray)
            {
                var items = new List<IAllocatedItem>();
                foreach (IJSonObject item in input[AllocatedItemsKey].ArrayItems)
                    items.Add(Json.ToObject<AllocatedItem>(item));
                AllocatedItems = items;
            }

            if (input.Contains(ProgressMeterKey))
            {
                // ProgressionMeterFactory receives the nested meter object and returns the
                // IProgressionMeter, which is stored as returned.
                ProgressMeter = ProgressionMeterFactory.Create(input[ProgressMeterKey]);
            }

            if (input.Contains(ProgressMeterRewardsKey) && input[ProgressMeterRewardsKey].IsArray)
            {
                List<IProgressionMeterReward> progressMeterRewards = new List<IProgressionMeterReward>();
                foreach (IJSonObject reward in input[ProgressMeterRewardsKey].ArrayItems)
                    progressMeterRewards.Add(Json.ToObject<ProgressionMeterReward>(reward));
                ProgressMeterRewards = progressMeterRewards;
            }

            if (input.Contains(LevelsKey) && input[LevelsKey].IsArray)
            {
                List<ILevel> levels = new List<ILevel>();
                foreach (IJSonObject levelJson in input[LevelsKey].ArrayItems)
                {
                    // Each element is read by calling Read directly rather than through
                    // Json.ToObject. Levels keep their array order.
                    Level level = new Level();
                    level.Read(levelJson);
                    levels.Add(level);
                }
                Levels = levels;
            }

            if (input.Contains(UncollectedRewardsKey) && input[UncollectedRewardsKey].IsArray)
            {
                List<IUncollectedReward> uncollectedRewardList = new List<IUncollectedReward>();
                foreach (IJSonObject uncollectedReward in input[UncollectedRewardsKey].ArrayItems)
                {
                    var reward = Json.ToObject<UncollectedReward>(uncollectedReward);
                    uncollectedRewardList.Add(reward);
                }
                UncollectedRewards = uncollectedRewardList;
            }

            // Unlike the array sections, only the key's presence is checked before conversion.
            if (input.Contains(PiggyBankKey))
                PiggyBank = Json.ToObject<PiggyBank>(input[PiggyBankKey]);
        }
    }
}
