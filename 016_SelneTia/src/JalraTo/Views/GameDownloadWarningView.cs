/*
 * Warning popup shown before a game download. The close and continue buttons call the presenter's
 * OnCancel and OnContinue, and the texts are translated whenever the presenter raises OnLoaded
 * while the view is enabled.
 */
using SelneTia.JalraTo.Mvp.Localization;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.Framework.Audio;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Views;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Views
{
    public class GameDownloadWarningView : Mvp.Views.ViewBehaviour<GameDownloadWarningPresenter>
    {
        [SerializeField] private Button CloseButton;
        [SerializeField] private Button ContinueButton;

        [SerializeField] private Text Title;
        [SerializeField] private Text Description;
        [SerializeField] private Text ButtonText;

        void Awake()
        {
            // Wired once in Awake, so the buttons stay bound across disable and enable, while
            // OnLoaded is only heard while enabled.
            CloseButton.onClick.AddListener(Presenter.OnCancel);
            ContinueButton.onClick.AddListener(Presenter.OnContinue);
        }

        void OnEnable()
        {
            Presenter.OnLoaded += OnLoaded;
        }

        void OnDisable()
        {
            Presenter.OnLoaded -= OnLoaded;
        }

        private void OnLoaded()
        {
            // The title key gets the game's display name, uppercased, as an extra argument.
            Title.text = Translate(TranslationKeys.GAME_DOWNLOAD_WARNING_TITLE, Presenter.GameDisplayName.ToUpper());
            Description.text = Translate(TranslationKeys.GAME_DOWNLOAD_WARNING_DESCRIPTION);
            ButtonText.text = Translate(TranslationKeys.GAME_DOWNLOAD_WARNING_BUTTON_TEXT);
        }
    }
}
