using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using SelneTia.CyleBex.Infrastructure.FileManagement;
using SelneTia.Framework.Mvp.Models;
using SelneTia.JalraTo.Mvp.Models;
using SelneTia.JalraTo.Mvp.Models.Message;
using StandIn.Player;
using StandIn.Server;
using UnityEngine;
using UnityEngine.Core;
using UnityEngine.UI;
using Xunit;

namespace SelneTia.Tests.Crm
{
    /// <summary>
    /// CRM offers and rewarded ads in the program as the Player starts it, a guest in the lobby,
    /// against the server stand-in with push on: its player has 50,000 coins, its show_crm push is
    /// an offer of 5,000 coins (offer 1), show_crm_ad one of a rewarded video (offer 2), and the
    /// ads stand-in never has an ad. The CRM queue waits a second between offers here.
    /// </summary>
    [Collection("Engine")]
    public class CrmTests : IDisposable
    {
        private readonly string _home = Path.Combine(Path.GetTempPath(), "crm-" + Guid.NewGuid().ToString("N"));
        private readonly StandInServer _server;
        private readonly Player _player;
        private readonly ApplicationModelLocator _locator;
        private readonly List<string> _log = new List<string>();

        public CrmTests()
        {
            Engine.Reset();
            ProcessStatics.Forget();
            FileManagerFactory.WipeAllPersistentData();
            var project = Player.FindProject(AppContext.BaseDirectory);
            var data = EngineLoop.Copy(Path.Combine(project, "stubs", "Server", "data"), Path.Combine(_home, "data"));
            var init = Path.Combine(data, "init.json");
            File.WriteAllText(init, File.ReadAllText(init).Replace("\"interval_time\": 60", "\"interval_time\": 1"));
            _server = new StandInServer(EngineLoop.FreePort(), data);
            // No bonus waits: the lobby opens no bonus screen over itself.
            _server.State.Bonuses.Clear();
            _server.Start();
            _player = new Player(project, _home);
            // The build's console samples name the stand-in's address as config.json does.
            Application.streamingAssetsPath = EngineLoop.Copy(Application.streamingAssetsPath, Path.Combine(_home, "StreamingAssets"));
            foreach (var file in Directory.GetFiles(Application.streamingAssetsPath, "*.json", SearchOption.AllDirectories))
            {
                File.WriteAllText(file, File.ReadAllText(file).Replace("http://127.0.0.1:8780", _server.BaseUrl));
            }
            Application.logMessageReceived += Logged;
            _player.Start();
            Assert.True(_player.RunUntil(() => GameObject.Find("LoginAsGuestButton") != null, 40f));
            Tap("LoginAsGuestButton");
            Assert.True(_player.RunUntil(() => GameObject.Find("BuyCoinsButton") != null, 20f));
            _locator = UnityEngine.Object.FindObjectOfType<ApplicationModelLocator>();
            Assert.True(_player.RunUntil(InLobby, 10f));
        }

        public void Dispose()
        {
            Application.logMessageReceived -= Logged;
            // Push stops before its server does, so the next tests find the network up.
            _locator.GetCoreTechContext().Faye.StopFaye();
            _server.Stop();
            Engine.Reset();
            ProcessStatics.Forget();
            AndroidJavaObject.JavaSide = null;
            Directory.Delete(_home, true);
        }

        private void Logged(string condition, string stackTrace, LogType type)
        {
            _log.Add(type + ": " + condition);
        }

        private void Tap(string button)
        {
            Assert.True(_player.RunUntil(() => IsUsable(button), 20f), button);
            _player.Type(Player.TapPrefix + button);
        }

        private static bool IsUsable(string button)
        {
            var found = GameObject.Find(button);
            return found != null && found.GetComponent<Button>().IsInteractable();
        }

        // The lobby with nothing over it, its buttons usable.
        private static bool InLobby()
        {
            return GameObject.Find("PopupLayer").transform.childCount == 0 && GameObject.Find("MessageLayer").transform.childCount == 0
                && IsUsable("BuyCoinsButton");
        }

        // A push the server stand-in sends as its tests and tries do (POST /debug/push).
        private void Push(string name)
        {
            using (var client = new HttpClient())
            {
                var reply = client.PostAsync(_server.BaseUrl + "/debug/push", new StringContent("{\"push\": \"" + name + "\"}")).Result;
                Assert.True(reply.IsSuccessStatusCode);
            }
        }

        private WalletModel Wallet
        {
            get { return _locator.Get<WalletModel>(); }
        }

        private bool Logs(string line)
        {
            return _server.State.Events.Any(e => e.Contains(line));
        }

        // The offer's popup on screen, with the image the server served.
        private Texture ShownImage()
        {
            Assert.True(_player.RunUntil(() => IsUsable("CrmImageButton"), 20f));
            return GameObject.Find("CrmImage").GetComponent<RawImage>().texture;
        }

        private void NoErrorLogged()
        {
            Assert.DoesNotContain(_log, line => line.StartsWith("Error") || line.StartsWith("Exception"));
        }

        [Fact]
        public void APushedOfferIsShownWithTheServersImage_AndItsButtonTakesItsCoins()
        {
            // One CRM queue takes each offer: the scene's CRM component reads the context's.
            Assert.Same(_locator.GetCoreTechContext().Crms, _locator.GetCoreTechComponent<SelneTia.CyleBex.Integration.Crm.CrmComponent>().Service);
            Push("show_crm");
            var image = ShownImage();
            Assert.Equal(CrmApi.ImageWidth, image.width);
            Assert.Equal(CrmApi.ImageHeight, image.height);
            Assert.True(_player.RunUntil(() => Logs("crm action: shown offer 1"), 10f));

            // The tap takes the offer: the server logs it, pays the coins and tells the program
            // of the new balance.
            Tap("CrmImageButton");
            Assert.True(_player.RunUntil(InLobby, 20f));
            Assert.True(Logs("crm action: clicked offer 1 token crm-offer-1"));
            Assert.Equal(55000, _server.State.Balance);
            Assert.True(_player.RunUntil(() => Wallet.ServerBalance.Value == 55000, 10f));
            NoErrorLogged();
        }

        [Fact]
        public void AConsoleSampleOfferIsShown_AndItsButtonOpensItsUrl()
        {
            _player.Type("Crms Url");
            ShownImage();
            Tap("CrmImageButton");
            Assert.True(_player.RunUntil(InLobby, 20f));
            Assert.Contains("Log: Application.OpenURL: https://example.com/offer", _log);
            Assert.True(Logs("crm action: clicked offer debug_url"));
            NoErrorLogged();
        }

        [Fact]
        public void ASpecialOfferPutsItsButtonOnTheLobby_WhichOpensTheOffer_AndItsShop()
        {
            Assert.False(IsUsable("SpecialOfferButton"));
            _player.Type("Crms SpecialOffer");
            Tap("SpecialOfferButton");
            ShownImage();
            Tap("CrmImageButton");
            Assert.True(_player.RunUntil(() => IsUsable("ShopCloseButton"), 20f));
            Tap("ShopCloseButton");
            Assert.True(_player.RunUntil(InLobby, 20f));
            Assert.True(Logs("crm action: clicked offer debug_special_offer"));
            NoErrorLogged();
        }

        [Fact]
        public void AProductOfferLeadsToItsPurchase_RefusedAsUnpaid()
        {
            _player.Type("Crms Product");
            Tap("CrmOptionButton(Clone)");
            Assert.True(_player.RunUntil(() => IsUsable("ErrorContinueButton"), 20f));
            Assert.True(_locator.Get<ICashmanErrorModel>().Peek().IsEqual(SelneTia.Framework.Mvp.Models.Errors.PaymentError.PaymentFailed));
            Tap("ErrorContinueButton");
            Assert.True(_player.RunUntil(InLobby, 20f));
            Assert.Equal(50000, _server.State.Balance);
            NoErrorLogged();
        }

        [Fact]
        public void ARewardedAdWithNoAdAvailableEndsInTheNoAdsError_AndTheBalanceStays()
        {
            // An offer of a rewarded video: with no ad to show, the program tells the player so,
            // and continuing takes the offer as seen and leaves it.
            Push("show_crm_ad");
            ShownImage();
            Tap("CrmImageButton");
            Assert.True(_player.RunUntil(() => IsUsable("ErrorContinueButton"), 10f));
            Assert.True(_locator.Get<ICashmanErrorModel>().Peek().IsEqual(CashmanError.NoAdsAvaliable));
            Tap("ErrorContinueButton");
            Assert.True(_player.RunUntil(InLobby, 20f));
            Assert.True(Logs("crm action: clicked offer 2"));

            // The rewarded ad's screen, as a reward push opens it: collecting shows the balance
            // the server holds, which no ad has changed.
            _player.Type("IronSource SendFayeAdsPush");
            Assert.True(_player.RunUntil(() => IsUsable("AdsRewardCollectButton"), 10f));
            Assert.Equal("1000000", GameObject.Find("AdsRewardText").GetComponent<TMPro.TextMeshProUGUI>().text);
            Tap("AdsRewardCollectButton");
            Assert.True(_player.RunUntil(InLobby, 20f));

            // An interstitial finds no ad either: nothing is shown.
            _player.Type("Crms DispatchInterstitialAdvert");
            Assert.False(_player.RunUntil(() => !InLobby(), 3f));
            Assert.Equal(50000, _server.State.Balance);
            Assert.Equal(50000, Wallet.DisplayBalance.Value);
            NoErrorLogged();
        }

        [Fact]
        public void AClosedOfferIsLoggedAsClosed_AndPaysNothing()
        {
            Push("show_crm");
            ShownImage();
            Tap("CrmCloseButton");
            Assert.True(_player.RunUntil(InLobby, 20f));
            Assert.True(Logs("crm action: closed offer 1"));
            Assert.False(Logs("crm action: clicked offer 1"));
            Assert.Equal(50000, _server.State.Balance);
            Assert.Equal(50000, Wallet.DisplayBalance.Value);
            NoErrorLogged();
        }
    }
}
