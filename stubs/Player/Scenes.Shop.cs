// Stands in for the build's shop prefabs: the shop's gate and loader, the shop with its product row, the payment screens, the piggy bank's detail, and the lobby's balance bar (buy coins) and piggy-bank button.
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Core;

namespace StandIn.Player
{
    public static partial class Scenes
    {
        private const string BalanceBar = "BalanceBar";
        private const string PiggyBankProgress = "PiggyBankProgress";

        // The states that are only a presenter: the shop's gate, its loader, and the step before
        // a purchase.
        private static readonly string[,] ShopSteps =
        {
            { "ui/View_ShopGate", "SelneTia.JalraTo.VisualStateMachine.GateNode" },
            { "ui/View_ShopLoader", "SelneTia.JalraTo.VisualStateMachine.ShopLoader" },
            { "ui/View_PaymentBuyProduct", "SelneTia.JalraTo.VisualStateMachine.PaymentBuyProduct" }
        };

        private static void RegisterShop()
        {
            for (int i = 0; i < ShopSteps.GetLength(0); i++)
            {
                StateView(ShopSteps[i, 0], ShopSteps[i, 1], null);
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
            SceneFile.Field(already, "BalanceText", ShopText(already.gameObject, "BalanceText", "Your balance is {balance value}"));
            SceneFile.Field(already, "ButtonContinue", SceneFile.AddButton(already.gameObject, "PaymentAlreadyCompleteContinueButton", null, null));

            Component resumption = StateView("ui/View_PaymentResumption", "SelneTia.JalraTo.Mvp.Presenters.PaymentResumptionPresenter", "SelneTia.JalraTo.Views.PaymentResumptionView");
            SceneFile.AddButton(resumption.gameObject, "PaymentResumptionButton", resumption, "OnClickPaymentResumption");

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

        private static Text ShopText(GameObject parent, string name, string text)
        {
            Text label = SceneFile.RectChild(parent, name).gameObject.AddComponent<Text>();
            label.text = text;
            return label;
        }
    }
}
