/*
 * Bet button that, besides the base locked-state handling, swaps BetImage between a locked and an
 * unlocked sprite, and skips this when no image is assigned.
 */
using UnityEngine;

namespace SelneTia.JalraTo.Views.GameInfo
{
    public class GameInfoBetButtonWithBetImage : GameInfoBetButtonView
    {
        public UnityEngine.UI.Image BetImage;
        public Sprite UnlockedSprite;
        public Sprite LockedSprite;

        public override void SetLockedState(bool isLocked)
        {
            base.SetLockedState(isLocked);
            if (BetImage != null)
            {
                BetImage.sprite = isLocked ? LockedSprite : UnlockedSprite;
            }
        }
    }
}
