/*
 * Starts the Faye component and reports an analytics event each time the component signals that it
 * is connected and subscribed. The component is found through the locator on first use and cached,
 * and Destroy removes the handler that Init added.
 */
using JetBrains.Annotations;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Integration.Faye;
using SelneTia.Framework.Mvp.Models.Analytics;
using SelneTia.Framework.Mvp.Models.Application;
using SelneTia.Framework.Mvp.Models.Messages;
using SelneTia.Framework.Mvp.Models.User;
using SelneTia.Framework.Utilities.DataRouting;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.Faye
{
    public class FayeModel : Model
    {
        public FayeModel(IModelLocator modelLocator, IDataRouter router, IErrorModel errorModel) : base(modelLocator, router, errorModel)
        {
        }

        private FayeComponent _fayeComponent;
        private bool _isConnectedAndSubscribed;

        /// <summary>
        /// The handler is attached before StartFaye, so a connection reported during start-up is
        /// not missed.
        /// </summary>
        protected override void Init()
        {
            FayeComponent.ConnectedAndSubscribed += OnConnectedAndSubscribed;
            FayeComponent.StartFaye();
        }

        protected override void Destroy()
        {
            FayeComponent.ConnectedAndSubscribed -= OnConnectedAndSubscribed;
        }

        private void LogFayeLoaded()
        {
            Locator.Get<IAnalyticsModel>().LogFayeLoaded();
        }

        /// <summary>
        /// Virtual so a subclass can supply its own component. The cache is used while it tests
        /// true.
        /// </summary>
        protected virtual FayeComponent FayeComponent => _fayeComponent ? _fayeComponent : _fayeComponent = Locator.GetCoreTechComponent<FayeComponent>();

        /// <summary>
        /// The flag is set and immediately cleared, so every event results in exactly one
        /// LogFayeLoaded call.
        /// </summary>
        private void OnConnectedAndSubscribed()
        {
            _isConnectedAndSubscribed = true;
            if (_isConnectedAndSubscribed)
            {
                _isConnectedAndSubscribed = false;
                LogFayeLoaded();
            }
        }
    }
}
