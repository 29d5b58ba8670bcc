/*
 * Exposes native device info as a model by forwarding each property to a bridge created on first
 * use. The bridge's Initialize is never called here; NativeBridgeAndroid's Initialize is empty, so
 * nothing is skipped.
 */
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.Utilities.DataRouting;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.Native
{
    public class NativeModel : Model, INativeModel
    {
        private INativeModel _model;

        public NativeModel(IModelLocator modelLocator, IDataRouter router, IErrorModel errorModel) : base(modelLocator, router, errorModel)
        {
        }

        private INativeModel Model
        {
            get
            {
                // Built once and reused, so the bridge's own caches last as long as this model.
                if (_model == null) _model = GetNativeBridge();
                return _model;
            }
        }

        private INativeModel GetNativeBridge()
        {
            // Returns the Android bridge whatever the runtime platform is.
            return new NativeBridgeAndroid();
        }

        #region Public
        public string Platform
        {
            get { return Model.Platform; }
        }

        public string BundleVersion
        {
            get { return Model.BundleVersion; }
        }

        public string BundleBuild
        {
            get { return Model.BundleBuild; }
        }

        #endregion
    }
}
