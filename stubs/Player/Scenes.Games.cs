// Stands in for the games' prefabs and scenes of the player build: the lobby's carousels (children of ui/View_Lobby) and the 3D lobby's carousel place holder and camera (with its animation), the lobby's curtains, the game tiles and cabinet of the gametiles bundle, the game info, loader, game, recovery, fast-reload, download-warning and single jackpot win prefabs, and the game bundle's scene.
using System.Reflection;
using UnityEngine;
using UnityEngine.Core;
using UnityEngine.UI;

namespace StandIn.Player
{
    public static partial class Scenes
    {
        // The scene the game bundle holds (game/GameScene): the engine's camera and its debug panel.
        public const string GameScene = "GameScene";

        // The games whose tiles (small, 1x1) the gametiles bundle holds: the server stand-in's games.
        private static readonly string[] GameTiles = { "cash_falls", "gold_rush", "lucky_reels", "wild_wolf" };

        private const string ShowCase = "SelneTia.JalraTo.View.GameShowCase.";
        private const string Presenters = "SelneTia.JalraTo.Mvp.Presenters.";

        private static void RegisterGames()
        {
            LobbyCarousels(Resources.Load<GameObject>("ui/View_Lobby"));
            LobbyCurtains();
            foreach (string game in GameTiles)
            {
                Engine.AddBundleAsset("gametiles", "tile_" + game + "_1x1", GameTile("tile_" + game + "_1x1"));
            }
            Engine.AddBundleAsset("gametiles", "CabinetConfigurator", Engine.CreateAsset("CabinetConfigurator"));
            GameInfo();
            StateView("ui/View_GameLoader", Presenters + "GameLoaderPresenter", null);
            GameView();
            StateView("ui/View_RecoveryEntered", Presenters + "Recovery.RecoveryEnteredPresenter", "SelneTia.JalraTo.Mvp.Views.Recovery.RecoveryEnteredView");
            StateView("ui/View_RecoveryFailed", Presenters + "Recovery.RecoveryFailedPresenter", "SelneTia.JalraTo.Mvp.Views.Recovery.RecoveryFailedView");
            StateView("ui/View_GameFastReload", Presenters + "GameFastReloadPresenter", "SelneTia.JalraTo.Mvp.Views.GameFastReloadView");
            DownloadWarning(StateView("ui/View_GameDownloadWarning", Presenters + "GameDownloadWarningPresenter", "SelneTia.JalraTo.Views.GameDownloadWarningView"));
            JackpotWinPopup(StateView("ui/View_JackpotWinPopup", Presenters + "Jackpots.Wins.SingleJackpotWinPresenter", "SelneTia.JalraTo.Mvp.Views.Jackpots.Wins.SingleJackpotWin.Control.SingleJackpotWinView"));
            Engine.AddScene(GameScene, BuildGameScene);
        }

        // The warning before a big game downloads off Wi-Fi: its texts, and the buttons that go back or on.
        private static void DownloadWarning(Component view)
        {
            GameObject prefab = view.gameObject;
            SceneFile.Field(view, "CloseButton", SceneFile.AddButton(prefab, "CloseButton", null, null));
            SceneFile.Field(view, "ContinueButton", SceneFile.AddButton(prefab, "ContinueButton", null, null));
            foreach (string text in new[] { "Title", "Description", "ButtonText" })
            {
                SceneFile.Field(view, text, SceneFile.RectChild(prefab, text).gameObject.AddComponent<Text>());
            }
        }

        // The single jackpot win popup over the game: the art whose clip shows the won value, the
        // value counting up, the collect button and the coin burst that flies to the balance.
        private static void JackpotWinPopup(Component view)
        {
            GameObject prefab = view.gameObject;
            GameObject art = SceneFile.RectChild(prefab, "Art").gameObject;
            SceneFile.Script(art, "SelneTia.JalraTo.CashmanRewards.Views.Jackpots.SingleJackpotWin.Art.SingleJackPotViewAnimationEvents");
            Animated(art, "=RewardValueTextAppears");
            SceneFile.Field(view, "CoinsText", SceneFile.RectChild(prefab, "CoinsText").gameObject.AddComponent<Text>());
            SceneFile.Field(view, "Collectbutton", SceneFile.AddButton(prefab, "JackpotCollectButton", null, null));
            SceneFile.Field(view, "CoinTarget", SceneFile.RectChild(prefab, "CoinTarget"));
            CoinBurst(prefab);
        }

        // The game screen and its top bar, whose home button goes back to the lobby.
        private static void GameView()
        {
            GameObject game = SceneFile.Prefab("ui/View_Game");
            game.AddComponent<RectTransform>();
            SceneFile.Script(game, Presenters + "GamePresenter");
            GameObject bar = SceneFile.RectChild(game, "ExperienceBar").gameObject;
            SceneFile.Script(bar, Presenters + "ExperienceBarPresenter");
            Component view = SceneFile.Script(bar, "SelneTia.JalraTo.Views.ExperienceBarView");
            foreach (string button in new[] { "LoyaltyButton", "SettingsButton", "HomeButton" })
            {
                SceneFile.Field(view, button, SceneFile.AddButton(bar, button, null, null));
            }
            SceneFile.Field(view, "XpAnimation", bar.AddComponent<Animator>());
            SceneFile.Field(view, "LevelText", SceneFile.RectChild(bar, "LevelText").gameObject.AddComponent<Text>());
            SceneFile.Field(view, "ExperienceBar", SceneFile.RectChild(bar, "Bar").gameObject.AddComponent<Image>());
        }

        // The game bundle's scene: the camera the engine draws after, and the engine's debug panel
        // with its buttons (shown by the console's ToggleGDKDebugger, which the scene holds).
        public static void BuildGameScene()
        {
            GameObject camera = SceneFile.Root("GdkCamera");
            camera.AddComponent<Camera>();
            SceneFile.Script(camera, "Elrorex.Gdk.GdkNativeRenderer");

            GameObject panel = SceneFile.Root("GdkDebugger");
            panel.AddComponent<RectTransform>();
            SceneFile.Script(panel, "Elrorex.Gdk.GdkComponent");
            Component debugger = SceneFile.Script(panel, "Elrorex.Gdk.GdkDebugger");
            SceneFile.Script(panel, Presenters + "GdkDebuggerPresenter");
            SceneFile.Script(panel, "SelneTia.JalraTo.Mvp.Views.GdkDebuggerView");
            GameObject top = SceneFile.RectChild(panel, "TopAnchor").gameObject;
            SceneFile.Field(debugger, "TopAnchor", top);
            SceneFile.Field(debugger, "BottomAnchor", SceneFile.RectChild(panel, "BottomAnchor").gameObject);
            GameObject controls = SceneFile.RectChild(top, "Controls").gameObject;
            SceneFile.Field(debugger, "Controls", controls);
            GameObject simple = SceneFile.RectChild(controls, "SimpleView").gameObject;
            SceneFile.Field(debugger, "SimpleView", simple);
            foreach (string button in new[] { "Spin", "ToggleAutospins", "IncrementBet", "DecrementBet", "MaxBet" })
            {
                SceneFile.AddButton(simple, button, debugger, button);
            }
            GameObject advanced = SceneFile.RectChild(controls, "AdvancedView").gameObject;
            SceneFile.Field(debugger, "AdvancedView", advanced);
            SceneFile.Field(debugger, "TriggerFeatureInput", SceneFile.RectChild(advanced, "Feature").gameObject.AddComponent<Text>());
            SceneFile.AddButton(advanced, "TriggerFeature", debugger, "TriggerFeature");
            SceneFile.Script(SceneFile.Root("GdkDebuggerCommands"), "SelneTia.Framework.Debug.Commands.ToggleGdkDebuggerDebugCommand");
        }

        // The lobby's two carousels, children of the lobby prefab found by the names their prefab
        // instances have, each with a jackpot ticker for the tiles of games with a jackpot (its
        // single value's text and a lightning link's tier texts).
        private static void LobbyCarousels(GameObject lobby)
        {
            GameObject ticker = Engine.CreateAsset("JackpotTicker");
            Text tickerText = SceneFile.RectChild(ticker, "Text").gameObject.AddComponent<Text>();
            Component links = SceneFile.Script(ticker, "SelneTia.JalraTo.Views.ComponentsReference");
            Link(links, "Text", tickerText);
            // A lightning link's tier values, top tier first (LightningLinkJackpotHandler).
            foreach (string tier in new[] { "LightningJackpotText", "MajorJackpotText", "MinorJackpotText", "MiniJackpotText" })
            {
                Link(links, tier, SceneFile.RectChild(ticker, tier).gameObject.AddComponent<Text>());
            }
            Carousel(lobby, "View_Carousel_Lobby(Clone)", "GameShowCaseLobbyPresenter", "GameShowCaseLobbyView", ticker);
            Carousel(lobby, "View_Carousel_HiRoller(Clone)", "GameShowCaseHiRollerPresenter", "GameShowCaseHighRollerView", ticker);
        }

        /// <summary>
        /// The 3D lobby's cameras (the main one and the carousel's), moved by its animation, and the place holder of the two carousels' showcases (tagged
        /// Carousel when it wakes): objects of the lobby3d scene, whose tags no state retags.
        /// </summary>
        public static void LobbyCarouselScene()
        {
            GameObject animation = CameraAnimation();
            GameObject mainCamera = SceneFile.Child(animation, "Main Camera");
            mainCamera.tag = "MainCamera";
            mainCamera.AddComponent<Camera>();
            GameObject camera3D = SceneFile.Child(animation, "Camera3D");
            camera3D.tag = "Camera3D";
            camera3D.AddComponent<Camera>();
            GameObject placeHolder = SceneFile.Root("Carousel");
            placeHolder.AddComponent<RectTransform>();
            Component holder = SceneFile.Script(placeHolder, "SelneTia.JalraTo.Carousel.CarouselPlaceHolder");
            SceneFile.Field(holder, "CarouselLobbyTransform", ShowCaseBehaviour(placeHolder, "CarouselLobby"));
            SceneFile.Field(holder, "CarouselHiRollerTransform", ShowCaseBehaviour(placeHolder, "CarouselHiRoller"));
        }

        // The 3D cameras' animation, their parent: a state a trigger, each clip sending its event.
        private static GameObject CameraAnimation()
        {
            GameObject animation = SceneFile.Root("CashLobbyAnimation");
            SceneFile.Script(animation, "SelneTia.JalraTo.Views.CameraAnimation");
            Animated(animation, "LobbyIntro=AnimationEventCameraIntro", "HighRollerIntro=AnimationEventCameraHighLimitRoomIntro",
                "LobbyToHighRoller=AnimationEventLobbyToHighRoller", "HighRollerToLobby=AnimationEventHighRollerToLobby");
            return animation;
        }

        // The curtains over the lobby as it enters from the loader (an asset of the Lobby state),
        // whose animator the transition starts; its clip's event opens them.
        private static void LobbyCurtains()
        {
            GameObject curtains = SceneFile.Prefab("ui/View_Lobby3DCurtainOpen");
            curtains.AddComponent<RectTransform>();
            Component view = SceneFile.Script(curtains, "SelneTia.JalraTo.Views.LobbyCurtainOpenView");
            Animated(curtains, "=AnimationEventTrigger");
            Animator animator = curtains.GetComponent<Animator>();
            animator.enabled = false;
            SceneFile.Field(view, "Animator", animator);
        }

        private static RectTransform ShowCaseBehaviour(GameObject placeHolder, string name)
        {
            RectTransform showCase = SceneFile.RectChild(placeHolder, name);
            SceneFile.Script(showCase.gameObject, "SelneTia.JalraTo.Geometry.EllipticalPath");
            Component behaviour = SceneFile.Script(showCase.gameObject, "SelneTia.JalraTo.Carousel.CashManShowCaseBehaviour");
            // The showcase shows itself (no tween) each time its tiles have loaded.
            object mask = System.Activator.CreateInstance(SceneFile.ScriptType("SelneTia.JalraTo.Carousel.Generic.ShowCaseAnimationMask"));
            mask.GetType().GetProperty("Value").SetValue(mask, 3);
            SceneFile.Field(behaviour, "AnimationMaskValue", mask);
            return showCase;
        }

        private static void Carousel(GameObject lobby, string name, string presenter, string view, GameObject ticker)
        {
            GameObject carousel = SceneFile.RectChild(lobby, name).gameObject;
            SceneFile.Script(carousel, ShowCase + presenter);
            SceneFile.Field(SceneFile.Script(carousel, ShowCase + view), "_jackpotTickerPrefab", ticker);
        }

        // A game tile as the tile view finds its parts: the masked images, the borders, the lock and its level.
        private static GameObject GameTile(string name)
        {
            GameObject tile = Engine.CreateAsset(name);
            tile.AddComponent<RectTransform>();
            GameObject group = SceneFile.RectChild(tile, "GFXGroup").gameObject;
            GameObject mask = SceneFile.RectChild(group, "Mask_Images").gameObject;
            SceneFile.Script(SceneFile.RectChild(mask, "Image_Character").gameObject, "UnityEngine.UI.ClippedImage");
            SceneFile.Script(SceneFile.RectChild(mask, "Image_Logo").gameObject, "UnityEngine.UI.ClippedImage");
            SceneFile.RectChild(mask, "Image_Background").gameObject.AddComponent<Image>();
            SceneFile.RectChild(SceneFile.RectChild(group, "Image_LockedBack").gameObject, "LevelText").gameObject.AddComponent<Text>();
            foreach (string border in new[] { "Image_BorderFlat", "Image_BorderRedBack", "Image_BorderPinkBack" })
            {
                SceneFile.RectChild(tile, border).gameObject.AddComponent<Image>();
            }
            SceneFile.Script(tile, "SelneTia.JalraTo.Carousel.CashManCarouselGameTileView");
            // The title the lobby's level-up popup writes on the tile of a game a level unlocked.
            Link(SceneFile.Script(tile, "SelneTia.JalraTo.Views.ComponentsReference"), "GameTitle", SceneFile.RectChild(tile, "GameTitle").gameObject.AddComponent<TMPro.TextMeshProUGUI>());
            return tile;
        }

        // The game info popup: a scroller of three game info views, each with its bet buttons.
        private static void GameInfo()
        {
            Component scroller = StateView("ui/View_GameInfo_Scroller", Presenters + "GameInfoScrollerPresenter", "SelneTia.JalraTo.Views.GameInfoScrollerView");
            SceneFile.Script(scroller.gameObject, "Libraries.UIExtensions.ScrollSnap");
            GameObject info = GameInfoView();
            SceneFile.Field(scroller, "_viewGameInfoPrefab", info);
            SceneFile.Field(scroller, "_viewGameInfoPrefabHiroller", info);
            RectTransform contents = SceneFile.RectChild(scroller.gameObject, "Contents");
            SceneFile.Field(scroller, "_contents", contents.gameObject);
            // A drag scrolls the pages.
            scroller.GetComponent<ScrollRect>().content = contents;

            GameObject renderToTexture = SceneFile.Prefab("ui/RenderToTexture");
            SceneFile.Field(SceneFile.Script(renderToTexture, "SelneTia.JalraTo.Render.RenderToTextureComponent"), "_contentsContainer", SceneFile.Child(renderToTexture, "Contents"));
            SceneFile.Child(renderToTexture, "Camera").AddComponent<Camera>();
        }

        private static GameObject GameInfoView()
        {
            GameObject info = Engine.CreateAsset("GameInfo");
            info.AddComponent<RectTransform>();
            info.AddComponent<CanvasGroup>();
            SceneFile.Script(info, Presenters + "GameInfoPresenter");
            Component view = SceneFile.Script(info, "SelneTia.JalraTo.Views.GameInfoView");
            SceneFile.Field(view, "_gameLogo", SceneFile.RectChild(info, "Logo").gameObject.AddComponent<Image>());
            SceneFile.Field(view, "_gameDescription", SceneFile.RectChild(info, "Description").gameObject.AddComponent<Text>());
            SceneFile.Field(view, "_gameCopyright", SceneFile.RectChild(info, "Copyright").gameObject.AddComponent<Text>());
            SceneFile.Field(view, "_renderTextureRawImage", SceneFile.RectChild(info, "Cabinet").gameObject.AddComponent<RawImage>());
            SceneFile.Field(view, "_closeButton", SceneFile.AddButton(info, "CloseGameInfoButton", null, null));
            SceneFile.Field(view, "_betButtonsContainer", SceneFile.RectChild(info, "BetButtons").gameObject);
            GameObject jackpots = SceneFile.RectChild(info, "JackpotBetButtons").gameObject;
            SceneFile.Field(view, "_jackpotButtonsParentContainer", jackpots);
            SceneFile.Field(view, "_jackpotButtonsContainer", SceneFile.RectChild(jackpots, "Buttons").gameObject);
            SceneFile.Field(view, "JackpotButtonsFrameImage", SceneFile.RectChild(jackpots, "Frame").gameObject.AddComponent<Image>());
            SceneFile.Field(view, "_buttonNormalBet", BetButton("BetButton"));
            SceneFile.Field(view, "_buttonJackpotBet", BetButton("JackpotBetButton"));
            ScriptableObject database = ScriptableObject.CreateInstance(SceneFile.ScriptType("SelneTia.JalraTo.Data.GameInfo.GameInfoConfiguratorDatabase"));
            FieldInfo defaultData = database.GetType().GetField("DefaultData");
            defaultData.SetValue(database, System.Activator.CreateInstance(defaultData.FieldType));
            FieldInfo infos = database.GetType().GetField("GameInfoCustomDataInfos");
            infos.SetValue(database, System.Array.CreateInstance(infos.FieldType.GetElementType(), 0));
            SceneFile.Field(view, "GameInfoConfiguratorDatabase", database);
            return info;
        }

        // A bet button: its amount, its lock symbol and the level that unlocks it.
        private static GameObject BetButton(string name)
        {
            GameObject button = Engine.CreateAsset(name);
            button.AddComponent<RectTransform>();
            Component view = SceneFile.Script(button, "SelneTia.JalraTo.Views.GameInfo.GameInfoBetButtonView");
            SceneFile.Field(view, "Button", button.AddComponent<Button>());
            SceneFile.Field(view, "PlayAmountText", SceneFile.RectChild(button, "Amount").gameObject.AddComponent<Text>());
            SceneFile.Field(view, "LockedSymbol", SceneFile.RectChild(button, "Locked").gameObject);
            SceneFile.Field(view, "LevelLockedText", SceneFile.RectChild(button, "Level").gameObject.AddComponent<Text>());
            return button;
        }

        // A link of a components reference: its tag (by name and by id) and the component it names.
        private static void Link(Component links, string tag, Component reference)
        {
            System.Collections.IList list = (System.Collections.IList)links.GetType().GetField("Links").GetValue(links);
            object link = System.Activator.CreateInstance(list.GetType().GetGenericArguments()[0]);
            link.GetType().GetField("Tag").SetValue(link, tag);
            link.GetType().GetField("TagID").SetValue(link, Animator.StringToHash(tag));
            link.GetType().GetField("Reference").SetValue(link, reference);
            list.Add(link);
        }
    }
}
