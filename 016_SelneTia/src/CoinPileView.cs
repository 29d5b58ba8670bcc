/*
 * Gives a coin pile view one public method that plays its coins clip in the sounds audio group.
 */
using SelneTia.Framework.Audio;
using SelneTia.Framework.Mvp;

public class CoinPileView : BasicViewBehaviour 
{
	public void PlayCoinPileSound()
	{
		PlayClip("Coins Ascending Sequence Faster", 0, false, AudioGroups.Sounds);
	}
}
