// Stands in for the prefabs of the start's gates (blocked account, forced update, GDPR consent, network loss, the error alert) and for the main scene's watchers, as their scene and prefab files would hold them.
using TMPro;
using UnityEngine;
using UnityEngine.Core;
using UnityEngine.UI;

namespace StandIn.Player
{
    public static partial class Scenes
    {
        private const string NetworkStatusWatcher = "SelneTia.JalraTo.Mvp.Components.NetworkStatusWatcher";
        private const string ErrorWatcher = "SelneTia.JalraTo.Mvp.Components.ErrorWatcher";
        private const string RestartWatcher = "SelneTia.JalraTo.Mvp.Components.RestartWatcher";
        private const string InputBlocker = "SelneTia.JalraTo.Core.Components.UI.InputBlocker";

        // The network-loss screen (the NetworkLoss state's asset and the watcher's alert): blank art.
        private const string NetworkLossView = "ui/View_NetworkLoss";

        // The views of the gate states (their rows in StateViews): the texts they fill and the
        // buttons a user taps. The GDPR popup's animator plays its scale clips, whose ends enable
        // the continue button and open the consent form.
        private static void GatePrefabs()
        {
            Component blocked = View("ui/View_UserBlocked");
            SceneFile.Field(blocked, "UserBlockedText", AddText<Text>(blocked.gameObject, "UserBlockedText"));
            SceneFile.AddButton(blocked.gameObject, "UserBlockedQuitButton", blocked, "OnButtonClick");

            Component update = View("ui/View_ForcedUpdate");
            SceneFile.Field(update, "message", AddText<Text>(update.gameObject, "ForcedUpdateMessage"));
            SceneFile.Field(update, "ButtonUpdate", SceneFile.AddButton(update.gameObject, "ForcedUpdateButton", null, null));

            Component gdpr = View("ui/View_GDPR");
            SceneFile.Field(gdpr, "_text", AddText<TextMeshProUGUI>(gdpr.gameObject, "GDPRText"));
            SceneFile.Field(gdpr, "_continueButton", SceneFile.AddButton(gdpr.gameObject, "GDPRContinueButton", null, null));
            Animated(gdpr.gameObject, "ScaleIn=OnPopupScaleInComplete", "ScaleOut=OnPopupScaleOutComplete");

            SceneFile.Prefab(NetworkLossView).AddComponent<RectTransform>();
        }

        // The view of a gate state's prefab, as StateViews names it.
        private static Component View(string resourcePath)
        {
            for (int i = 0; i < StateViews.GetLength(0); i++)
            {
                if (StateViews[i, 0] == resourcePath)
                {
                    return Resources.Load<GameObject>(resourcePath).GetComponent(SceneFile.ScriptType(StateViews[i, 2]));
                }
            }
            return null;
        }

        private static T AddText<T>(GameObject parent, string name) where T : Component
        {
            return SceneFile.RectChild(parent, name).gameObject.AddComponent<T>();
        }

        // The watchers on the object of the CoreTech components (RestartWatcher needs its
        // DataRouterComponent beside it): network loss and errors show over the message layer.
        private static void Watchers(GameObject coreTech, RectTransform messageLayer)
        {
            GameObject blocker = Engine.CreateAsset("InputBlocker");
            blocker.AddComponent<RectTransform>();
            SceneFile.Script(blocker, InputBlocker);
            Component network = SceneFile.Script(coreTech, NetworkStatusWatcher);
            SceneFile.Field(network, "_messageLayer", messageLayer);
            SceneFile.Field(network, "_networkLossAlert", Resources.Load<GameObject>(NetworkLossView));
            SceneFile.Field(network, "_inputBlocker", blocker);

            Component errors = SceneFile.Script(coreTech, ErrorWatcher);
            SceneFile.Field(errors, "_messageLayer", messageLayer);
            SceneFile.Field(errors, "_errorAlert", ErrorAlertPrefab());

            SceneFile.Script(coreTech, RestartWatcher);
        }

        // The error alert the error watcher shows: its presenter and view, the texts and the
        // continue button.
        private static GameObject ErrorAlertPrefab()
        {
            GameObject prefab = Engine.CreateAsset("View_ErrorAlert");
            prefab.AddComponent<RectTransform>();
            SceneFile.Script(prefab, "SelneTia.JalraTo.Mvp.Presenters.CashmanErrorPresenter");
            Component view = SceneFile.Script(prefab, "SelneTia.JalraTo.Views.CashmanErrorView");
            SceneFile.Field(view, "Title", AddText<TextMeshProUGUI>(prefab, "ErrorTitle"));
            SceneFile.Field(view, "Message", AddText<TextMeshProUGUI>(prefab, "ErrorMessage"));
            SceneFile.Field(view, "ButtonText", AddText<TextMeshProUGUI>(prefab, "ErrorButtonText"));
            SceneFile.Field(view, "ContinueButton", SceneFile.AddButton(prefab, "ErrorContinueButton", view, "OnButtonClick"));
            return prefab;
        }
    }
}
