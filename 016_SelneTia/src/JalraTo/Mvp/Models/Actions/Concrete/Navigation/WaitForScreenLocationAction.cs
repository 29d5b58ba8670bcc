/*
 * Blocks its queue until the application flow model reports the lobby or the game screen. It
 * subscribes to the chosen screen flag as soon as its locator is set and records every change. It
 * completes and unsubscribes once the flag is true while it is executing, or at execute time if
 * the flag was already true.
 */
using SelneTia.Framework.Mvp;

namespace SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Navigation
{
    public sealed class WaitForScreenLocationAction : AbstractAction, ILocatorDependentAction
    {
        public enum Location { Lobby, Game }

        private readonly Location _targetLocation;

        private bool _isAtTargetLocation;
        private IModelLocator _locator;

        public WaitForScreenLocationAction(Location targetLocation)
        {
            _targetLocation = targetLocation;
        }

        public IModelLocator Locator
        {
            get
            {
                return _locator;
            }
            set
            {
                // Setting the locator subscribes at once, and AddListenerAndCallIt reports the
                // current value straight away, so the flag is known before execution starts.
                _locator = value;
                ManageSubscription(true);
            }
        }

        public override int Priority
        {
            get
            {
                // Fixed at the default priority; there is no way to configure it.
                return ActionsPriorities.Default;
            }
        }

        public override void InternalExecute()
        {
            // If the location is not reached yet, execution just returns and the change handler
            // completes the action later.
            if(_isAtTargetLocation)
            {
                Dispose();
            }
        }

        private void ManageSubscription(bool subscribe)
        {
            var flowModel = Locator.Get<IApplicationFlowModel>();
            var locationState = _targetLocation == Location.Game
                                    ? flowModel.IsGameScreen
                                    : flowModel.IsLobbyScreen;

            if(subscribe)
            {
                locationState.AddListenerAndCallIt(OnLocationStateChanged);
            }
            else
            {
                locationState.OnChange -= OnLocationStateChanged;
            }
        }

        private void OnLocationStateChanged(bool isAtTargetLocation)
        {
            // A change that arrives before execution is only recorded; InternalExecute acts on it.
            _isAtTargetLocation = isAtTargetLocation;

            if(_isAtTargetLocation && IsExecuting)
            {
                Dispose();
            }
        }

        /// <summary>
        /// Completes first, then unsubscribes. The flag is looked up again through Locator, so the
        /// locator must still be set at this point.
        /// </summary>
        private void Dispose()
        {
            Complete();
            ManageSubscription(false);
        }
    }
}
