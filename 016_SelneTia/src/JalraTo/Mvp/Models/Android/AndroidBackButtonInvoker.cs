/*
 * Turns a hardware back press into a click on the assigned UI Button, but only when the button is
 * present, active and enabled, interactable, and the model allows hardware input.
 */
using SelneTia.JalraTo.Mvp.Models.Android;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Models.Android
{
    public class AndroidBackButtonInvoker : AndroidBackButton
    {
        [SerializeField]
        public Button BackButton;

        protected override void OnBackPressed()
        {
            // The null check comes first, so an unassigned button never reaches the other checks.
            if (BackButton != null && BackButton.isActiveAndEnabled && BackButton.IsInteractable() && AndroidModel.IsHardwareInputEnabled)
            {
                BackButton.onClick.Invoke();
            }
        }
    }
}
