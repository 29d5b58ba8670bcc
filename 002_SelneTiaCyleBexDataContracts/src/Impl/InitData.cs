/*
 * Parses the large initialisation payload into one object. Read walks the root node in a fixed
 * order. Core sections such as user, settings, bonuses and levels are read without a presence
 * check, while the rest are read only when their key exists. Properties backed by the readonly
 * list fields are empty, never null, when their section is absent. Properties assigned from lists
 * built inside Read stay null in that case. The field lists are never cleared, so each call to
 * Read appends to what earlier calls added.
 */
using System.Collections.Generic;
using CodeTitans.JSon;
using SelneTia.CyleBex.DataContracts.Tournaments;
using SelneTia.CyleBex.DataContracts.Tournaments.Impl;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class InitData : IInitData, IJSonReadable
    {
        /// <summary>
        /// Backing lists for the enumerable properties below; each getter returns the list itself,
        /// and Read only ever appends to it.
        /// </summary>
        private readonly List<IBonus> _bonuses = new List<IBonus>();
        private readonly List<IUpsaleWheelMultiplier> _upsaleWheelMultipliers = new List<IUpsaleWheelMultiplier>();
        private readonly List<IAbTest> _abTesting = new List<IAbTest>();
        private readonly List<ILoyaltyLevel> _loyaltyLevels = new List<ILoyaltyLevel>();
        private readonly List<ILoyaltyBonus> _loyaltyBonusTable = new List<ILoyaltyBonus>();
        private readonly List<IJackpotTemplate> _jackpotsTemplateses = new List<IJackpotTemplate>();
        private readonly List<ILevel> _levels = new List<ILevel>();
        private readonly List<INotification> _notifications = new List<INotification>();
        private readonly List<IPermission> _permissions = new List<IPermission>();
        private readonly List<IJackpotWin> _jackpotsWins = new List<IJackpotWin>();
        private readonly List<ICommonAsset> _commonAssets = new List<ICommonAsset>();
        private readonly List<IAllocatedItem> _allocatedItems = new List<IAllocatedItem>();
        /// <summary>
        /// Keys kept as constants; most other keys in Read are inline strings.
        /// </summary>
        private const string ZendeskMobileApiKey = "zendesk_mobile_api";
        private const string LobbyComponentsKey = "lobby_components";
        /// <summary>
        /// Two alternative root keys for tournament templates; ReadTournamentTemplates checks this
        /// one first.
        /// </summary>
        private const string StgTournamentTemplatesKey = "tournament_templates";
        private const string TournamentTemplatesKey = "tournaments_templates";
        private const string TournamentWinsKey = "tournaments_wins";
        private const string SubscriptionsKey = "subscriptions";
        private const string TipsKey = "tips";
        private const string AllocatedItemsKey = "allocated_items";
        private const string ExpirationTimeKey = "expire_time";
        private const string DripPackagesKey = "drip_packages";

        public IEnumerable<IBonus> Bonuses { get { return _bonuses; } }
        public IEnumerable<IUpsaleWheelMultiplier> UpsaleWheelMultipliers { get { return _upsaleWheelMultipliers; } }
        public IEnumerable<IAbTest> AbTesting { get { return _abTesting; } }
        public string VipGroup { get; private set; }
        public IEnumerable<IPermission> Permissions { get { return _permissions; } }
        public IFacebookApiConfiguration FacebookApiSettings { get; private set; }
        public IEnumerable<ILoyaltyLevel> LoyaltyLevels { get { return _loyaltyLevels; } }
        public IEnumerable<ILoyaltyBonus> LoyaltyBonusTable { get { return _loyaltyBonusTable; } }
        public IPlayer User { get; private set; }
        public IEnumerable<IJackpotTemplate> JackpotsTemplates { get { return _jackpotsTemplateses; } }
        public IEnumerable<IJackpotWin> JackpotsWins { get { return _jackpotsWins; } }
        public IAccountStatus AccountStatus { get; private set; }
        public ILightningRewardSet LightningRewardSet { get; private set; }
        public IEnumerable<ILevel> Levels { get { return _levels; } }
        public IConfiguration Settings { get; private set; }
        public IEnumerable<INotification> Notifications { get { return _notifications; } }
        public ITutorialConfiguration Tutorial { get; private set; }
        public IEnumerable<ICommonAsset> CommonAssets { get { return _commonAssets; } }
        public ISeason Season { get; private set; }
        public IFeedbackFormConfig FeedbackForm { get; private set; }
        public IGamesConfiguration GamesConfiguration { get; private set; }
        public IZendeskMobileApi ZendeskMobileApi { get; private set; }
        public IAssetsConfiguration AssetsConfiguration { get; private set; }
        public IRewardMultiplierSettings RewardMultiplierSettings { get; private set; }
        public IGoogleServicesConfiguration GoogleServicesConfiguration { get; private set; }
        public IProgressionMeter ProgressMeter { get; private set; }
        public IEnumerable<IProgressionMeterReward> ProgressMeterRewards { get; private set; }
        public ILobbyComponents LobbyComponents { get; private set; }
        public IEnumerable<ITournamentTemplate> TournamentTemplates { get; private set; }
        public IEnumerable<ITournamentWin> TournamentWins { get; private set; }
        public IDisplayAdSettings DisplayAdSettings { get; private set; }
        public IEnumerable<ISubscription> Subscriptions { get; private set; }
        public IEnumerable<ITip> Tips { get; private set; }
        public IEnumerable<IDripPackage> DripPackages { get; private set; }
        public IPiggyBank PiggyBank { get; private set; }
        public IEnumerable<IAllocatedItem> AllocatedItems { get { return _allocatedItems; } }

        public void Read(IJSonObject input)
        {
            // Required key: like user, account_status, settings, tutorial and feedback_form below,
            // it is read without a Contains check.
            VipGroup = input["vip_group"].StringValue;

            // Each child object is created, filled by its own Read from the sub-node, and only
            // then assigned.
            var player = new Player();
            player.Read(input["user"]);
            User = player;

            var accountStatus = new AccountStatus();
            accountStatus.Read(input["account_status"]);
            AccountStatus = accountStatus;

            if (input.Contains("lightning_reward_set"))
            {
                this.LightningRewardSet = Json.ToObject<LightningRewardSet>(input["lightning_reward_set"]);
            }

            if (input.Contains("season"))
            {
                this.Season = Json.ToObject<Season>(input["season"]);
            }

            var configuration = new Configuration();
            configuration.Read(input["settings"]);
            Settings = configuration;

            var tutorialConfig = new TutorialConfiguration();
            tutorialConfig.Read(input["tutorial"]);
            Tutorial = tutorialConfig;

            var feedbackformConfig = new FeedbackFormConfig();
            feedbackformConfig.Read(input["feedback_form"]);
            FeedbackForm = feedbackformConfig;


            if (input.Contains("facebook_api_settings"))
            {
                var config = new FacebookApiConfiguration();
                config.Read(input["facebook_api_settings"]);
                FacebookApiSettings = config;
            }

            // Unbuildable bonuses are logged with their JSON and skipped, so this list can be
            // shorter than the array.
            foreach (var jsonBonus in input["bonuses"].ArrayItems)
            {

                IBonus bonus = BonusFactory.CreateFrom(jsonBonus);
                if (bonus != null)
                {
                    _bonuses.Add(bonus);
                }
                else
                {
                    Logger.Warn?.Invoke(this, string.Format("Not supported bonus [{0}]", jsonBonus));
                }
            }

            if (input.Contains("upsale_wheel_multipliers"))
            {
                foreach (var jsonUpsaleWheelMultiplier in input["upsale_wheel_multipliers"].ArrayItems)
                {
                    var multiplier = new UpsaleWheelMultiplier();
                    multiplier.Read(jsonUpsaleWheelMultiplier);
                    _upsaleWheelMultipliers.Add(multiplier);
                }
            }


            // The ab_testing, loyalty_levels, loyalty_bonus_table, jackpots_templates, levels and
            // jackpots_wins arrays are all required; each item is read in array order.
            foreach (var jsonAbTest in input["ab_testing"].ArrayItems)
            {
                var abTest = new AbTest();
                abTest.Read(jsonAbTest);
                _abTesting.Add(abTest);
            }

            foreach (var jsonLoyaltyLevel in input["loyalty_levels"].ArrayItems)
            {
                var loyaltyLevel = new LoyaltyLevel();
                loyaltyLevel.Read(jsonLoyaltyLevel);
                _loyaltyLevels.Add(loyaltyLevel);
            }

            foreach (var jsonLoyaltyBonus in input["loyalty_bonus_table"].ArrayItems)
            {
                var loyaltyBonus = new LoyaltyBonus();
                loyaltyBonus.Read(jsonLoyaltyBonus);
                _loyaltyBonusTable.Add(loyaltyBonus);
            }

            foreach (var jsonJackpotsTemplate in input["jackpots_templates"].ArrayItems)
            {
                // A template is skipped without logging if it lacks "jackpot_template_type" or the
                // factory returns null for that type; the factory's object is read only after that
                // check.
                if (jsonJackpotsTemplate.Contains("jackpot_template_type"))
                {
                    var template = JackpotTemplatesFactory.Create(jsonJackpotsTemplate["jackpot_template_type"].StringValue);
                    if (template != null)
                    {
                        template.Read(jsonJackpotsTemplate);
                        _jackpotsTemplateses.Add(template);
                    }
                }
            }

            foreach (var jsonLevel in input["levels"].ArrayItems)
            {
                var level = new Level();
                level.Read(jsonLevel);
                _levels.Add(level);
            }

            // Read only when the key exists and holds an array; otherwise Notifications stays an
            // empty list.
            if (input.Contains("notifications") && input["notifications"].IsArray)
            {
                foreach (var jsonNotification in input["notifications"].ArrayItems)
                {
                    var notification = new Notification();
                    notification.Read(jsonNotification);
                    _notifications.Add(notification);
                }
            }

            if (input.Contains("common_assets"))
            {
                foreach (var jsonCommonAssets in input["common_assets"].ArrayItems)
                {
                    var commonAsset = new CommonAsset();
                    commonAsset.Read(jsonCommonAssets);
                    _commonAssets.Add(commonAsset);
                }
            }

            foreach (var jackpotsWin in input["jackpots_wins"].ArrayItems)
            {
                // Entries for which JackpotWin.Create gives null are dropped without logging.
                var jackpotWin = JackpotWin.Create(jackpotsWin);
                if (jackpotWin != null)
                {
                    _jackpotsWins.Add(jackpotWin);
                }
            }

            // Built from the whole root node, not from a sub-key, so its reader picks its own
            // fields out of the top-level payload.
            GamesConfiguration = Json.ToObject<GamesConfiguration>(input);

            if (input.Contains(ZendeskMobileApiKey))
            {
                var zendeskMobileApi = new ZendeskMobileApi();
                zendeskMobileApi.Read(input[ZendeskMobileApiKey]);
                ZendeskMobileApi = zendeskMobileApi;
            }

            if (input.Contains("assets"))
            {
                this.AssetsConfiguration = Json.ToObject<AssetsConfiguration>(input["assets"]);
            }

            if (input.Contains("reward_multiplier_settings"))
            {
                this.RewardMultiplierSettings = Json.ToObject<RewardMultiplierSettings>(input["reward_multiplier_settings"]);
            }
            if (input.Contains("google_services"))
            {
                this.GoogleServicesConfiguration = Json.ToObject<GoogleServicesConfiguration>(input["google_services"]);
            }

            if (input.Contains("progression_meter"))
            {
                // The factory chooses the meter object from the node; ProgressMeter stays null
                // when the key is absent.
                ProgressMeter = ProgressionMeterFactory.Create(input["progression_meter"]);
            }

            // Requires both presence and an array; otherwise ProgressMeterRewards stays null,
            // unlike the list-backed properties.
            if (input.Contains("progression_meter_rewards") && input["progression_meter_rewards"].IsArray)
            {
                var progressMeterRewards = new List<IProgressionMeterReward>();

                foreach (var jsonProgressMeterReward in input["progression_meter_rewards"].ArrayItems)
                {
                    progressMeterRewards.Add(Json.ToObject<ProgressionMeterReward>(jsonProgressMeterReward));
                }

                ProgressMeterRewards = progressMeterRewards;
            }

            if (input.Contains(LobbyComponentsKey))
            {
                this.LobbyComponents = Json.ToObject<LobbyComponents>(input[LobbyComponentsKey]);
            }
            if (input.Contains(TournamentWinsKey))
            {
                var wins = new List<ITournamentWin>();

                // Items are read in array order; TournamentWins stays null when the key is
                // missing.
                foreach (var jsonTournamentWin in input[TournamentWinsKey].ArrayItems)
                {
                    wins.Add(Json.ToObject<Tournaments.Impl.TournamentWin>(jsonTournamentWin));
                }

                TournamentWins = wins;
            }

            // Also skipped when the key is present but holds JSON null, leaving DisplayAdSettings
            // null.
            if (input.Contains("displayad_settings") && !input["displayad_settings"].IsNull)
            {
                this.DisplayAdSettings = Json.ToObject<DisplayAdSettings>(input["displayad_settings"]);
            }

            // Sets TournamentTemplates from whichever of the two template keys is present.
            ReadTournamentTemplates(input);

            if (input.Contains(SubscriptionsKey))
            {
                var subscriptions = new List<ISubscription>();

                foreach (var jsonSubscription in input[SubscriptionsKey].ArrayItems)
                {
                    subscriptions.Add(Json.ToObject<Subscription>(jsonSubscription));
                }

                Subscriptions = subscriptions;
            }

            // Tips and DripPackages below are built by Json.ToArray from a key and the root,
            // without a Contains check here, so an absent key yields whatever that helper returns
            // for it.
            Tips = Json.ToArray<ITip,Tip>(TipsKey, input);

            // Each allocated item is read in array order, and only when the key holds an array.
            if (input.Contains(AllocatedItemsKey) && input[AllocatedItemsKey].IsArray)
            {
                foreach (var jsonAllocatedItem in input[AllocatedItemsKey].ArrayItems)
                {
                    var allocatedItem = new AllocatedItem();
                    allocatedItem.Read(jsonAllocatedItem);
                    _allocatedItems.Add(allocatedItem);
                }
            }

            DripPackages = Json.ToArray<IDripPackage, DripPackage>(DripPackagesKey, input);
            if (input.Contains("piggy_bank"))
            {
                this.PiggyBank = Json.ToObject<PiggyBank>(input["piggy_bank"]);
            }
        }

        /// <summary>
        /// Picks one of the two template keys, preferring "tournament_templates". A root with both
        /// keys is read from that one only; with neither, TournamentTemplates stays null.
        /// </summary>
        private void ReadTournamentTemplates(IJSonObject root)
        {
            string tournamentsKey = null;
            if (root.Contains(StgTournamentTemplatesKey))
            {
                tournamentsKey = StgTournamentTemplatesKey;
            }
            else if (root.Contains(TournamentTemplatesKey))
            {
                tournamentsKey = TournamentTemplatesKey;
            }

            if (tournamentsKey != null)
            {
                var templates = new List<ITournamentTemplate>();

                foreach (var jsonTournament in root[tournamentsKey].ArrayItems)
                {
                    // Templates keep array order, and the list is assigned only after every item
                    // has been read.
                    templates.Add(Json.ToObject<Tournaments.Impl.TournamentTemplate>(jsonTournament));
                }

                TournamentTemplates = templates;
            }
        }
    }
}
