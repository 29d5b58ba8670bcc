namespace SelneTia.Framework.Mvp.Models.LiveOps.TargetActions
{
    /// <summary>
    /// What a live-ops item does when the player acts on it; the implementing type says which action.
    /// </summary>
    public interface ILiveOpsTargetAction
    {
    }
}
