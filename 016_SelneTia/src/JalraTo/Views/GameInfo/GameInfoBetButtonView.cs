/*
 * Wraps a bet button's UI: Enable and Disable toggle whether the button accepts clicks, and
 * SetLockedState shows or hides the lock symbol, which subclasses may override.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Views.GameInfo
{
    public class GameInfoBetButtonView : MonoBehaviour
    {
        public Text PlayAmountText;
        public Button Button;
        public GameObject LockedSymbol;
        public Text LevelLockedText;

        public void Enable()
        {
            Button.interactable = true;
        }

        public void Disable()
        {
            Button.interactable = false;
        }

        /// <summary>
        /// Shows the locked symbol when the bet is locked.
        /// </summary>
        public virtual void SetLockedState(bool isLocked)
        {
            LockedSymbol.SetActive(isLocked);
        }
    }
}
