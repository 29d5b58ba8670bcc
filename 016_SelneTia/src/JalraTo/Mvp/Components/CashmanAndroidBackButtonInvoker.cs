/*
 * Turns the Android back key into a click on an assigned UI Button. This happens only while the
 * button is active and enabled and interactable, and AndroidModel reports hardware input enabled.
 */
using SelneTia.JalraTo.Mvp.Models.Android;
using SelneTia.JalraTo.Mvp.Presenters;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Components
{
    public class CashmanAndroidBackButtonInvoker : CashmanAndroidBackButton
    {
        public Button BackButton;

        protected override void OnBackPressed()
        {
            if (BackButton != null
                && BackButton.isActiveAndEnabled
                && BackButton.IsInteractable()
                && AndroidModel.IsHardwareInputEnabled)
            {
                // Invoking onClick runs the same listeners that a real click would.
                BackButton.onClick.Invoke();
            }
        }
    }
}
