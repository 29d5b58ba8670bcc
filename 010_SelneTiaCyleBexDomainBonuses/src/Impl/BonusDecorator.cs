/*
 * Base wrapper for bonuses. It holds the wrapped bonus and answers each shared bonus property by
 * reading the same property from it on every access, so these values follow the wrapped object
 * instead of being copied. Subclasses add computed or snapshot members on top and can still reach
 * the wrapped bonus through InnerBonus.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domain.Bonuses.Impl
{
    internal abstract class BonusDecorator : IBaseBonus, IBonus
    {
        /// <summary>
        /// The wrapped bonus, set once in the constructor; every pass-through property below reads
        /// from it.
        /// </summary>
        protected readonly IBonus InnerBonus;

        /// <summary>
        /// The reference is stored as given with no null check, so checks on the argument are left
        /// to subclasses and callers.
        /// </summary>
        protected BonusDecorator(IBonus bonus)
        {
            InnerBonus = bonus;
        }

        public int Id
        {
            get { return InnerBonus.Id; }
        }

        public string TypeString
        {
            get { return InnerBonus.TypeString; }
        }

        public long Amount
        {
            get { return InnerBonus.Amount; }
        }

        public string DisplayName
        {
            get { return InnerBonus.DisplayName; }
        }

        public IEnumerable<ILoyaltyMultiplier> LoyaltyMultipliers
        {
            get { return InnerBonus.LoyaltyMultipliers; }
        }

        public bool IsCollected
        {
            get { return InnerBonus.IsCollected; }
        }

        public string NotificationText
        {
            get { return InnerBonus.NotificationText; }
        }

        public BonusType Type
        {
            get { return InnerBonus.Type; }
        }

        public string NotificationProfile
        {
            get { return InnerBonus.NotificationProfile; }
        }

        public string NotificationTitle
        {
            get { return InnerBonus.NotificationTitle; }
        }

        public string NotificationRef
        {
            get { return InnerBonus.NotificationRef; }
        }

        public IEnumerable<ILeaguesMultiplier> LeaguesMultipliers
        {
            get { return InnerBonus.LeaguesMultipliers; }
        }

        public string LocalisedNotificationText
        {
            get { return InnerBonus.LocalisedNotificationText; }
        }

        public string LocalisedNotificationTitle
        {
            get { return InnerBonus.LocalisedNotificationTitle; }
        }

        public string BannerText
        {
            get { return InnerBonus.BannerText; }
        }
    }
}
