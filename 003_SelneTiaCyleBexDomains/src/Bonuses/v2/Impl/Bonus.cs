/*
 * Base wrapper for bonus types. It holds the incoming bonus and forwards every IBonus property to
 * it unchanged, so subclasses only add the members they need to change or make settable.
 */
namespace SelneTia.CyleBex.Domains.Bonuses.v2.Impl
{
    using System.Collections.Generic;
    using DataContracts;

    /// <summary>
    /// T is the contract type being wrapped, which lets subclasses read its extra members through
    /// _bonus without casting; CashbackBonus, for example, reads MinCollectValue from an
    /// ICashbackBonus.
    /// </summary>
    internal abstract class Bonus<T> : IBonus where T : IBonus
    {
        /// <summary>
        /// Each getter reads from this field on every call, so forwarded values follow the wrapped
        /// object rather than a snapshot taken at construction.
        /// </summary>
        protected T _bonus;

        /// <summary>
        /// There is no null check here, so a null argument is stored and only fails when a property
        /// is first read.
        /// </summary>
        public Bonus(T bonus)
        {
            _bonus = bonus;
        }

        #region Implementation of IBonus

        public long Amount
        {
            get { return _bonus.Amount; }
        }

        public string BannerText
        {
            get { return _bonus.BannerText; }
        }

        public string DisplayName
        {
            get { return _bonus.DisplayName; }
        }

        public int Id
        {
            get { return _bonus.Id; }
        }

        public IEnumerable<ILeaguesMultiplier> LeaguesMultipliers
        {
            get { return _bonus.LeaguesMultipliers; }
        }

        public bool IsCollected
        {
            get { return _bonus.IsCollected; }
        }

        public IEnumerable<ILoyaltyMultiplier> LoyaltyMultipliers
        {
            get { return _bonus.LoyaltyMultipliers; }
        }

        public string LocalisedNotificationText
        {
            get { return _bonus.LocalisedNotificationText; }
        }

        public string NotificationProfile
        {
            get { return _bonus.NotificationProfile; }
        }

        public string LocalisedNotificationTitle
        {
            get { return _bonus.LocalisedNotificationTitle; }
        }

        public string NotificationRef
        {
            get { return _bonus.NotificationRef; }
        }

        public string NotificationText
        {
            get { return _bonus.NotificationText; }
        }

        public string NotificationTitle
        {
            get { return _bonus.NotificationTitle; }
        }

        public BonusType Type
        {
            get { return _bonus.Type; }
        }

        public string TypeString
        {
            get { return _bonus.TypeString; }
        }

        #endregion
    }
}
