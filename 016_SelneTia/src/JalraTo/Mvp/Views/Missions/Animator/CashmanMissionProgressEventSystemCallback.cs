namespace SelneTia.JalraTo.Mvp.Views.Missions.Animator {
    #region Usings

    using Animations;

    #endregion

    /// <summary>
    /// Animator callback for CashmanMissionProgressState events, adding nothing to its base.
    /// </summary>
    public class CashmanMissionProgressEventSystemCallback : AbstractAnimationEventSystemCallback<CashmanMissionProgressState> {
    }
}
