/*
 * Wraps the rewards popup. While it is enabled, two named background music clips fade to 0.22
 * volume over one second, and destroying it fades them back to full. The close button is forwarded
 * to the presenter.
 */
using DG.Tweening;
using SelneTia.JalraTo.CashmanRewards.Presenters;
using SelneTia.JalraTo.Mvp.Views;
using SelneTia.Framework.Audio;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models;
using UnityEngine.UI;

namespace SelneTia.JalraTo.CashmanRewards.Views
{
    public class CashmanRewardsView : Framework.Mvp.ViewBehaviour<CashmanRewardsPresenter>
    {
        public Button CloseButton;

        private const float BACKGROUND_VOLUME_LEVEL = 0.22f;
        private const float BACKGROUND_VOLUME_FADE_DURATION = 1f;

        public void Start()
        {
            CloseButton.onClick.AddListener(OnCloseButton);
        }
        
        private void OnEnable()
        {
            // The volume is restored in OnDestroy, not on disable, so hiding the popup without
            // destroying it leaves the music lowered.
            FadeVolumeOnClipTo("Lobby_Background_Music", BACKGROUND_VOLUME_FADE_DURATION, BACKGROUND_VOLUME_LEVEL);
            FadeVolumeOnClipTo("HLR Background Music", BACKGROUND_VOLUME_FADE_DURATION, BACKGROUND_VOLUME_LEVEL);
        }

        public void OnDestroy()
        {
            FadeVolumeOnClipTo("Lobby_Background_Music", BACKGROUND_VOLUME_FADE_DURATION, 1);
            FadeVolumeOnClipTo("HLR Background Music", BACKGROUND_VOLUME_FADE_DURATION, 1);
        }

        private void OnCloseButton()
        {
            // Disabled before closing, so a second click cannot play the sound or call OnClose
            // twice.
            CloseButton.interactable = false;
            PlayClip("Game Info Message Close");
            Presenter.OnClose();
        }
    }
}
