/*
 * Starts lobby music when the view is enabled and stops it when disabled. The high-roller category
 * loops its own track; every other category plays a stinger once and then the looping lobby track.
 * Both tracks are stopped on disable, which covers whichever branch ran.
 */
using SelneTia.JalraTo.Mvp.Presenters.Lobby;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Audio;
using SelneTia.Framework.Mvp;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views
{
	public class LobbyView : ViewBehaviour<LobbyPresenter>
	{
        #region MonoBehaviour

        private void OnEnable()
        {
            StartBackgroundMusic();
        }

        private void StartBackgroundMusic()
        {
            if (Presenter.CurrentGameCategory == GameCategory.HighRoller)
            {
                // The high-limit room (HLR) loops its own track with no opening stinger.
                var soundEntry = this.PlayClip("HLR Background Music", 0, true, AudioGroups.Music, 1f);
            }
            else
            {
                var cashmanMainTheme = this.PlayClip("Cash Man Main Theme Stinger", 0, false, AudioGroups.Music, 1f);
                var musicLength = cashmanMainTheme.clip.length;

                bool playLooped = true;
                var soundEntry = this.PlayClip("Lobby_Background_Music", 0, playLooped, AudioGroups.Music, 1f);
                soundEntry.Stop();
                // The loop is stopped and rescheduled on the audio clock so it starts as the
                // stinger ends; with a 4.5 s stinger and dspTime at 100, it starts at 104.5.
                soundEntry.PlayScheduled(AudioSettings.dspTime + musicLength);
            }
        }

        private void OnDisable()
        {
            this.StopClip("Lobby_Background_Music", 0f);
            this.StopClip("HLR Background Music", 0f);
        }

		#endregion //MonoBehaviour
    }
}
