/*
 * Turns hardware key presses into Android back, menu and home events. Initialize hooks Update to
 * the model locator's per-tick OnUpdate, and each tick checks that hardware input is enabled
 * before polling keys. Dispose unhooks it and, like Reset, drops every subscriber.
 */
using System;

using SelneTia.JalraTo.Mvp.Models.Application;

using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Errors;
using SelneTia.CyleBex.Core.Logging;

using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Android
{
    public class AndroidModel : Model, IAndroidModel
    {
        #region Events

        /// <summary>
        /// Raised from Update: Escape maps to back, Menu to menu and Home to home.
        /// </summary>
        public event Action AndroidMenuKeyPressed;

        public event Action AndroidHomeKeyPressed;

        public event Action AndroidBackKeyPressed;

        #endregion Events

        #region Properties

        private ICashmanApplicationModel ApplicationModel { get { return Get<ICashmanApplicationModel>(); } }

        private IErrorModel ErrorModel { get { return Get<IErrorModel>(); } }

        #endregion Properties

        #region Methods

        protected override void Initialize()
        {
            ModelLocator.OnUpdate += Update;
        }

        protected override void Dispose()
        {
            ModelLocator.OnUpdate -= Update;
            AndroidMenuKeyPressed = null;
            AndroidHomeKeyPressed = null;
            AndroidBackKeyPressed = null;
        }

        public bool IsHardwareInputEnabled
        {
            get
            {
                // Enabled only when ErrorModel.Any() is false, neither an error nor a network-loss
                // display is showing, and the application model allows input; any one of these
                // blocks all three keys.
                return !ErrorModel.Any()
                    && !ErrorModel.IsDisplayingError.Value
                    && !ErrorModel.IsDisplayingNetworkLoss.Value
                    && ApplicationModel.InputEnabled.Value;
            }
        }

        protected virtual void OnBackButtonPressed()
        {
            // The null check skips raising the event when nobody has subscribed.
            if (AndroidBackKeyPressed != null)
            {
                AndroidBackKeyPressed();
            }
        }

        protected virtual void OnMenuButtonPressed()
        {
            if (AndroidMenuKeyPressed != null)
            {
                AndroidMenuKeyPressed();
            }
        }

        protected virtual void OnHomeButtonPressed()
        {
            if (AndroidHomeKeyPressed != null)
            {
                AndroidHomeKeyPressed();
            }
        }

        #endregion Methods

        /// <summary>
        /// Logs the current stack trace and clears subscribers, but unlike Dispose leaves the
        /// Update hook in place, so keys are still polled.
        /// </summary>
        public override void Reset()
        {
            Log.Debug(this, "Reset > stack:{0}", UnityEngine.StackTraceUtility.ExtractStackTrace());

            ResetKeyPressedCallbacks();
        }

        public void ResetKeyPressedCallbacks()
        {
            AndroidBackKeyPressed = null;
            AndroidMenuKeyPressed = null;
            AndroidHomeKeyPressed = null;
        }

        #region Input

        private void Update()
        {
            // At most one event per tick: when keys are pressed in the same frame, the else-if
            // chain gives Escape precedence over Menu, and Menu over Home.
            if (IsHardwareInputEnabled)
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    OnBackButtonPressed();
                }
                else if (Input.GetKeyDown(KeyCode.Menu))
                {
                    OnMenuButtonPressed();
                }
                else if (Input.GetKeyDown(KeyCode.Home))
                {
                    OnHomeButtonPressed();
                }
            }
        }

        #endregion
    }
}
