/*
 * Keeps exactly one of two child state objects active and returns the one left active, so callers
 * can target its contents.
 */
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots
{
    public class JackpotTickerInGameViewHelper : MonoBehaviour
    {
        public GameObject EnabledState;
        public GameObject DisabledState;

        public GameObject SetEnabled(bool isEnabled)
        {
            EnabledState.SetActive(isEnabled);
            DisabledState.SetActive(!isEnabled);

            return isEnabled ? EnabledState : DisabledState;
        }
    }
}
