// Stands in for the build's CRM prefabs: the CRM gate and the state that shows an offer, each offer popup (generic image, catalogue, user-provided detail, multiple targets, display ad) with its buttons, the rewarded ad's collect screen and the lobby's special offer button.
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Core;

namespace StandIn.Player
{
    public static partial class Scenes
    {
        private const string SpecialOffer = "SpecialOffer";

        // The offer popups the CRM state's factory loads (JalraTo CrmFactory's paths), each with
        // its presenter and view.
        private static readonly string[,] CrmPopups =
        {
            { "ui/View_CrmImagePopupGeneric", "SelneTia.JalraTo.Mvp.Presenters.Crms.GenericCrmPresenter", "SelneTia.JalraTo.Mvp.Views.Crm.GenericCrmImageView" },
            { "ui/View_CrmImagePopupCatalog", "SelneTia.JalraTo.Mvp.Presenters.Crms.CrmImageCatalogPresenter", "SelneTia.JalraTos.Mvp.Views.Crm.CrmImageCatalogView" },
            { "ui/View_CrmImagePopupUserProvidedDetail", "SelneTia.JalraTo.Mvp.Presenters.Crms.CrmImageUserProvidedDetailPresenter", "SelneTia.JalraTo.Mvp.Views.Crm.CrmImageUserProvidedDetailView" },
            { "ui/View_CrmImagePopupMultipleTarget", "SelneTia.JalraTo.Mvp.Presenters.Crms.CrmImageMultipleTargetsPresenter", "SelneTia.JalraTo.Mvp.Views.Crm.CrmImageMultipleTargetsView" },
            { "ui/View_CrmDisplayAd", "SelneTia.JalraTo.Mvp.Presenters.Crms.CrmDisplayAdPresenter", "SelneTia.JalraTo.Mvp.Views.Crm.CrmDisplayAdView" }
        };

        private static void RegisterCrm()
        {
            // The gate the lobby (or a game) enters with the offer, and the state whose factory
            // loads the offer's popup under it.
            StateView("ui/View_CrmGate", "SelneTia.JalraTo.VisualStateMachine.GateNode", null);
            StateView("ui/View_Crm", "SelneTia.JalraTo.Mvp.Presenters.Crms.CrmFactory", null);
            Object rewardAnimations = CrmRewardAnimations();
            for (int i = 0; i < CrmPopups.GetLength(0); i++)
            {
                CrmPopup(CrmPopups[i, 0], CrmPopups[i, 1], CrmPopups[i, 2], rewardAnimations);
            }
            AdsReward();
            LobbySpecialOffer(Resources.Load<GameObject>("ui/View_Lobby"));
        }

        // An offer popup: its image (tapped for the offer), the frame, the close button and the
        // coins' reward animation; the options' button row of the multiple-choice ones, the
        // detail form of the user-provided detail and the ad's loader.
        private static void CrmPopup(string resourcePath, string presenter, string viewName, Object rewardAnimations)
        {
            Component view = StateView(resourcePath, presenter, viewName);
            GameObject prefab = view.gameObject;
            SceneFile.Field(view, "Image", SceneFile.RectChild(prefab, "CrmImage").gameObject.AddComponent<RawImage>());
            SceneFile.Field(view, "AspectRatioFitter", prefab.AddComponent<AspectRatioFitter>());
            SceneFile.Field(view, "Frame", SceneFile.RectChild(prefab, "Frame").gameObject);
            SceneFile.Field(view, "CloseButton", SceneFile.AddButton(prefab, "CrmCloseButton", null, null));
            SceneFile.Field(view, "ImageButton", SceneFile.AddButton(prefab, "CrmImageButton", null, null));
            SceneFile.Field(view, "_crmRewardAnimationLibrary", rewardAnimations);
            if (resourcePath == "ui/View_CrmImagePopupCatalog" || resourcePath == "ui/View_CrmImagePopupMultipleTarget")
            {
                GameObject option = Engine.CreateAsset("CrmOptionButton");
                option.AddComponent<RectTransform>();
                option.AddComponent<Button>().targetGraphic = option.AddComponent<Image>();
                SceneFile.Field(view, "_buttonPrefab", option);
                SceneFile.Field(view, "_targetsContainer", SceneFile.RectChild(prefab, "CrmOptions").gameObject);
            }
            else if (resourcePath == "ui/View_CrmImagePopupUserProvidedDetail")
            {
                SceneFile.Field(view, "TextField", SceneFile.RectChild(prefab, "CrmDetailText").gameObject.AddComponent<TMPro.TextMeshProUGUI>());
                SceneFile.Field(view, "InputField", SceneFile.RectChild(prefab, "CrmDetailInput").gameObject.AddComponent<TMPro.TMP_InputField>());
                SceneFile.Field(view, "SubmitButton", SceneFile.AddButton(prefab, "CrmSubmitButton", null, null));
            }
            else if (resourcePath == "ui/View_CrmDisplayAd")
            {
                GameObject loader = SceneFile.RectChild(prefab, "AdLoader").gameObject;
                loader.SetActive(false);
                SceneFile.Field(view, "AdLoader", loader);
            }
        }

        // The popups' reward animations: the coins an offer of coins gives fly to the balance.
        private static Object CrmRewardAnimations()
        {
            ScriptableObject library = ScriptableObject.CreateInstance(SceneFile.ScriptType("SelneTia.JalraTo.Data.Crms.RewardAnimations.CrmRewardAnimationLibrary"));
            GameObject coins = Engine.CreateAsset("CrmCoinsRewardAnimation");
            coins.AddComponent<RectTransform>();
            CoinBurst(coins);
            object data = System.Activator.CreateInstance(SceneFile.ScriptType("SelneTia.JalraTo.Data.Crms.CrmRewardAnimationViewData"));
            SetField(data, "_animationType", System.Enum.Parse(SceneFile.ScriptType("SelneTia.JalraTo.Mvp.Models.Crms.CrmRewardAnimationType"), "Coins"));
            SetField(data, "_viewPrefab", coins);
            ((System.Collections.IList)library.GetType().GetField("_rewardViewData", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(library)).Add(data);
            return library;
        }

        // The rewarded ad's screen: the coins awarded, the collect button and the coin burst that
        // ends it.
        private static void AdsReward()
        {
            Component view = StateView("ui/View_AdsReward", "SelneTia.JalraTo.Mvp.Presenters.AdsRewardPresenter", "SelneTia.JalraTo.Mvp.Views.AdsRewardView");
            GameObject prefab = view.gameObject;
            SceneFile.Field(view, "RewardText", SceneFile.RectChild(prefab, "AdsRewardText").gameObject.AddComponent<TMPro.TextMeshProUGUI>());
            GameObject collect = SceneFile.RectChild(prefab, "AdsRewardCollectButton").gameObject;
            SceneFile.Field(view, "CollectButton", SceneFile.Script(collect, "SelneTia.JalraTo.UI.CashmanButton"));
            Component burst = CoinBurst(prefab);
            burst.gameObject.SetActive(false);
            SceneFile.Field(view, "CoinBurst", burst);
        }

        // The lobby's special offer button (the banner an offer of that kind puts there) and the
        // deal button shown without one, with their labels, timer and sparkle; the view adds the
        // buttons' listeners.
        private static void LobbySpecialOffer(GameObject lobby)
        {
            if (lobby.transform.Find(SpecialOffer) != null)
            {
                return;
            }
            GameObject offer = SceneFile.RectChild(lobby, SpecialOffer).gameObject;
            SceneFile.Script(offer, "SelneTia.JalraTo.Mvp.Presenters.Crms.Banners.SpecialOfferButtonPresenter");
            Component view = SceneFile.Script(offer, "SelneTia.JalraTo.Mvp.Views.Crms.Banners.SpecialOfferButtonView");
            foreach (string kind in new[] { "specialOffer", "deal" })
            {
                string name = char.ToUpperInvariant(kind[0]) + kind.Substring(1);
                GameObject container = SceneFile.RectChild(offer, name + "ButtonContainer").gameObject;
                SceneFile.Field(view, "_" + kind + "ButtonContainer", container);
                GameObject button = SceneFile.RectChild(container, name + "Button").gameObject;
                Image image = button.AddComponent<Image>();
                Component cashmanButton = SceneFile.Script(button, "SelneTia.JalraTo.UI.CashmanButton");
                ((Selectable)cashmanButton).targetGraphic = image;
                SceneFile.Field(view, "_" + kind + "Button", cashmanButton);
                SceneFile.Field(view, "_enabled" + name + "ButtonText", ShopText(button, "Enabled" + name + "Text", string.Empty));
                SceneFile.Field(view, "_disabled" + name + "ButtonText", ShopText(button, "Disabled" + name + "Text", string.Empty));
                if (kind == "specialOffer")
                {
                    SceneFile.Field(view, "_specialOfferButtonImage", image);
                    Component swapper = SceneFile.Script(button, "SelneTia.JalraTo.Render.ImageETC1ShaderSwapper");
                    SceneFile.Field(swapper, "_image", image);
                    SceneFile.Field(view, "_buttonImageShaderSwapper", swapper);
                    SceneFile.Field(view, "_specialOfferButtonParticleSystem", SceneFile.Child(button, "Sparkle").AddComponent<ParticleSystem>());
                    SceneFile.Field(view, "_specialOfferEnabledButtonMaterial", new Material((Shader)null));
                    GameObject timer = SceneFile.RectChild(container, "SpecialOfferTimer").gameObject;
                    SceneFile.Field(view, "_timerText", SceneFile.RectChild(timer, "SpecialOfferTimerText").gameObject.AddComponent<TMPro.TextMeshProUGUI>());
                }
            }
        }
    }
}
