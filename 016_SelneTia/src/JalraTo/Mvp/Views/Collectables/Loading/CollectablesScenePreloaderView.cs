/*
 * Scene preloader view that plays the collectables theme clip on the Music audio group when its
 * presenter raises StartThemeMusic. It subscribes in Awake and unsubscribes on destroy.
 */
namespace SelneTia.JalraTo.Mvp.Views.Collectables.Loading
{
    using Audio;
    using SelneTia.Framework.Audio;
    using Presenters.Collectables.Loading;
    using UnityEngine;

    [RequireComponent(typeof(CollectablesScenePreloaderPresenter))]
    public class CollectablesScenePreloaderView : PreloaderView<CollectablesScenePreloaderPresenter>
    {
        private void Awake()
        {
            Presenter.StartThemeMusic += OnStartThemeMusic;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Presenter.StartThemeMusic -= OnStartThemeMusic;
        }

        private void OnStartThemeMusic()
        {
            PlayClip("collectables_embedded/CashmanChroniclesTheme", 1f, true, AudioGroups.Music);
        }
    }
}
