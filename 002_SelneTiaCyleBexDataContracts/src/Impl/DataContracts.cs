/*
 * Reads three server payloads from JSON into objects with private setters: a selected game's
 * configuration, a drip package and a subscription. Each Read copies a member only when its key is
 * present, so on a new instance missing keys leave properties at their defaults (null, 0, false or
 * DateTime.MinValue). Nested data is handed on: Provider and LoneStarData read their own
 * sub-objects, required assets go through Json.ToObject<CommonAsset>, and recurring rewards go
 * through RecurringReward.Create. DripPackage and Subscription handle seconds_to_next_reward and
 * recurring_rewards the same way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using CodeTitans.JSon;
namespace SelneTia.CyleBex.DataContracts.Impl {
    class SelectedGameConfiguration : ErrorableData, ISelectedGameConfiguration {
        /// <summary>
        /// Only this key is looked up in the top-level object; every other key below is looked up
        /// inside the object it names.
        /// </summary>
        private const string GameConfigurationKey = "game_configuration";
        private const string IdKey = "id";
        private const string GameIdKey = "game_id";
        private const string SwfRootKey = "swf_root";
        private const string SwfFileKey = "swf_file";
        private const string GameSessionTokenKey = "game_session_token";
        private const string LoadingAssetsKey = "loading_assets";
        private const string WidthKey = "width";
        private const string HeightKey = "height";
        private const string LineOptionsKey = "line_options";
        private const string RtpVariantKey = "rtp_variant";
        private const string GameSessionKey = "game_session";
        /// <summary>
        /// game_session and game_session_token are read as strings, while token is a separate
        /// member read as an int.
        /// </summary>
        private const string TokenKey = "token";
        private const string RecoveryRetriesKey = "recovery_retries";
        private const string ProviderKey = "provider";
        private const string ApplyRecoverKey = "apply_recover";
        private const string RequiredAssetsKey = "required_assets";
        private const string LoneStarDataKey = "lonestar_data";
        public string Id { get; private set; }
        public string GameId { get; private set; }
        public string SwfRoot { get; private set; }
        public string SwfFile { get; private set; }
        public string GameSession { get; private set; }
        public string GameSessionToken { get; private set; }
        public string LoadingAssets { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public string LineOptions { get; private set; }
        public string RtpVariant { get; private set; }
        public int Token { get; private set; }
        public int RecoveryRetries { get; private set; }
        public IProvider Provider { get; private set; }
        public bool ApplyRecover { get; private set; }
        public ICollection<ICommonAsset> RequiredAssets { get; private set; }
        public ILoneStarData LoneStarData { get; private set; }
        public override void Read(IJSonObject input) {
            // This is passed the top-level object before input is narrowed below, so ErrorableData
            // sees the response root rather than the nested configuration.
            base.Read(input);
            // Without a game_configuration member, every property of a new instance stays at its
            // default: null strings, Provider, RequiredAssets and LoneStarData, 0 ints and false.
            if (!input.Contains(SelectedGameConfiguration.GameConfigurationKey)) {
                return;
            }
            // Reassigning the parameter makes every following key lookup relative to the nested
            // object.
            input = input[SelectedGameConfiguration.GameConfigurationKey];
            // Each scalar is copied only when present and not JSON null; otherwise the property
            // keeps its prior value.
            if (input.Contains(SelectedGameConfiguration.IdKey) && !input[SelectedGameConfiguration.IdKey].IsNull) {
                this.Id = input[SelectedGameConfiguration.IdKey].StringValue;
            }
            if (input.Contains(SelectedGameConfiguration.GameIdKey) && !input[SelectedGameConfiguration.GameIdKey].IsNull) {
                this.GameId = input[SelectedGameConfiguration.GameIdKey].StringValue;
            }
            if (input.Contains(SelectedGameConfiguration.SwfRootKey) && !input[SelectedGameConfiguration.SwfRootKey].IsNull) {
                this.SwfRoot = input[SelectedGameConfiguration.SwfRootKey].StringValue;
            }
            if (input.Contains(SelectedGameConfiguration.SwfFileKey) && !input[SelectedGameConfiguration.SwfFileKey].IsNull) {
                this.SwfFile = input[SelectedGameConfiguration.SwfFileKey].StringValue;
            }
            if (input.Contains(SelectedGameConfiguration.GameSessionKey) && !input[SelectedGameConfiguration.GameSessionKey].IsNull) {
                this.GameSession = input[SelectedGameConfiguration.GameSessionKey].StringValue;
            }
            if (input.Contains(SelectedGameConfiguration.GameSessionTokenKey) && !input[SelectedGameConfiguration.GameSessionTokenKey].IsNull) {
                this.GameSessionToken = input[SelectedGameConfiguration.GameSessionTokenKey].StringValue;
            }
            if (input.Contains(SelectedGameConfiguration.LoadingAssetsKey) && !input[SelectedGameConfiguration.LoadingAssetsKey].IsNull) {
                this.LoadingAssets = input[SelectedGameConfiguration.LoadingAssetsKey].StringValue;
            }
            if (input.Contains(SelectedGameConfiguration.WidthKey) && !input[SelectedGameConfiguration.WidthKey].IsNull) {
                this.Width = input[SelectedGameConfiguration.WidthKey].Int32Value;
            }
            if (input.Contains(SelectedGameConfiguration.HeightKey) && !input[SelectedGameConfiguration.HeightKey].IsNull) {
                this.Height = input[SelectedGameConfiguration.HeightKey].Int32Value;
            }
            if (input.Contains(SelectedGameConfiguration.LineOptionsKey) && !input[SelectedGameConfiguration.LineOptionsKey].IsNull) {
                this.LineOptions = input[SelectedGameConfiguration.LineOptionsKey].StringValue;
            }
            if (input.Contains(SelectedGameConfiguration.RtpVariantKey) && !input[SelectedGameConfiguration.RtpVariantKey].IsNull) {
                this.RtpVariant = input[SelectedGameConfiguration.RtpVariantKey].StringValue;
            }
            if (input.Contains(SelectedGameConfiguration.TokenKey) && !input[SelectedGameConfiguration.TokenKey].IsNull) {
                this.Token = input[SelectedGameConfiguration.TokenKey].Int32Value;
            }
            if (input.Contains(SelectedGameConfiguration.RecoveryRetriesKey) && !input[SelectedGameConfiguration.RecoveryRetriesKey].IsNull) {
                this.RecoveryRetries = input[SelectedGameConfiguration.RecoveryRetriesKey].Int32Value;
            }
            if (input.Contains(SelectedGameConfiguration.ProviderKey) && !input[SelectedGameConfiguration.ProviderKey].IsNull) {
                // A new Provider reads the nested object itself. The property is assigned only
                // after Read returns, so if that Read throws, Provider is left unchanged.
                var provider = new SelneTia.CyleBex.DataContracts.Impl.Provider();
                provider.Read(input[SelectedGameConfiguration.ProviderKey]);
                this.Provider = provider;
            }
            // There are three cases: a missing key leaves ApplyRecover as it was, a JSON null sets
            // it to false, and any other value is read as a boolean.
            if (input.Contains(SelectedGameConfiguration.ApplyRecoverKey)) {
                this.ApplyRecover = !input[SelectedGameConfiguration.ApplyRecoverKey].IsNull ? input[SelectedGameConfiguration.ApplyRecoverKey].BooleanValue : false;
            }
            // Only an array is accepted. A missing or non-array member leaves RequiredAssets null,
            // while an empty array gives an empty list.
            if (input.Contains(SelectedGameConfiguration.RequiredAssetsKey) && input[SelectedGameConfiguration.RequiredAssetsKey].IsArray) {
                var assets = new List<ICommonAsset>();
                foreach (var item in input[SelectedGameConfiguration.RequiredAssetsKey].ArrayItems) {
                    // Each array element becomes one CommonAsset, in array order.
                    assets.Add(Json.ToObject<CommonAsset>(item));
                }
                this.RequiredAssets = assets;
            }
            if (input.Contains(SelectedGameConfiguration.LoneStarDataKey) && !input[SelectedGameConfiguration.LoneStarDataKey].IsNull) {
                // As with Provider, the property is set only once the nested Read has finished.
                var loneStarData = new SelneTia.CyleBex.DataContracts.Impl.LoneStarData();
                loneStarData.Read(input[SelectedGameConfiguration.LoneStarDataKey]);
                this.LoneStarData = loneStarData;
            }
        }
    }
    public class DripPackage : IDripPackage, IJSonReadable {
        private const string UserRecurringRewardIdKey = "user_recurring_reward_id";
        private const string RecurringRewardIdKey = "recurring_reward_id";
        private const string ExpiryDateKey = "expiry_date";
        private const string RecurringRewardsKey = "recurring_rewards";
        private const string CreatedAtKey = "created_at";
        private const string TimeToNextRewardKey = "seconds_to_next_reward";
        public int UserRecurringRewardId { get; private set; }
        public int RecurringRewardId { get; private set; }
        public DateTime CreatedAt { get; private set; }
        public DateTime ExpiryDate { get; private set; }
        public IEnumerable<IRecurringReward> RecurringRewards { get; private set; }
        public TimeSpan? TimeToNextReward { get; private set; }
        /// <summary>
        /// Ids and dates are converted whenever their keys are present, with no IsNull check. Only
        /// the time to the next reward is checked for JSON null.
        /// </summary>
        public void Read(IJSonObject input) {
            if (input.Contains(DripPackage.UserRecurringRewardIdKey)) {
                UserRecurringRewardId = input[DripPackage.UserRecurringRewardIdKey].Int32Value;
            }
            if (input.Contains(DripPackage.RecurringRewardIdKey)) {
                RecurringRewardId = input[DripPackage.RecurringRewardIdKey].Int32Value;
            }
            if (input.Contains(DripPackage.ExpiryDateKey)) {
                // CreatedAt and ExpiryDate keep DateTime.MinValue when their keys are absent.
                ExpiryDate = Json.ToDateTimeFromEpoch(input[DripPackage.ExpiryDateKey]);
            }
            if (input.Contains(DripPackage.CreatedAtKey)) {
                CreatedAt = Json.ToDateTimeFromEpoch(input[DripPackage.CreatedAtKey]);
            }
            if (input.Contains(DripPackage.RecurringRewardsKey) && input[DripPackage.RecurringRewardsKey].IsArray) {
                var rewards = new List<IRecurringReward>();
                foreach (var item in input[DripPackage.RecurringRewardsKey].ArrayItems) {
                    // Each element goes through RecurringReward.Create in array order. A missing
                    // or non-array member leaves RecurringRewards null rather than empty.
                    rewards.Add(RecurringReward.Create(item));
                }
                RecurringRewards = rewards;
            }
            if (input.Contains(DripPackage.TimeToNextRewardKey) && !input[DripPackage.TimeToNextRewardKey].IsNull) {
                // The whole seconds become a TimeSpan; for example, 3600 gives one hour. The
                // property stays null when the member is absent or null, so callers can tell a
                // missing value from a wait of 0 seconds.
                TimeToNextReward = new TimeSpan?(TimeSpan.FromSeconds((double)input[DripPackage.TimeToNextRewardKey].Int64Value));
            }
        }
    }
    public class Subscription : ISubscription, IJSonReadable {
        private const string UserSubscriptionIdKey = "user_subscription_id";
        private const string CatalogIdKey = "catalog_id";
        private const string ProductIdKey = "product_id";
        private const string NextBillingDateKey = "next_billing_date";
        private const string StatusKey = "status";
        private const string TimeToNextRewardKey = "seconds_to_next_reward";
        private const string RecurringRewardsKey = "recurring_rewards";
        public int UserSubscriptionId { get; private set; }
        public string CatalogId { get; private set; }
        public string ProductId { get; private set; }
        public DateTime NextBillingDate { get; private set; }
        public SubscriptionStatus Status { get; private set; }
        public TimeSpan? TimeToNextReward { get; private set; }
        public IEnumerable<IRecurringReward> RecurringRewards { get; private set; }
        public void Read(IJSonObject input) {
            if (input.Contains(Subscription.UserSubscriptionIdKey)) {
                UserSubscriptionId = input[Subscription.UserSubscriptionIdKey].Int32Value;
            }
            if (input.Contains(Subscription.CatalogIdKey)) {
                CatalogId = input[Subscription.CatalogIdKey].StringValue;
            }
            if (input.Contains(Subscription.ProductIdKey)) {
                ProductId = input[Subscription.ProductIdKey].StringValue;
            }
            if (input.Contains(Subscription.NextBillingDateKey)) {
                NextBillingDate = Json.ToDateTimeFromEpoch(input[Subscription.NextBillingDateKey]);
            }
            if (input.Contains(Subscription.StatusKey)) {
                // The status number is mapped: 1 becomes ACTIVE, 2 becomes CANCELLED, and any
                // other number, such as 0 or 3, becomes NOTHING. If the key is absent, Status is
                // not assigned at all.
                switch (input[Subscription.StatusKey].Int32Value) {
                case 1:
                    Status = SubscriptionStatus.ACTIVE;
                    break;
                case 2:
                    Status = SubscriptionStatus.CANCELLED;
                    break;
                default:
                    Status = SubscriptionStatus.NOTHING;
                    break;
                }
            }
            if (input.Contains(Subscription.TimeToNextRewardKey) && !input[Subscription.TimeToNextRewardKey].IsNull) {
                // This is the same conversion as in DripPackage: 90 becomes one minute thirty
                // seconds, and a null or absent member leaves the property null.
                TimeToNextReward = new TimeSpan?(TimeSpan.FromSeconds((double)input[Subscription.TimeToNextRewardKey].Int64Value));
            }
            // A missing or non-array member leaves RecurringRewards null; otherwise each element
            // is built by RecurringReward.Create.
            if (input.Contains(Subscription.RecurringRewardsKey) && input[Subscription.RecurringRewardsKey].IsArray) {
                var rewards = new List<IRecurringReward>();
                foreach (var item in input[Subscription.RecurringRewardsKey].ArrayItems) {
                    rewards.Add(RecurringReward.Create(item));
                }
                RecurringRewards = rewards;
            }
        }
    }
}
