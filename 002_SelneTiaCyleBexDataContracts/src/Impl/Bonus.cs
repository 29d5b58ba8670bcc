/*
 * Base reader shared by every bonus kind. Read fills the common fields from one bonus node: id and
 * type are read without a presence check, and every other field is optional and keeps its default
 * when missing. GetType maps the wire type string to a BonusType and falls back to UnknownBonus
 * with a warning. Read is virtual, so the concrete bonus classes can extend it.
 */
using System;
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal abstract class Bonus : IBonus, IJSonReadable
    {
        public int Id { get; private set; }
        /// <summary>
        /// Raw type string from the server, kept alongside Type so an unrecognised value can still
        /// be seen after it maps to UnknownBonus.
        /// </summary>
        public string TypeString { get; private set; }
        public BonusType Type { get; private set; }
        public long Amount { get; private set; }
        public string DisplayName { get; private set; }
        /// <summary>
        /// Stays null, not empty, when "loyalty_multipliers" is absent; LeaguesMultipliers below
        /// behaves the same for its key.
        /// </summary>
        public IEnumerable<ILoyaltyMultiplier> LoyaltyMultipliers { get; private set; }
        public IEnumerable<ILeaguesMultiplier> LeaguesMultipliers { get; private set; }
        public bool IsCollected { get; private set; }
        public string NotificationText { get; private set; }
        public string LocalisedNotificationText { get; private set; }
        public string NotificationProfile { get; private set; }
        public string NotificationTitle { get; private set; }
        public string LocalisedNotificationTitle { get; private set; }
        public string NotificationRef { get; private set; }
        public string BannerText { get; private set; }

        private const string IdKey = "id";
        private const string TypeKey = "type";
        private const string AmountKey = "amount";
        private const string NameKey = "display_name";
        private const string MultipliersKey = "loyalty_multipliers";
        private const string CollectedKey = "collected";
        private const string NotificationTextKey = "notification_text";
        private const string LocalisedNotificationTextKey = "localised_notification_text";
        private const string NotificationProfileKey = "notification_profile";
        private const string NotificationTitleKey = "notification_title";
        private const string LocalisedNotificationTitleKey = "localised_notification_title";
        private const string NotificationRefKey = "notification_ref";
        private const string BannerTextKey = "banner_text";
        private const string LeaguesMultipliersKey = "leagues_multipliers";

        public virtual void Read(IJSonObject input)
        {
            // Id and type are read without a Contains check, so a bonus node must carry both.
            Id = input[IdKey].Int32Value;
            TypeString = input[TypeKey].StringValue;
            Type = GetType(TypeString);
            // Read as a double and cast to long, which truncates toward zero: 12.9 becomes 12. A
            // missing amount gives 0.
            Amount = input.Contains(AmountKey) ? (long)input[AmountKey].DoubleValue : 0;
            if (input.Contains(MultipliersKey)) {
                var multipliers = new List<ILoyaltyMultiplier>();
                // Each array item becomes its own LoyaltyMultiplier in array order; the property
                // is set only after the loop has finished.
                foreach (IJSonObject multiplierData in input[MultipliersKey].ArrayItems)
                {
                    var multiplier = new LoyaltyMultiplier();
                    multiplier.Read(multiplierData);
                    multipliers.Add(multiplier);
                }
                LoyaltyMultipliers = multipliers;
            }
            // IsCollected stays false when the key is missing; the optional text fields below
            // likewise stay null.
            if (input.Contains(CollectedKey))
            {
                IsCollected = input[CollectedKey].BooleanValue;
            }

            if (input.Contains(NotificationTextKey))
            {
                NotificationText = input[NotificationTextKey].StringValue;
            }

            if (input.Contains(LocalisedNotificationTextKey)) {
                LocalisedNotificationText = input[LocalisedNotificationTextKey].StringValue;
            }

            if (input.Contains(NameKey))
            {
                DisplayName = input[NameKey].StringValue;
            }

            if (input.Contains(NotificationProfileKey))
            {
                NotificationProfile = input[NotificationProfileKey].StringValue;
            }

            if (input.Contains(NotificationTitleKey))
            {
                NotificationTitle = input[NotificationTitleKey].StringValue;
            }

            if (input.Contains(LocalisedNotificationTitleKey))
            {
                LocalisedNotificationTitle = input[LocalisedNotificationTitleKey].StringValue;
            }

            if (input.Contains(NotificationRefKey))
            {
                NotificationRef = input[NotificationRefKey].StringValue;
            }

            if (input.Contains(BannerTextKey))
            {
                BannerText = input[BannerTextKey].StringValue;
            }

            if(input.Contains(LeaguesMultipliersKey)) {
                // Built by Json.ToArray from the key and the parent node, unlike the hand-written
                // loop used for loyalty multipliers.
                LeaguesMultipliers = Json.ToArray<ILeaguesMultiplier, LeaguesMultiplier>(LeaguesMultipliersKey, input);
            }
        }

        /// <summary>
        /// Matches the exact, case-sensitive string; a null or unlisted value reaches the default
        /// branch. Note that "daily_bonus" maps to DailyReturnBonus, while "daily_reward_bonus"
        /// maps to DailyRewardBonus.
        /// </summary>
        public static BonusType GetType(string typeString)
        {
            switch (typeString)
            {
                case "spin_wheel_bonus":
                    return BonusType.SpinWheelBonus;
                case "friends_bonus":
                    return BonusType.FriendsBonus;
                case "friends_referral_bonus":
                    return BonusType.FriendsReferralBonus;
                case "cashback_bonus":
                    return BonusType.CashbackBonus;
                case "daily_bonus":
                    return BonusType.DailyReturnBonus;
                case "time_bonus":
                    return BonusType.TimeBonus;
                case "facebook_connect_bonus":
                    return BonusType.FacebookConnectBonus;
                case "level_up_bonus":
                    return BonusType.LevelUpBonus;
                case "manual_other_bonus":
                    return BonusType.ManualOtherBonus;
                case "manual_vip_weekly_bonus":
                    return BonusType.ManualVipWeeklyBonus;
                case "manual_vip_discretionary_bonus":
                    return BonusType.ManualVipDiscretionaryBonus;
                case "daily_reward_bonus":
                    return BonusType.DailyRewardBonus;
                case "instant_reward_bonus":
                    return BonusType.InstantRewardBonus;
                case "turbo_reward_bonus":
                    return BonusType.TurboRewardBonus;
                case "lightning_bonus":
                    return BonusType.LightningBonus;
                case "mini_bonus":
                    return BonusType.MiniBonus;
                case "lightning_headstart_bonus":
                    return BonusType.LightningHeadStartBonus;
                case "club_participation_bonus":
                    return BonusType.ClubParticipationBonus;
                default:
                    // Warn is invoked only if a handler is set; either way the method returns
                    // UnknownBonus and does not throw.
                    Logger.Warn?.Invoke("",string.Format("Unsupported bonus type {0}", typeString));
                    return BonusType.UnknownBonus;
            }
        }
    }
}
