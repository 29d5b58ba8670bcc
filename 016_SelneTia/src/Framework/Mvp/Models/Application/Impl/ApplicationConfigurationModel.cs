/*
 * A Unity component that fills its read-only settings once in Awake and serves them through
 * IApplicationConfigurationModel. Awake chooses one of two sources for most of the values. It then
 * always copies the game offsets from inspector fields, and finally starts a coroutine that reads
 * the canvas scale one frame later. Initialize only stores the model locator and the context; none
 * of the settings depend on them.
 */
namespace SelneTia.Framework.Mvp.Models.Application.Impl
{
    using System.Collections;
    using SelneTia.CyleBex.Context;
    using SelneTia.CyleBex.Infrastructure;
    using UnityEngine;

    /// <summary>
    /// Exposes build settings, taken from the bundled config file when one parsed, otherwise from
    /// the inspector fields and UnityEngine.Application.version.
    /// </summary>
    public class ApplicationConfigurationModel : MonoBehaviour, IApplicationConfigurationModel
    {
        [SerializeField] private string _buildNumber;

        [SerializeField] private EnvironmentType _environment;

        [SerializeField] private string _atlasHost;
        
        [SerializeField] private Canvas _canvas;

        [SerializeField] private float _gameXOffset = 156f;
        
        [SerializeField] private float _gameYOffset = -55f;
        
        public bool Automation { get; private set; }

        public string AtlasVersionNumber { get; private set; }

        public string VersionNumber { get; private set; }

        public string BuildNumber { get; private set; }

        public bool BuildNumberEnabled { get; private set; }

        public string AtlasHost { get; private set; }

        public EnvironmentType Environment { get; private set; }

        public float CanvasScaleFactor { get; private set; }

        public float GameXOffset { get; private set; }

        public float GameYOffset { get; private set; }
        
        protected IModelLocator ModelLocator { get; private set; }

        protected ICoreTechContext CoreTechContext { get; private set; }

        void Awake()
        {
            // The first access to Storage creates the singleton, and creating it reads and parses
            // the config file synchronously, so this call can block Awake.
            if (Storage.HasConfiguration)
            {
                PopulateModelFromConfiguration();
            }
            else
            {
                PopulateModelWithDefaults();
            }
            
            // Both branches take the offsets from inspector fields, because the storage exposes no
            // offset values.
            GameXOffset = _gameXOffset;
            GameYOffset = _gameYOffset;

            StartCoroutine(UpdateCanvasInSecondFrame());
        }

        /// <summary>
        /// CanvasScaleFactor stays 0 until this resumes on the next frame, so code that reads it
        /// during the first frame gets 0. A null _canvas throws here, not in Awake.
        /// </summary>
        private IEnumerator UpdateCanvasInSecondFrame()
        {
            yield return null;
            CanvasScaleFactor = _canvas.scaleFactor;
        }

        private void PopulateModelFromConfiguration()
        {
            Automation = Storage.Automation;
            BuildNumber = Storage.BuildNumber;
            BuildNumberEnabled = Storage.BuildNumberEnabled;
            AtlasHost = Storage.AtlasHost;
            Environment = Storage.Environment;
            VersionNumber = Storage.ApplicationVersion;
            AtlasVersionNumber = Storage.AtlasVersion;
        }

        /// <summary>
        /// Always returns the shared singleton, so this model and any other reader see the same
        /// parsed values.
        /// </summary>
        private ApplicationConfigurationStorage Storage => ApplicationConfigurationStorage.Instance;

        private void PopulateModelWithDefaults()
        {
            Automation = false;
            BuildNumber = _buildNumber;
            BuildNumberEnabled = false;
            AtlasHost = _atlasHost;
            Environment = _environment;
            VersionNumber = UnityEngine.Application.version;
            // BuildNumberEnabled is false here, so the last version segment is replaced by 0:
            // 1.4.27 gives 1.4.0. A version with no dot makes LastIndexOf return -1, and Substring
            // then throws.
            AtlasVersionNumber = BuildNumberEnabled
                ? VersionNumber
                : $"{VersionNumber.Substring(0, VersionNumber.LastIndexOf('.'))}.0";
        }

        /// <summary>
        /// Stores the references only. It may run before or after Awake without changing any value
        /// set there.
        /// </summary>
        public void Initialize(IModelLocator modelLocator, ICoreTechContext coreTechContext)
        {
            ModelLocator = modelLocator;

            CoreTechContext = coreTechContext;
        }
    }
}
