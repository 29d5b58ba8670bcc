/*
 * Holds the platform-independent half of the native bridge. Initialize stores the model locator
 * and context, Platform is answered from that context, BuildVersion from a lazily built
 * ApplicationVersion, and subclasses supply BuildNumber and Reset. Platform dereferences
 * CoreTechContext, so Initialize must run before it is read.
 */
using SelneTia.JalraTo.Core.Components.Version;
using SelneTia.Framework.Mvp;
using SelneTia.CyleBex.Context;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Infrastructure;

namespace SelneTia.JalraTo.Mvp.Models.Native
{
    public abstract class NativeBridgeBase : INativeModel
    {
        #region Fields

        /// <summary>
        /// Protected so a subclass can cache its build number here; null means it has not been
        /// fetched yet.
        /// </summary>
        protected string _buildNumber;

        private IApplicationVersion _applicationVersion;
        private IModelLocator _modelLocator;
        private ICoreTechContext _coreTechContext;

        #endregion

        #region Properties
        private IApplicationVersion ApplicationVersion
        {
            // Created on first use and reused after that.
            get { return _applicationVersion ?? (_applicationVersion = new ApplicationVersion()); }
        }

        protected IModelLocator Locator { get { return _modelLocator; } }

        protected ICoreTechContext CoreTechContext { get { return _coreTechContext; } }

        #endregion

        #region INativeModel

        public void Initialize(IModelLocator modelLocator, ICoreTechContext coreTechContext)
        {
            _modelLocator = modelLocator;
            _coreTechContext = coreTechContext;
        }

        public string Platform { get { return CoreTechContext.App.Platform.AsString(); } }

        public string BuildVersion { get { return ApplicationVersion.Version; } }

        public abstract string BuildNumber { get; }

        /// <summary>
        /// Subclasses override this; the Android bridge asks Java instead of returning this
        /// default.
        /// </summary>
        public virtual string Locale { get { return "none"; } }

        public virtual void Log(string logMessage)
        {
            // Passes this instance as the log source.
            SelneTia.CyleBex.Core.Logging.Log.Debug(this, logMessage);
        }
        #endregion

        public abstract void Reset();
    }
}
