namespace SelneTia.JalraTo.Mvp.Models.Rewards
{
    /// <summary>
    /// Which of the three reward bonuses a reward presenter shows.
    /// </summary>
    public enum PresentedRewardType
    {
        DailyWheel,
        InstantBonus,
        TurboBonus
    }
}
