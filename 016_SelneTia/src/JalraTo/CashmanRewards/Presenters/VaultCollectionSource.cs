namespace SelneTia.JalraTo.CashmanRewards.Presenters
{
    /// <summary>
    /// The reward whose win went to the vault; the vault popup plays that reward's animation.
    /// </summary>
    public enum VaultCollectionSource
    {
        INSTANT_REWARD,
        TURBO_REWARD
    }
}
