/*
 * Extends the bet button view with a scalable badge made of a container, a text and an image.
 * SetScalableState chooses between the Locked, HighRoller and Regular graphics in the serialized
 * ScalableStatus, and SetState copies that entry's sprite and font material onto the badge. The
 * locked state takes priority over the high roller flag.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Views.GameInfo
{
    public class GameInfoBetButtonScalableView : GameInfoBetButtonView
    {
        public GameObject ScalableContainer;
        public TextMeshProUGUI ScalableText;
        public Image ScalableImage;

        [SerializeField] private GameInfoBetButtonsScalableStatus ScalableStatus = default;

        public void DisableScalableContainer()
        {
            ScalableContainer.SetActive(false);
        }

        public void SetScalableText(string scalableText)
        {
            // Null or empty text, or a missing text component, leaves the current text unchanged.
            if (!string.IsNullOrEmpty(scalableText) && ScalableText != null)
            {
                ScalableText.text = scalableText;
            }
        }

        /// <summary>
        /// Locked wins: isLocked true with isHighRoller true still applies the Locked graphics.
        /// </summary>
        public void SetScalableState(bool isLocked, bool isHighRoller)
        {
            if (isLocked)
            {
                SetScalableStateDisabled();
            }
            else
            {
                SetScalableStateEnable(isHighRoller);
            }
        }
        
        public void SetScalableStateDisabled()
        {
            SetState(ScalableStatus.Locked);
        }

        public void SetScalableStateEnable(bool isHighRoller)
        {
            if (isHighRoller)
            {
                SetState(ScalableStatus.HighRoller);
            }
            else
            {
                SetState(ScalableStatus.Regular);
            }
        }

        /// <summary>
        /// Applies both parts of one graphics entry, the badge image sprite and the text font
        /// material.
        /// </summary>
        private void SetState(GameInfoBetButtonsScalableGraphics status)
        {
            ScalableImage.sprite = status.ScalableSprite;
            ScalableText.fontMaterial = status.ScalableFontMaterial;
        }
    }
}
