// Stands in for the build's settings prefabs: the settings screen and its Facebook log-in state, the lobby's experience bar with its settings button, and the FPS counter the console toggles.
using UnityEngine;
using UnityEngine.UI;

namespace StandIn.Player
{
    public static partial class Scenes
    {
        private const string ExperienceBar = "ExperienceBar";

        // The settings view's buttons, in the order of its ButtonComponents enum.
        private static readonly string[] SettingsButtons =
        {
            "SignInWithFacebookButton", "SupportButton", "PrivatePolicyButton", "TermsAndConditionsButton", "SettingsCloseButton"
        };

        private static void RegisterSettings()
        {
            Component view = StateView("ui/View_Settings", "SelneTia.JalraTo.Mvp.Presenters.SettingsPresenter", "SelneTia.JalraTo.Views.SettingsView");
            GameObject settings = view.gameObject;
            SceneFile.Field(view, "SoundMute", SceneFile.RectChild(settings, "SoundMute").gameObject.AddComponent<Toggle>());
            SceneFile.Field(view, "MusicMute", SceneFile.RectChild(settings, "MusicMute").gameObject.AddComponent<Toggle>());
            GameObject facebookUser = SceneFile.RectChild(settings, "FacebookUserInfo").gameObject;
            SceneFile.Field(view, "FacebookUserInfo", facebookUser);
            SceneFile.Field(view, "FacebookUserImage", SceneFile.RectChild(facebookUser, "FacebookUserImage").gameObject.AddComponent<RawImage>());
            SceneFile.Field(view, "FacebookUserName", Label(facebookUser, "FacebookUserName", string.Empty));
            SceneFile.Field(view, "TextPlatformAccountID", Label(settings, "TextPlatformAccountID", "ID: <id>"));
            SceneFile.Field(view, "TextVersionNumber", Label(settings, "TextVersionNumber", "Version <version number> (<x>) <environment>"));
            // The view adds its own listeners to these.
            SceneFile.Field(view, "UIButtonComponents", System.Array.ConvertAll(SettingsButtons, name => SceneFile.AddButton(settings, name, null, null)));

            StateView("ui/View_SettingsFacebookLogin", "SelneTia.JalraTo.Mvp.Presenters.SettingsFacebookLoginPresenter", null);

            // The lobby's experience bar: its presenter and view on one object (the view reads the
            // presenter beside it); the view adds the settings and home buttons' listeners.
            GameObject lobby = Resources.Load<GameObject>("ui/View_Lobby");
            Transform found = lobby.transform.Find(ExperienceBar);
            GameObject bar = found != null ? found.gameObject : SceneFile.RectChild(lobby, ExperienceBar).gameObject;
            if (bar.GetComponent(SceneFile.ScriptType("SelneTia.JalraTo.Views.ExperienceBarView")) == null)
            {
                SceneFile.Script(bar, "SelneTia.JalraTo.Mvp.Presenters.ExperienceBarPresenter");
                Component barView = SceneFile.Script(bar, "SelneTia.JalraTo.Views.ExperienceBarView");
                SceneFile.Field(barView, "LoyaltyButton", SceneFile.AddButton(bar, "LoyaltyButton", null, null));
                SceneFile.Field(barView, "SettingsButton", SceneFile.AddButton(bar, "SettingsButton", null, null));
                SceneFile.Field(barView, "HomeButton", SceneFile.AddButton(bar, "HomeButton", null, null));
                SceneFile.Field(barView, "LevelText", Label(bar, "LevelText", string.Empty));
                SceneFile.Field(barView, "ExperienceBar", SceneFile.RectChild(bar, "ExperienceBarFill").gameObject.AddComponent<Image>());
            }

            // ToggleFpsDebugCommand's FPS/FPS: the counter writes to the text beside it.
            GameObject fps = SceneFile.Prefab("FPS/FPS");
            fps.AddComponent<RectTransform>();
            fps.AddComponent<TMPro.TextMeshProUGUI>();
            SceneFile.Script(fps, "SelneTia.JalraTo.Debugging.FPSCounter");
        }

        private static Text Label(GameObject parent, string name, string text)
        {
            Text label = SceneFile.RectChild(parent, name).gameObject.AddComponent<Text>();
            label.text = text;
            return label;
        }
    }
}
