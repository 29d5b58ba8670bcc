using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using SelneTia.CyleBex.Infrastructure.FileManagement;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.Mvp.Models.Errors;
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.Mvp.Models.Message;
using SelneTia.JalraTo.Mvp.Views;
using StandIn.Player;
using StandIn.Server;
using UnityEngine;
using UnityEngine.Core;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace SelneTia.Tests.Shop
{
    /// <summary>
    /// The shop, its payments and the piggy bank in the program as the Player starts it, a guest in
    /// the lobby, against the server stand-in: its catalogue sells 10,000 coins (the first row)
    /// and 60,000, its player has 50,000, its piggy bank holds 15,000.
    /// </summary>
    [Collection("Engine")]
    public class ShopTests : IDisposable
    {
        private readonly string _home = Path.Combine(Path.GetTempPath(), "shop-" + Guid.NewGuid().ToString("N"));
        private readonly StandInServer _server;
        private Player _player;
        private ApplicationModelLocator _locator;

        public ShopTests()
        {
            Engine.Reset();
            ProcessStatics.Forget();
            FileManagerFactory.WipeAllPersistentData();
            _server = EngineLoop.Server(Path.Combine(_home, "data"));
            // No bonus waits: the lobby opens no bonus screen over itself.
            _server.State.Bonuses.Clear();
            _server.Start();
            _player = EngineLoop.StartPlayer(_home, _server);
            ToTheLobby();
            Assert.True(_player.RunUntil(InLobby, 10f));
        }

        public void Dispose()
        {
            UnityPurchasing.SetPaidForTest(false);
            UnityPurchasing.ClearTransactionLog();
            _server.Stop();
            Engine.Reset();
            ProcessStatics.Forget();
            AndroidJavaObject.JavaSide = null;
            Directory.Delete(_home, true);
        }

        // A guest's way into the lobby from the start.
        private void ToTheLobby()
        {
            Assert.True(_player.RunUntil(() => GameObject.Find("LoginAsGuestButton") != null, 40f));
            Tap("LoginAsGuestButton");
            Assert.True(_player.RunUntil(() => GameObject.Find("BuyCoinsButton") != null, 20f));
            _locator = UnityEngine.Object.FindObjectOfType<ApplicationModelLocator>();
        }

        // The app closed and opened again on the same device: a new start in the same home.
        private void Restart()
        {
            var streamingAssets = Application.streamingAssetsPath;
            Engine.Reset();
            ProcessStatics.Forget();
            _player = new Player(Player.FindProject(AppContext.BaseDirectory), _home);
            Application.streamingAssetsPath = streamingAssets;
            _player.Start();
            ToTheLobby();
        }

        private void Tap(string button)
        {
            _player.Type(Player.TapPrefix + button);
        }

        private static bool IsUsable(string button)
        {
            var found = GameObject.Find(button);
            return found != null && found.GetComponent<Button>().IsInteractable();
        }

        // The lobby entered again with nothing over it, its buttons usable.
        private static bool InLobby()
        {
            return GameObject.Find("PopupLayer").transform.childCount == 0 && GameObject.Find("MessageLayer").transform.childCount == 0
                && IsUsable("BuyCoinsButton");
        }

        private ICashmanErrorModel Errors
        {
            get { return _locator.Get<ICashmanErrorModel>(); }
        }

        // The error alert shown with that error, and continued as the player does.
        private void ContinueAfter(Error error)
        {
            Assert.True(_player.RunUntil(() => IsUsable("ErrorContinueButton"), 10f));
            Assert.True(Errors.Peek().IsEqual(error));
            Tap("ErrorContinueButton");
        }

        [Fact]
        public void TheShopOpensWithTheServersCatalog_AndAnUnpaidPurchaseFailsWithTheBalanceUnchanged()
        {
            var wallet = _locator.Get<WalletModel>();
            Tap("BuyCoinsButton");
            Assert.True(_player.RunUntil(() => IsUsable("BuyButton"), 10f));
            var rows = GameObject.Find("ShopContainer").GetComponentsInChildren<ShopProductView>();
            Assert.Equal(new[] { "10,000", "60,000" }, rows.Select(row => row.ItemName.text));

            // The billing stand-in answers unpaid: the program shows its payment-failed error,
            // nothing reaches the server, and continuing leaves the shop for the lobby.
            Tap("BuyButton");
            ContinueAfter(PaymentError.PaymentFailed);
            Assert.True(_player.RunUntil(InLobby, 10f));
            Assert.Equal(50000, _server.State.Balance);
            Assert.Equal(50000, wallet.ServerBalance.Value);
            Assert.Equal(50000, wallet.DisplayBalance.Value);
        }

        [Fact]
        public void AShopWhoseCatalogSellsOneProductShowsItsRow()
        {
            // The catalogue now sells its first row only.
            var data = Path.Combine(_home, "data", "catalog.json");
            var catalog = JsonNode.Parse(File.ReadAllText(data), null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });
            ((JsonArray)catalog["catalog"]["products"]).RemoveAt(1);
            File.WriteAllText(data, catalog.ToJsonString());
            Tap("BuyCoinsButton");
            Assert.True(_player.RunUntil(() => IsUsable("BuyButton"), 10f));
            var rows = GameObject.Find("ShopContainer").GetComponentsInChildren<ShopProductView>();
            Assert.Equal(new[] { "10,000" }, rows.Select(row => row.ItemName.text));
        }

        [Fact]
        public void ThePiggyBankDetailShowsWhatTheServerHoldsInIt()
        {
            // The piggy bank has filled since the start: its detail asks the server again.
            var data = Path.Combine(_home, "data", "init.json");
            File.WriteAllText(data, File.ReadAllText(data).Replace("\"current_balance\": 15000", "\"current_balance\": 23456"));
            Assert.True(IsUsable("PiggyBankButton"));
            Tap("PiggyBankButton");
            Assert.True(_player.RunUntil(() => GameObject.Find("BallanceText") != null, 10f));
            Assert.Equal("23,456", GameObject.Find("BallanceText").GetComponent<TMPro.TextMeshProUGUI>().text);

            // Breaking it is a purchase: unpaid here, it fails and the detail is back.
            Assert.True(IsUsable("BuyButton"));
            Tap("BuyButton");
            ContinueAfter(PaymentError.PaymentFailed);
            Assert.True(_player.RunUntil(() => IsUsable("CloseButton"), 10f));
            Tap("CloseButton");
            Assert.True(_player.RunUntil(InLobby, 10f));
            Assert.Equal(50000, _server.State.Balance);
        }

        [Fact]
        public void TheBalanceBarHiddenAndShownAgainOpensTheShopOnce_AndClosingItReturnsToTheLobby()
        {
            // The bar's panel hidden and shown again: one tap on its shop button enters the shop once.
            var bar = GameObject.Find("BalanceBar");
            bar.SetActive(false);
            bar.SetActive(true);
            Tap("BuyCoinsButton");
            Assert.True(_player.RunUntil(() => IsUsable("BuyButton"), 10f));
            Tap("ShopCloseButton");
            Assert.True(_player.RunUntil(InLobby, 10f));
        }

        private string Shown(string label)
        {
            return GameObject.Find(label).GetComponent<Text>().text;
        }

        private void BuyTheFirstProduct()
        {
            Tap("BuyCoinsButton");
            Assert.True(_player.RunUntil(() => IsUsable("BuyButton"), 10f));
            Tap("BuyButton");
        }

        [Fact]
        public void APaidPurchaseIsCreditedOnce_AndOneWhoseReplyWasLostIsResumedAtTheNextStartWithoutCreditingItAgain()
        {
            var wallet = _locator.Get<WalletModel>();
            UnityPurchasing.SetPaidForTest(true);

            // The server verifies the receipt and adds the coins; the complete screen shows them.
            BuyTheFirstProduct();
            Assert.True(_player.RunUntil(() => IsUsable("PaymentContinueButton"), 10f));
            Assert.Equal("10,000", Shown("PurchasedCoins"));
            Assert.Equal("60,000", Shown("NewBalance"));
            Assert.Equal(60000, _server.State.Balance);
            Tap("PaymentContinueButton");
            Assert.True(_player.RunUntil(InLobby, 10f));
            Assert.Equal(60000, wallet.DisplayBalance.Value);
            Assert.False(wallet.IsResumptionRequired());

            // The server adds the coins of the next one, but its reply is lost: the purchase stays
            // open at the store, the player is told it was not delivered.
            _server.State.Settings["lose_payment_replies"] = true;
            BuyTheFirstProduct();
            ContinueAfter(PaymentError.PaymentNotConsumed);
            Assert.Equal(70000, _server.State.Balance);
            Assert.Equal(60000, wallet.DisplayBalance.Value);
            _server.State.Settings["lose_payment_replies"] = false;

            // The app is closed. At the next start the store hands the open purchase over again
            // and the lobby resumes it: the server answers it was awarded before, so the program
            // shows the balance as it is, and the coins are not added a second time.
            Restart();
            Assert.True(_player.RunUntil(() => IsUsable("PaymentResumptionButton"), 10f));
            Tap("PaymentResumptionButton");
            Assert.True(_player.RunUntil(() => IsUsable("PaymentAlreadyCompleteContinueButton"), 10f));
            Assert.Equal("Your balance is 70,000", Shown("PaymentAlreadyCompleteBalanceText"));
            Tap("PaymentAlreadyCompleteContinueButton");
            Assert.True(_player.RunUntil(InLobby, 10f));
            wallet = _locator.Get<WalletModel>();
            Assert.Equal(70000, _server.State.Balance);
            Assert.Equal(70000, wallet.DisplayBalance.Value);
            Assert.False(wallet.IsResumptionRequired());
        }
    }
}
