// Stands in for the Unity scenes of the player build: scene 0 (the bootstrap scene) and scene 1 (the main scene), with the objects, scripts and serialized fields their files would hold.
using UnityEngine;
using UnityEngine.Core;
using UnityEngine.EventSystems;

namespace StandIn.Player
{
    /// <summary>
    /// The build's scene list. Scene 0 holds the bootstrapper, which loads scene 1 additively once
    /// CoreTech is up; scene 1 holds the state machine with the model locator under it, the
    /// CoreTech components and the scene models under the locator, the UI layers and the debug
    /// command register. Only objects: what they do is the program's.
    /// </summary>
    public static partial class Scenes
    {
        public const string BootstrapScene = "Bootstrap";
        public const string MainScene = "Main";

        // The scene the lobby3d asset bundle holds, loaded by name once the bundle is.
        public const string Lobby3DScene = "lobby3d";

        // The scripts of the scenes, by class, as the scene files name them.
        private const string Bootstrapper = "SelneTia.JalraTo.Core.CashmanApplicationBootstrapper";
        private const string DebugConsole = "Selderen.Console.DebugConsole";
        private const string StateMachine = "SelneTia.JalraTo.VisualStateMachine.VisualStateMachineBehaviour";
        private const string StateMachineCore = "SelneTia.JalraTo.VisualStateMachine.Core";
        private const string Dispatcher = "SelneTia.JalraTo.VisualStateMachine.Dispatcher";
        private const string Locator = "SelneTia.JalraTo.Mvp.Models.ApplicationModelLocator";
        private const string ConfigurationModel = "SelneTia.Framework.Mvp.Models.Application.Impl.ApplicationConfigurationModel";
        private const string CommandRegister = "SelneTia.Framework.Debugging.DebugCommandRegister";
        private const string AudioManager = "SelneTia.Framework.Audio.AudioManager";

        // The models that are scene scripts (ModelBehaviour), which the locator gathers from its
        // children; the models it creates and the lobby's presenters ask for them by class. They
        // sit beside the CoreTech components, which a ModelBehaviour reads on its own object
        // (AtlasComponent, DataRouterComponent; CrmModel its CrmComponent).
        private static readonly string[] SceneModels =
        {
            "SelneTia.Framework.Mvp.Models.Assets.AssetModel",
            "SelneTia.Framework.Mvp.Models.CrmModel"
        };

        // Read by the models through the locator's GetCoreTechComponent (GetComponentInChildren).
        private static readonly string[] CoreTechComponents =
        {
            "SelneTia.CyleBex.Integration.Routing.DataRouterComponent",
            "SelneTia.CyleBex.Integration.Atlas.AtlasComponent",
            "SelneTia.CyleBex.Integration.NewRelic.NewRelicComponent",
            "SelneTia.CyleBex.Integration.Bonuses.BonusComponent",
            "SelneTia.CyleBex.Integration.Facebook.FacebookComponent",
            "SelneTia.CyleBex.Integration.Faye.FayeComponent",
            "SelneTia.CyleBex.Integration.Jackpots.v2.JackpotsComponent",
            "SelneTia.CyleBex.Integration.Game.v2.GameUpdateComponent",
            "SelneTia.CyleBex.Integration.Payments.PaymentsComponent",
            "SelneTia.CyleBex.Integration.Zendesk.ZendeskComponent",
            "SelneTia.CyleBex.Integration.Downloader.DownloaderComponent",
            "SelneTia.CyleBex.Integration.FileManagement.FileManagerComponent",
            "Elrorex.Gdk.GdkComponent",
            "SelneTia.CyleBex.Integration.Device.AndroidDeviceUtils",
            "SelneTia.CyleBex.Integration.Crm.CrmComponent"
        };

        /// <summary>
        /// Registers the scenes in build order: index 0, then index 1.
        /// </summary>
        public static void Register()
        {
            Engine.AddScene(BootstrapScene, BuildBootstrap);
            Engine.AddScene(MainScene, BuildMain);
            Engine.AddScene(Lobby3DScene, BuildLobby3D);
            RegisterPrefabs();
        }

        // The views of the prefab-backed states (Resources/Vsm/StateMachineData: each state's
        // Assets), each with its presenter on the root and the view bound to it beside it.
        private static readonly string[,] StateViews =
        {
            { "ui/View_InitialLoader", "SelneTia.JalraTo.Mvp.Presenters.CashmanInitialLoader", null },
            { "ui/View_Permissions", "SelneTia.JalraTo.Mvp.Presenters.Permissions.PermissionsPresenter", null },
            { "ui/View_NativeDialogue", "SelneTia.JalraTo.Mvp.Presenters.CashmanNativeDialogPresenter", "SelneTia.JalraTo.Views.CashmanNativeDialogView" },
            { "ui/View_Preloader", "SelneTia.JalraTo.Mvp.Presenters.ApplicationPreloaderPresenter", null },
            { "ui/View_GDPR", "SelneTia.JalraTo.Mvp.Presenters.GDPR.GDPRPresenter", "SelneTia.JalraTo.Mvp.Views.GDPR.GDPRView" },
            { "ui/View_Login", "SelneTia.JalraTo.Mvp.Presenters.SocialLoginPresenter", "SelneTia.HeartOfVegas.Views.SocialLoginView" },
            { "ui/View_UserBlocked", "SelneTia.JalraTo.Mvp.Presenters.UserBlockedPresenter", "SelneTia.JalraTo.Mvp.Views.UserBlockedView" },
            { "ui/View_ForcedUpdate", "SelneTia.JalraTo.View.ForcedUpdate.ForcedUpdatePresenter", "SelneTia.JalraTo.Mvp.Views.ForcedUpdateView" },
            { "ui/View_Lobby3DPreloader", "SelneTia.JalraTo.Mvp.Presenters.Lobby3DScenePresenter", "SelneTia.JalraTo.Views.Lobby3DSceneView" },
            { "ui/View_Lobby", "SelneTia.JalraTo.Mvp.Presenters.Lobby.LobbyPresenter", "SelneTia.JalraTo.Mvp.Views.LobbyView" },
            { "ui/View_RestartToPreloader", "SelneTia.JalraTo.VisualStateMachine.RestartToPreloader", null }
        };

        // Assets the build keeps in Resources folders that are no text files: the device database
        // lists no device of its own (every list empty); the audio mixer has the groups asked for;
        // the state transitions' animator controller.
        private static readonly string[,] Assets =
        {
            { "Configuration/CustomDeviceInfoDatabase", "SelneTia.JalraTo.Data.DeviceInformation.CustomDeviceInfoDatabase" },
            { "AudioMixer", "UnityEngine.Audio.AudioMixer" },
            { "Animations/DefaultController", "UnityEngine.RuntimeAnimatorController" }
        };

        // UI prefabs the preloader caches before the lobby (ApplicationPreloaderPresenter.PrecacheAssets).
        private static readonly string[] CachedViews =
        {
            "ui/View_GameInfo_Scroller", "ui/View_PiggyBank", "ui/UI_TapThePig", "ui/Landscape_Group", "ui/Portrait_Group"
        };

        // The prefabs the build keeps in Resources folders (the settings assets beside them are
        // files in 016_SelneTia/Resources).
        private static void RegisterPrefabs()
        {
            foreach (string cached in CachedViews)
            {
                SceneFile.Prefab(cached).AddComponent<RectTransform>();
            }
            for (int i = 0; i < Assets.GetLength(0); i++)
            {
                SceneFile.Asset(Assets[i, 0], Assets[i, 1]);
            }
            // ApplicationSettings.StateAssetContainer: each state's objects go under a copy of it.
            SceneFile.Prefab("Prefabs/EmptyStateAssetsContainer").AddComponent<RectTransform>();
            for (int i = 0; i < StateViews.GetLength(0); i++)
            {
                Component script = StateView(StateViews[i, 0], StateViews[i, 1], StateViews[i, 2]);
                if (StateViews[i, 0] == "ui/View_Login")
                {
                    LoginButtons(script.gameObject, script);
                }
            }
            RegisterBonusPrefabs();
            RegisterSettings();
            RegisterLobbyLevelUp();
            GatePrefabs();
            RegisterGames();
            RegisterShop();
            RegisterCrm();
            RegisterCollectables();
        }

        /// <summary>
        /// A state's prefab at that resource path: its presenter on the root and, when one is
        /// named, the view bound to it beside it; the view (or null).
        /// </summary>
        public static Component StateView(string resourcePath, string presenter, string view)
        {
            GameObject prefab = SceneFile.Prefab(resourcePath);
            prefab.AddComponent<RectTransform>();
            SceneFile.Script(prefab, presenter);
            return view == null ? null : SceneFile.Script(prefab, view);
        }

        // The login screen's two buttons, each calling its view's handler on a click.
        private static void LoginButtons(GameObject prefab, Component view)
        {
            SceneFile.Field(view, "LoginAsGuestButton", SceneFile.AddButton(prefab, "LoginAsGuestButton", view, "OnLoginAsGuestPressed"));
            SceneFile.Field(view, "LoginToFacebookButton", SceneFile.AddButton(prefab, "LoginToFacebookButton", view, "OnLoginToFacebookPressed"));
        }

        public static void BuildBootstrap()
        {
            GameObject bootstrapper = SceneFile.Root("ApplicationBootstrapper");
            Component script = SceneFile.Script(bootstrapper, Bootstrapper);
            SceneFile.Field(script, "DebugConsolePrefab", DebugConsolePrefab());
        }

        // The console prefab: the console on its root, and a first child that takes the console's
        // command scripts.
        private static GameObject DebugConsolePrefab()
        {
            GameObject prefab = Engine.CreateAsset("DebugConsole");
            SceneFile.Script(prefab, DebugConsole);
            SceneFile.Child(prefab, "Commands");
            return prefab;
        }

        public static void BuildLobby3D()
        {
            SceneFile.Root("Lobby3D");
            LobbyCarouselScene();
        }

        public static void BuildMain()
        {
            GameObject eventSystem = SceneFile.Root("EventSystem");
            eventSystem.AddComponent<EventSystem>();
            eventSystem.AddComponent<StandaloneInputModule>();

            GameObject canvas = SceneFile.Root("Canvas");
            canvas.AddComponent<RectTransform>();
            Canvas canvasComponent = canvas.AddComponent<Canvas>();
            SceneFile.Script(canvas, "SelneTia.JalraTo.Render.CanvasUpdater");
            RectTransform screenLayer = SceneFile.RectChild(canvas, "ScreenLayer");
            RectTransform popupLayer = SceneFile.RectChild(canvas, "PopupLayer");
            RectTransform messageLayer = SceneFile.RectChild(canvas, "MessageLayer");

            GameObject stateMachine = SceneFile.Root("VisualStateMachine");
            SceneFile.Script(stateMachine, StateMachine);
            Component core = SceneFile.Script(stateMachine, StateMachineCore);
            SceneFile.Field(core, "ScreenLayer", screenLayer);
            SceneFile.Field(core, "PopupLayer", popupLayer);
            SceneFile.Field(core, "MessageLayer", messageLayer);
            SceneFile.Script(stateMachine, Dispatcher);

            GameObject locator = SceneFile.Child(stateMachine, "ApplicationModelLocator");
            SceneFile.Script(locator, Locator);
            Component configuration = SceneFile.Script(locator, ConfigurationModel);
            SceneFile.Field(configuration, "_canvas", canvasComponent);
            GameObject coreTech = SceneFile.Child(locator, "CoreTech");
            foreach (string component in CoreTechComponents)
            {
                SceneFile.Script(coreTech, component);
            }
            foreach (string model in SceneModels)
            {
                SceneFile.Script(coreTech, model);
            }
            Component audio = SceneFile.Script(coreTech, AudioManager);
            SceneFile.Field(audio, "AudioMixer", Resources.Load<UnityEngine.Audio.AudioMixer>("AudioMixer"));

            GameObject commands = SceneFile.Root("DebugCommandRegister");
            SceneFile.Script(commands, CommandRegister);
            // The native dialogs' answers, sent to this object by name in every state.
            SceneFile.Script(SceneFile.Root("CashmanNativeDialogModel"), "SelneTia.JalraTo.Mvp.Presenters.CashmanNativeDialogPresenter");
            Watchers(coreTech, messageLayer);
        }
    }
}
