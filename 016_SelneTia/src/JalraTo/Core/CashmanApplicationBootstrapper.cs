/*
 * Starts the application on Awake in this order: logging, an optional debug console, the CoreTech
 * context, New Relic, and the Facebook app index. Then it loads the main scene additively and
 * unloads the scene at index 0. The order matters, because StartNewRelic uses the context that
 * InitialiseCoreTech creates.
 */
using UnityEngine;
using System.Collections;
using SelneTia.Framework.Mvp.Models.Application.Impl;
using SelneTia.CyleBex.Infrastructure;
using UnityEngine.SceneManagement;
using SelneTia.JalraTo.Core.Components.Version;
using SelneTia.CyleBex.Context;
using SelneTia.Framework.Utility.Unity;
using Facebook.Unity.Settings;


namespace SelneTia.JalraTo.Core
{
	public class CashmanApplicationBootstrapper : MonoBehaviour
	{
		public GameObject DebugConsolePrefab;

		CoreTechContext _coreTechContext;
		/// <summary>
		/// The build index of the main scene loaded by StartApp.
		/// </summary>
		private const int MAIN_SCENE_INDEX = 1;
        Components.CashmanApplicationConfigurationStorage cashmanConfig;

		void Awake()
		{
			CoreTechLoggerComponent.StartupLogger();
            SetupComponents();
            InitialiseCoreTech();
            StartNewRelic();
            SetFacebookAppId();
            StartCoroutine(StartApp());
		}

        private void SetupComponents()
		{ 
			// The console is created only when configuration enables it and a prefab has been
			// assigned.
			if (ApplicationConfigurationStorage.Instance.DebugConsoleEnabled && DebugConsolePrefab != null)
			{
            	global::JalraTo.Debug.Commands.DebugConsoleManager.Create(Instantiate(DebugConsolePrefab));
			}
		}

        private void InitialiseCoreTech()
		{
            // The same UnityHelper singleton fills both of the final Init parameters.
            UnityHelper unityHelper = CoreTechSingleton.GetMonoBehaviourSingletonObject<UnityHelper>();
            _coreTechContext = new CoreTechContext();
            string version = new ApplicationVersion().Version;

			_coreTechContext.Init(
			Application.productName,
			Application.version,
			ApplicationConfigurationStorage.Instance.Environment,
			Application.temporaryCachePath,
			unityHelper,
			unityHelper);
            _coreTechContext.Atlas.Version = version;
			// Hands the context to the configuration storage, so code elsewhere can reach it.
			ApplicationConfigurationStorage.Instance.SetCoreTechContext(_coreTechContext);
		}

        private void SetFacebookAppId()
		{
			FacebookSettings.SelectedAppIndex = ApplicationConfigurationStorage.Instance.FacebookAppIdIndex;
		}

        private void StartNewRelic()
		{
            string token = ApplicationConfigurationStorage.Instance.NewRelicToken;
            // This relies on _coreTechContext, so it must run after InitialiseCoreTech.
            _coreTechContext.NewRelic.Startup(token, NewRelicAgent.AgentLogLevel.VERBOSE);
		}

		/// <summary>
		/// Loading additively keeps this scene alive until the main scene has loaded. After waiting
		/// one end of frame, the scene at index 0 is unloaded.
		/// </summary>
		IEnumerator StartApp()
		{
            yield return SceneManager.LoadSceneAsync(MAIN_SCENE_INDEX, LoadSceneMode.Additive);
			yield return new WaitForEndOfFrame();
            SceneManager.UnloadScene(SceneManager.GetSceneAt(0));
		}
	}
}
