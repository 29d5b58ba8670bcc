/*
 * Stages of game loading, including entering, completing or failing recovery.
 */
namespace SelneTia.Framework.Mvp.Models.Game.Data
{
    public enum LoadingStatus
    {
        Started = 0,
        Complete,
        RecoveryEntered,
        RecoveryComplete,
        RecoveryFailed
    }
}
