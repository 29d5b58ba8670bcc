/*
 * Serializable groups of GameObject prefab slots that a Unity inspector can fill in, nested so one
 * NotificationPrefabs value carries the banner templates the notification factories clone. Jackpot
 * banners come in two JackpotNotificationPrefabs sets. Each set holds one prefab per jackpot type,
 * plus a lightning-link prefab that takes precedence over the type.
 */
using System;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots
{
    [Serializable]
    public class JackpotNotificationPrefabs
    {
        public GameObject MultiTierJackpotNotificationPrefab;
        public GameObject SapJackpotNotificationPrefab;
        public GameObject SingleJackpotNotificationPrefab;
        public GameObject WapJackpotNotificationPrefab;
        public GameObject LightningLinkJackpotNotificationPrefab;
    }

    /// <summary>
    /// The piggy-bank banner for each savings tier, basic to gold.
    /// </summary>
    [Serializable]
    public class PiggyBankNotificationPrefabs
    {
        public GameObject PiggyBankNotificationBasic;
        public GameObject PiggyBankNotificationBronze;
        public GameObject PiggyBankNotificationSilver;
        public GameObject PiggyBankNotificationGold;
    }

    [Serializable]
    public class NotificationPrefabs
    {
        public GameObject BonusNotificationPrefab;
        public GameObject QualifyingForJackpot;
        public GameObject NotQualifyingForJackpot;
        public GameObject JackpotHasBeenDisabled;

        /// <summary>
        /// The high-roller flag picks one of these two sets when a jackpot banner is built, and the
        /// other set is not consulted.
        /// </summary>
        public JackpotNotificationPrefabs HighLimitJackpotNotifications;
        public JackpotNotificationPrefabs RegularJackpotNotifications;

        public PiggyBankNotificationPrefabs PiggyBankNotification;

        public MissionNotificationPair MissionNotification;
    }
}
