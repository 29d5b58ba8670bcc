/*
 * Declares inspector-serializable holders that group notification GameObjects: jackpot
 * qualification variants, mission progress, and one object per piggy bank tier. It also adds a
 * notification view that extends NotificationView with a multiplier text. These classes only
 * bundle references.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SelneTia.Framework.Mvp.Views;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Core.Extensions;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots
{
    [Serializable]
    public class QualificationNotificationPair
    {
        public GameObject QualifyingForJackpot;
        public GameObject NotQualifyingForJackpot;
    }

    [Serializable]
    public class QualificationNotificationPairScalable
    {
        public GameObject QualifyingForJackpot;
        public GameObject QualifyingForJackpotHighLimit;
    }

    [Serializable]
    public class MissionNotificationPair
    {
        public GameObject ObjectiveCompleted;
        public GameObject MissionCompleted;
    }

    /// <summary>
    /// One object per piggy bank notification tier: basic, bronze, silver and gold.
    /// </summary>
    [Serializable]
    public class PiggyBankNotification
    {
        public GameObject PiggyBankNotificationBasic;
        public GameObject PiggyBankNotificationBronze;
        public GameObject PiggyBankNotificationSilver;
        public GameObject PiggyBankNotificationGold;
    }

    public class NotificationViewScalable : NotificationView
    {
        [SerializeField]
        public TextMeshProUGUI ScalableMultiplerText;
    }
}
