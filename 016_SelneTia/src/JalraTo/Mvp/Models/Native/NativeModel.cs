/*
 * Exposes native device information to the rest of the app by forwarding each member to a bridge
 * object, which is created as the Android bridge on first use.
 */
using SelneTia.Framework.Mvp;

namespace SelneTia.JalraTo.Mvp.Models.Native
{
    public class NativeModel : Model, INativeModel
    {
        #region Fields

        private INativeModel _nativeBridge;
        protected INativeModel NativeBridge
        {
            get
            {
                if (_nativeBridge == null)
                    _nativeBridge = GetNativeBridge();
                // Runs on each access, not just after creation; it only overwrites the bridge's
                // locator and context with this model's current ones, so the bridge sees the
                // latest values.
                _nativeBridge.Initialize(ModelLocator, CoreTechContext);
                return _nativeBridge;
            }
        }

        #endregion

        #region Private methods

        private INativeModel GetNativeBridge()
        {
        
                return new NativeBridgeAndroid();
        }

        #endregion

        #region INativeModel

        public virtual string Platform { get { return NativeBridge.Platform; } }

        public virtual string BuildVersion { get { return NativeBridge.BuildVersion; } }

        public virtual string BuildNumber { get { return NativeBridge.BuildNumber; } }

        public virtual string Locale { get { return NativeBridge.Locale; } }

        /// <summary>
        /// Logging also goes through the bridge, so it picks up the bridge's Debug-level output.
        /// </summary>
        public void Log(string logMessage)
        {
            NativeBridge.Log(logMessage);
        }

        #endregion
    }
}
