/*
 * Extends NotificationView with one serialized TextMeshPro text field, GiftMultiplerText.
 */
using TMPro;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots
{
    public class MysteryGiftJackpotQualifyNotificationView : NotificationView
    {
        [SerializeField]
        public TextMeshProUGUI GiftMultiplerText;
    }
}
