namespace SelneTia.JalraTo.Mvp.Views.Missions.Animator {
    #region Usings

    using SelneTia.JalraTo.Mvp.Views.Animations;

    #endregion

    /// <summary>
    /// Animator callback for CashmanMissionState events, adding nothing to its base.
    /// </summary>
    public sealed class CashmanMissionStateEventSystemCallback : AbstractAnimationEventSystemCallback<CashmanMissionState> {
    }
}
