// Stands in for the build's shop prefabs: the shop's gate and loader, the shop with its product row, the payment screens, the allocated item's claim, the piggy bank's detail, and the lobby's balance bar (buy coins) and piggy-bank button.
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Core;

namespace StandIn.Player
{
    public static partial class Scenes
    {
        private const string BalanceBar = "BalanceBar";
        private const string PiggyBankProgress = "PiggyBankProgress";

        // The states that show nothing of their own: the shop's gate, its loader, the step before
        // a purchase, and the claim of a CRM offer's allocated item.
        private static readonly string[,] ShopSteps =
        {
            { "ui/View_ShopEntry", "SelneTia.JalraTo.VisualStateMachine.GateNode", null },
            { "ui/View_ShopLoad", "SelneTia.JalraTo.VisualStateMachine.ShopLoader", null },
            { "ui/View_PaymentBuyProduct", "SelneTia.JalraTo.VisualStateMachine.PaymentBuyProduct", null },
            { "ui/View_AllocatingItem", "SelneTia.Framework.Mvp.Presenters.Crm.AllocatingItemPresenter", "SelneTia.Framework.Mvp.Views.Crm.AllocatingItemView" }
        };

        private static void RegisterShop()
        {
            for (int i = 0; i < ShopSteps.GetLength(0); i++)
            {
                StateView(ShopSteps[i, 0], ShopSteps[i, 1], ShopSteps[i, 2]);
            }

            // The shop: the view builds a row of the product prefab per catalogue product under
            // the container and adds the close and buy buttons' listeners itself.
            Component shop = StateView("ui/View_Shop", "SelneTia.JalraTo.Mvp.Presenters.ShopPresenter", "SelneTia.JalraTo.Mvp.Views.ShopView");
            SceneFile.Field(shop, "ButtonClose", SceneFile.AddButton(shop.gameObject, "ShopCloseButton", null, null));
            SceneFile.Field(shop, "ShopLoader", SceneFile.RectChild(shop.gameObject, "ShopLoader").gameObject);
            SceneFile.Field(shop, "ShopContainer", SceneFile.RectChild(shop.gameObject, "ShopContainer").gameObject);
            GameObject product = ShopProduct();
            foreach (string field in new[] { "ShopProduct", "ShopProductFirstTime", "ShopProductOld", "ShopProductFirstTimeOld" })
            {
                SceneFile.Field(shop, field, product);
            }

            StateView("ui/View_PaymentProcessing", "SelneTia.JalraTo.Mvp.Presenters.PaymentProcessingPresenter", "SelneTia.JalraTo.Views.PaymentProcessingView");

            Component complete = StateView("ui/View_PaymentComplete", "SelneTia.JalraTo.Mvp.Presenters.PaymentCompletePresenter", "SelneTia.JalraTo.Views.PaymentCompleteView");
            SceneFile.Field(complete, "ButtonContinue", SceneFile.AddButton(complete.gameObject, "PaymentContinueButton", null, null));
            SceneFile.Field(complete, "MultiplierRow", SceneFile.RectChild(complete.gameObject, "MultiplierRow").gameObject);
            foreach (string field in new[] { "DisplayBalance", "Multiplier", "PurchasedCoins", "NewBalance" })
            {
                SceneFile.Field(complete, field, ShopText(complete.gameObject, field, string.Empty));
            }

            Component already = StateView("ui/View_PaymentAlreadyComplete", "SelneTia.JalraTo.Mvp.Presenters.PaymentAlreadyCompletePresenter", "SelneTia.JalraTo.Views.PaymentAlreadyCompleteView");
            SceneFile.Field(already, "BalanceText", ShopText(already.gameObject, "PaymentAlreadyCompleteBalanceText", "Your balance is {balance value}"));
            SceneFile.Field(already, "ButtonContinue", SceneFile.AddButton(already.gameObject, "PaymentAlreadyCompleteContinueButton", null, null));

            Component resumption = StateView("ui/View_PaymentResume", "SelneTia.JalraTo.Mvp.Presenters.PaymentResumptionPresenter", "SelneTia.JalraTo.Views.PaymentResumptionView");
            SceneFile.AddButton(resumption.gameObject, "PaymentResumptionButton", resumption, "OnClickPaymentResumption");

            PiggyBankDetail();
            LobbyShopParts(Resources.Load<GameObject>("ui/View_Lobby"));
        }

        // A catalogue product's row: its view reads the labels, badges, coin icons and ribbon, and
        // the shop adds the buy button's listener.
        private static GameObject ShopProduct()
        {
            GameObject row = Engine.CreateAsset("ShopProduct");
            row.AddComponent<RectTransform>();
            row.AddComponent<Image>();
            SceneFile.Script(row, "SelneTia.JalraTo.Mvp.Presenters.Payments.ShopProductPresenter");
            Component view = SceneFile.Script(row, "SelneTia.JalraTo.Mvp.Views.ShopProductView");
            SceneFile.Field(view, "ItemName", ShopText(row, "ItemName", string.Empty));
            SceneFile.Field(view, "ItemPrice", ShopText(row, "ItemPrice", string.Empty));
            SceneFile.Field(view, "ItemBestValue", SceneFile.RectChild(row, "ItemBestValue").gameObject);
            SceneFile.Field(view, "ItemMostPopular", SceneFile.RectChild(row, "ItemMostPopular").gameObject);
            SceneFile.Field(view, "BuyButton", SceneFile.AddButton(row, "BuyButton", null, null));
            GameObject ribbon = SceneFile.RectChild(row, "Ribbon").gameObject;
            ShopText(ribbon, "RibbonText", string.Empty);
            ribbon.SetActive(false);
            SceneFile.Field(view, "Ribbon", ribbon);
            GameObject[] coins = new GameObject[6];
            for (int i = 0; i < coins.Length; i++)
            {
                coins[i] = SceneFile.RectChild(row, "CoinIcon" + (i + 1)).gameObject;
            }
            SceneFile.Field(view, "CoinIcons", coins);
            return row;
        }

        // The lobby's balance bar (its shop button opens the shop) and piggy-bank button, each with
        // its presenter and view on one object; the views add the buttons' listeners.
        private static void LobbyShopParts(GameObject lobby)
        {
            if (lobby.transform.Find(BalanceBar) == null)
            {
                GameObject bar = SceneFile.RectChild(lobby, BalanceBar).gameObject;
                SceneFile.Script(bar, "SelneTia.JalraTo.Mvp.Presenters.BalanceBarPresenter");
                Component view = SceneFile.Script(bar, "SelneTia.JalraTo.Views.BalanceBarView");
                SceneFile.Field(view, "ShopButton", SceneFile.AddButton(bar, "BuyCoinsButton", null, null));
                SceneFile.Field(view, "BalanceText", ShopText(bar, "BalanceText", string.Empty));
                SceneFile.Field(view, "CoinAnimation", SceneFile.RectChild(bar, "CoinAnimation").gameObject.AddComponent<Animator>());
            }
            if (lobby.transform.Find(PiggyBankProgress) == null)
            {
                GameObject piggy = SceneFile.RectChild(lobby, PiggyBankProgress).gameObject;
                SceneFile.Script(piggy, "SelneTia.JalraTo.Mvp.Presenters.PiggyBankProgressPresenter");
                Component view = SceneFile.Script(piggy, "SelneTia.JalraTo.Mvp.Presenters.PiggyBankProgressView");
                GameObject button = SceneFile.RectChild(piggy, "PiggyBankButton").gameObject;
                SceneFile.Field(view, "_buttonPiggyBank", SceneFile.Script(button, "SelneTia.JalraTo.UI.CashmanButton"));
            }
        }

        // The piggy bank's detail (the preloader caches its prefab as a plain one): the pig, its
        // sparks, the coin burst and the container the view loads its UI group and tap hint into;
        // the groups (landscape, portrait) and the hint link their parts by tag; of the animator
        // controllers the view loads, the UI's shows the close button once loaded.
        private static void PiggyBankDetail()
        {
            GameObject prefab = Resources.Load<GameObject>("ui/View_PiggyBank");
            SceneFile.Script(prefab, "SelneTia.JalraTo.Mvp.Presenters.PiggyBankDetailPresenter");
            Component view = SceneFile.Script(prefab, "SelneTia.JalraTo.Mvp.Presenters.PiggyBankDetailView");
            SceneFile.Field(view, "_uiContainerTransform", SceneFile.RectChild(prefab, "UIContainer"));
            SceneFile.Field(view, "_animator", prefab.AddComponent<Animator>());
            GameObject pig = SceneFile.Child(prefab, "Piggy");
            pig.SetActive(false);
            SceneFile.Child(pig, "PiggyMesh").AddComponent<Collider>();
            SceneFile.Field(view, "_piggyCharacter", pig);
            SceneFile.Field(view, "_piggyAnimator", pig.AddComponent<Animator>());
            ParticleSystem[] sparks = new ParticleSystem[3];
            for (int i = 0; i < sparks.Length; i++)
            {
                sparks[i] = SceneFile.Child(pig, "Sparks" + (i + 1)).AddComponent<ParticleSystem>();
            }
            SceneFile.Field(view, "_sparkParticlesOnPiggy", sparks);
            SceneFile.Field(view, "_coinTarget", SceneFile.RectChild(prefab, "CoinTarget"));
            SceneFile.Field(view, "_coinBurst", CoinBurst(prefab));
            SceneFile.Field(view, "_pig", Pig(pig));

            Linked(Resources.Load<GameObject>("ui/UI_TapThePig"), "Animator");
            foreach (string group in new[] { "ui/Landscape_Group", "ui/Portrait_Group" })
            {
                GameObject ui = Resources.Load<GameObject>(group);
                GameObject close = SceneFile.RectChild(ui, "CloseButtonContainer").gameObject;
                Linked(ui, "Container", "BuyButton", "BallanceText", "PurchaseText", "BrokenPigBalanceText", "CollectButton", "DescriptionText", "CollectDescriptionText");
                AddLink(ui, "CloseButton", SceneFile.AddButton(close, "CloseButton", null, null));
            }
            // The UI's controllers: once loaded, the close button is shown.
            foreach (string controller in new[] { "ui/PiggyUI_Controller_Landscape", "ui/PiggyUI_Controller_Portrait" })
            {
                RuntimeAnimatorController ui = new RuntimeAnimatorController();
                ui.name = System.IO.Path.GetFileName(controller);
                AnimationClip loaded = new AnimationClip();
                loaded.events = new[] { new AnimationEvent { functionName = "SetCloseButtonEnable", time = 0.5f } };
                ui.AddState("UI_LoadComplete", loaded);
                Engine.AddResource(controller, ui);
            }
            foreach (string controller in new[] { "ui/PiggyMesh_Controller", "ui/PiggyMesh_Controller_Portrait" })
            {
                SceneFile.Asset(controller, "UnityEngine.RuntimeAnimatorController");
            }
        }

        // The view's pig: its particles, its colours for one level, and its materials.
        private static object Pig(GameObject pig)
        {
            object data = ScriptableObject.CreateInstance(SceneFile.ScriptType("SelneTia.JalraTo.Mvp.Presenters.PiggyData"));
            System.Type colorType = SceneFile.ScriptType("SelneTia.JalraTo.Mvp.Presenters.PiggyMeshColor");
            System.Type shaderType = SceneFile.ScriptType("SelneTia.JalraTo.Mvp.Presenters.PiggyShaderData");
            object color = System.Activator.CreateInstance(colorType);
            colorType.GetField("PigShaderInfo").SetValue(color, System.Activator.CreateInstance(shaderType));
            colorType.GetField("HatShaderInfo").SetValue(color, System.Activator.CreateInstance(shaderType));
            System.Array colors = System.Array.CreateInstance(colorType, 1);
            colors.SetValue(color, 0);
            SetField(data, "_piggytColors", colors);

            object piggy = System.Activator.CreateInstance(SceneFile.ScriptType("SelneTia.JalraTo.Mvp.Presenters.Piggy"));
            SetField(piggy, "_piggyParticles", pig.AddComponent<ParticleSystem>());
            SetField(piggy, "_piggyData", data);
            SetField(piggy, "_pigMaterial", new Material((Shader)null));
            SetField(piggy, "_pigHatMaterial", new Material((Shader)null));
            SetField(piggy, "_touchParticlesEffect", Engine.CreateAsset("TouchParticles"));
            return piggy;
        }

        private static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);
        }

        // A prefab whose view finds its parts through a ComponentsReference by tag: an Animator
        // for "Animator", a button for a name ending in Button, a TextMesh Pro text for one ending
        // in Text, else a plain UI object.
        private static void Linked(GameObject prefab, params string[] tags)
        {
            foreach (string tag in tags)
            {
                Component part;
                if (tag == "Animator")
                {
                    Animator animator = SceneFile.RectChild(prefab, tag).gameObject.AddComponent<Animator>();
                    animator.runtimeAnimatorController = new RuntimeAnimatorController();
                    part = animator;
                }
                else if (tag.EndsWith("Button"))
                {
                    part = SceneFile.AddButton(prefab, tag, null, null);
                }
                else if (tag.EndsWith("Text"))
                {
                    part = SceneFile.RectChild(prefab, tag).gameObject.AddComponent<TMPro.TextMeshProUGUI>();
                }
                else
                {
                    part = SceneFile.RectChild(prefab, tag);
                }
                AddLink(prefab, tag, part);
            }
        }

        private static void AddLink(GameObject prefab, string tag, Component part)
        {
            System.Type referenceType = SceneFile.ScriptType("SelneTia.JalraTo.Views.ComponentsReference");
            Component reference = prefab.GetComponent(referenceType) ?? prefab.AddComponent(referenceType);
            object link = System.Activator.CreateInstance(SceneFile.ScriptType("SelneTia.JalraTo.Views.ComponentLink"));
            SetField(link, "Tag", tag);
            SetField(link, "TagID", Animator.StringToHash(tag));
            SetField(link, "Reference", part);
            ((System.Collections.IList)referenceType.GetField("Links").GetValue(reference)).Add(link);
        }

        private static Text ShopText(GameObject parent, string name, string text)
        {
            Text label = SceneFile.RectChild(parent, name).gameObject.AddComponent<Text>();
            label.text = text;
            return label;
        }
    }
}
