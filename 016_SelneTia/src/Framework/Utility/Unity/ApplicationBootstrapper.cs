/*
 * Unity startup component whose Awake first brings up logging and then, when the debug console is
 * enabled, creates the console and statistics monitor objects. It builds the core-tech context
 * from the product name and stored configuration, starts the New Relic agent, selects the Facebook
 * app and finally loads the main scene. These steps share the context field. StartNewRelic must
 * run after InitialiseCoreTech because it reads the context's NewRelic member.
 */
using SelneTia.CyleBex.Infrastructure;
using SelneTia.Framework.Mvp.Models.Application.Impl;
using Facebook.Unity.Settings;
using UnityEngine;
using UnityEngine.SceneManagement;
using CoreTechContext = SelneTia.CyleBex.Context.CoreTechContext;

namespace SelneTia.Framework.Utility.Unity
{
    public class ApplicationBootstrapper : MonoBehaviour
    {
        /// <summary>
        /// Build index of the scene loaded once setup ends.
        /// </summary>
        public    int        MainSceneIndex = 1;
        public    GameObject DebugConsolePrefab;
        public    GameObject StatisticsMonitorPrefab;
        private   CoreTechContext _coreTechContext;

        private void Awake()
        {
            // Logging starts first so the later steps can log; repeated calls do nothing.
            CoreTechLoggerComponent.StartupLogger();

            SetupComponents();

            InitialiseCoreTech();
            StartNewRelic();
            SetFacebookAppId();
            StartApp();
        }

        private void InitialiseCoreTech()
        {
            UnityHelper unityHelper = CoreTechSingleton.GetMonoBehaviourSingletonObject<UnityHelper>();
            _coreTechContext = new CoreTechContext();
            // The same UnityHelper singleton is passed for both of the last two parameters.
            _coreTechContext.Init(Application.productName, ApplicationConfigurationStorage.Instance.AtlasVersion, ApplicationConfigurationStorage.Instance.Environment,
                Application.temporaryCachePath, unityHelper, unityHelper);

            // Handing the context to the configuration storage makes it reachable through
            // ApplicationConfigurationStorage.Instance.
            ApplicationConfigurationStorage.Instance.SetCoreTechContext(_coreTechContext);
        }

        private void SetFacebookAppId()
        {
            FacebookSettings.SelectedAppIndex = ApplicationConfigurationStorage.Instance.FacebookAppIdIndex;
        }

        private void StartNewRelic()
        {
            string newRelicToken = ApplicationConfigurationStorage.Instance.NewRelicToken;
            _coreTechContext.NewRelic.Startup(newRelicToken, NewRelicAgent.AgentLogLevel.AGENT_LOG_LEVEL_NONE);
        }

        private void SetupComponents()
        {
            if (ApplicationConfigurationStorage.Instance.DebugConsoleEnabled)
            {
                if (DebugConsolePrefab != null)
                {
                    Instantiate(DebugConsolePrefab);
                }

                if (StatisticsMonitorPrefab != null)
                {
                    Instantiate(StatisticsMonitorPrefab);
                }
            }
            else
            {
                // With the console disabled, Unity's default logger output is switched off
                // entirely; when it is enabled, unassigned prefabs are simply skipped.
                UnityEngine.Debug.unityLogger.logEnabled = false;
            }
        }

        private void StartApp()
        {
            // Loading by index alone uses single mode, so the bootstrap scene is replaced.
            SceneManager.LoadScene(MainSceneIndex);
        }
    }
}
