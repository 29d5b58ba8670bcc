/*
 * Holds one box tier's UI assets: three sprites referenced directly, plus a prefab and four trade
 * sprites referenced by bundle path. GetSpriteType picks one of the direct sprites by enum value.
 * GetTradeSpritePath picks one of the four trade paths from two flags.
 */
using System;
using JalraTo.Data.Editor.Serializable;
using UnityEngine;
using UnityEngine.Serialization;

namespace SelneTia.JalraTo.Data.Collectables.Boxes
{
    [System.Serializable]
    public class BoxUIData
    {
        /// <summary>
        /// FormerlySerializedAs keeps values that existing assets saved under the old field name.
        /// </summary>
        [FormerlySerializedAs("_sprite")]
        [SerializeField]
        private Sprite _inventorySprite;

        [SerializeField]
        private Sprite _betUpToolTipBackgroundSprite;

        [SerializeField]
        private Sprite _notificationSprite;

        [BundledAssetPath(typeof (GameObject))]
        [SerializeField]
        private string _prefabPath;

        [SerializeField]
        [BundledAssetPath(typeof (Sprite))]
        private string _tradeBoxAvailableSpritePath;

        [SerializeField]
        [BundledAssetPath(typeof (Sprite))]
        private string _tradeBoxUnavailableSpritePath;

        [SerializeField]
        [BundledAssetPath(typeof (Sprite))]
        private string _tradeCoinAvailableSpritePath;

        [SerializeField]
        [BundledAssetPath(typeof (Sprite))]
        private string _tradeCoinUnavailableSpritePath;

        public Sprite InventorySprite => _inventorySprite;

        public string PrefabPath => _prefabPath;

        public Sprite BetUpToolTipBackgroundSprite => _betUpToolTipBackgroundSprite;

        public Sprite NotificationSprite => _notificationSprite;

        public Sprite GetSpriteType(BoxSpriteType spriteType)
        {
            switch (spriteType)
            {
                case BoxSpriteType.Inventory:
                    return InventorySprite;
                case BoxSpriteType.BetUpTooltipBackground:
                    return BetUpToolTipBackgroundSprite;
                case BoxSpriteType.Notification:
                    return NotificationSprite;
                default:
                    // Any enum value without a case throws, so each new BoxSpriteType member needs
                    // a case here.
                    throw new Exception(
                        "Unrecognised sprite type: " + spriteType);
            }
        }

        /// <summary>
        /// The coins flag selects the pair and the qualifying flag selects available or
        /// unavailable. For example, isShowAsCoins true and isUserQualifying false returns the
        /// unavailable coin path.
        /// </summary>
        public string GetTradeSpritePath(bool isUserQualifying, bool isShowAsCoins)
        {
            if (isShowAsCoins)
            {
                return isUserQualifying ? this._tradeCoinAvailableSpritePath : this._tradeCoinUnavailableSpritePath;
            }
            return isUserQualifying ? this._tradeBoxAvailableSpritePath : this._tradeBoxUnavailableSpritePath;
        }
    }
}
