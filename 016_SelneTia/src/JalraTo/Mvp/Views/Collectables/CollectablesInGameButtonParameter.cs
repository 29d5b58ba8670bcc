/*
 * Parameters for the in-game collectables button: show, notification state and button state.
 */
namespace SelneTia.JalraTo.Mvp.Views.Collectables
{
    public enum CollectablesInGameButtonParameter
    {
        ShowButton,
        TriggerNotificationState,
        TriggerButtonState
    }
}
