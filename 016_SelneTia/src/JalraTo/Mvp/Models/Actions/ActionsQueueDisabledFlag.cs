/*
 * Reasons the action queue can be held back; IActionsModel sets them one at a time and can clear
 * one or several at once.
 */
namespace SelneTia.JalraTo.Mvp.Models.Actions
{
    public enum ActionsQueueDisabledFlag
    {
        LeftPermitActionsPresenter,
        Spinning,
        CameraTransitioning,
        LevelingUp,
        InGameNotification,
        NewMultiplierLevel,
        RestartScheduled,
        NoNetwork,
        DisplayingError,
        GameRecovery,
        DisplayingCrm
    }
}
