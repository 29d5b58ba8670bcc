/*
 * Fills the fields shared by every bonus from a JSON object and turns the type string into a
 * BonusType through a fixed string table. Subclasses override Read and should call it so these
 * fields are set. Only id and type are read unconditionally. Every other key is copied only when
 * present, and an absent key leaves its property as it was, so a repeated Read keeps stale values
 * for keys the new input omits.
 */
using System;
using System.Collections.Generic;
using CodeTitans.JSon;
using SelneTia.CyleBex.Core.Logging;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal abstract class BaseBonus : IBaseBonus, IJSonReadable
    {
        #region JSON keys

        private const string IdKey = "id";
        private const string TypeKey = "type";
        private const string AmountKey = "amount";
        private const string NameKey = "display_name";
        private const string MultipliersKey = "loyalty_multipliers";
        private const string CollectedKey = "collected";
        private const string NotificationTextKey = "notification_text";
        private const string NotificationProfileKey = "notification_profile";
        private const string NotificationTitleKey = "notification_title";
        private const string NotificationRefKey = "notification_ref";

        #endregion

        protected BaseBonus()
        {
        }

        /// <inheritdoc/>
        public int Id { get; private set; }
        /// <inheritdoc/>
        public string TypeString { get; private set; }
        /// <inheritdoc/>
        public BonusType Type { get; private set; }
        /// <inheritdoc/>
        public long Amount { get; private set; }
        /// <inheritdoc/>
        public string DisplayName { get; private set; }
        /// <inheritdoc/>
        public IEnumerable<ILoyaltyMultiplier> LoyaltyMultipliers { get; private set; }
        /// <inheritdoc/>
        public bool IsCollected { get; private set; }
        /// <inheritdoc/>
        public string NotificationText { get; private set; }
        /// <inheritdoc/>
        public string NotificationProfile { get; private set; }
        /// <inheritdoc/>
        public string NotificationTitle { get; private set; }
        /// <inheritdoc/>
        public string NotificationRef { get; private set; }

        /// <inheritdoc/>
        public virtual void Read(IJSonObject input)
        {
            // Id and type are read with no Contains check, unlike every later key, so the input
            // has to carry both.
            this.Id = input[IdKey].Int32Value;
            TypeString = input[TypeKey].StringValue;
            // Resolves to the static string overload below, not object.GetType(), because an
            // argument is passed.
            this.Type = GetType(TypeString);
            // The amount is read as a double and cast, which truncates toward zero: 12.9 becomes
            // 12 and -3.7 becomes -3; an absent key gives 0.
            Amount = input.Contains(AmountKey) ? (long)input[AmountKey].DoubleValue : 0;

            // Without this key LoyaltyMultipliers is not assigned, so on a fresh instance it stays
            // null rather than empty and callers must check for null.
            if (input.Contains(MultipliersKey))
            {
                var multipliers = new List<ILoyaltyMultiplier>();
                foreach (var json in input[MultipliersKey].ArrayItems)
                {
                    // Each array element is parsed into its own LoyaltyMultiplier, keeping the
                    // array's order.
                    var loyalty = new LoyaltyMultiplier();
                    loyalty.Read(json);
                    multipliers.Add(loyalty);
                }
                // The new list replaces any earlier value rather than being appended to.
                LoyaltyMultipliers = multipliers;
            }

            // An absent collected key leaves IsCollected at false on a fresh instance.
            if (input.Contains(CollectedKey))
            {
                IsCollected = input[CollectedKey].BooleanValue;
            }

            if (input.Contains(NotificationTextKey))
            {
                NotificationText = input[NotificationTextKey].StringValue;
            }

            if (input.Contains(NameKey))
            {
                this.DisplayName = input[NameKey].StringValue;
            }

            if (input.Contains(NotificationProfileKey))
            {
                NotificationProfile = input[NotificationProfileKey].StringValue;
            }

            if (input.Contains(NotificationTitleKey))
            {
                NotificationTitle = input[NotificationTitleKey].StringValue;
            }

            if (input.Contains(NotificationRefKey))
            {
                NotificationRef = input[NotificationRefKey].StringValue;
            }
        }

        /// <summary>
        /// Parses bonus type.
        /// </summary>
        /// <param name="typeString">Type of the bonus.</param>
        public static BonusType GetType(string typeString)
        {
            // Matching is exact and case-sensitive, so "Daily_Bonus" falls to the default branch,
            // and a null string also reaches the default. Note that "daily_bonus" maps to
            // DailyReturnBonus while "daily_reward_bonus" maps to DailyRewardBonus.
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
                // Unrecognised strings are logged as a warning and returned as UnknownBonus
                // instead of throwing, so Read goes on to parse the remaining keys.
                default:
                    Log.Warn(String.Empty, "Unsupported bonus type {0}", typeString);
                    return BonusType.UnknownBonus;
            }
        }
    }
}
