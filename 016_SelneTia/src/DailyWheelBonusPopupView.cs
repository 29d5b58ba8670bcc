/*
 * Plays the daily wheel popup's sounds: a win plays the coins clip, and a jackpot plays that same
 * clip plus an extra jackpot layer, all in the sounds group.
 */
using SelneTia.Framework.Audio;
using SelneTia.Framework.Mvp;

public class DailyWheelBonusPopupView : BasicViewBehaviour 
{
    public void PlayJackpotSound()
    {
        PlayClip("Coins Win", 0, false, AudioGroups.Sounds);
        PlayClip("Daily Wheel Jackpot Win Layer 1", 0, false, AudioGroups.Sounds);
    }

    public void PlayWinSound()
    {
        PlayClip("Coins Win", 0, false, AudioGroups.Sounds);
    }
}
