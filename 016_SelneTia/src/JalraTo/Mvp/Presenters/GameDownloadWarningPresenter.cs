/*
 * Holds the game payload for the warning view and lets the player go on to the game or go back.
 * The state machine's initialize call stores the payload and raises OnLoaded, and only after that
 * can GameDisplayName be read. Continuing dispatches the same payload with the game trigger or the
 * iframe-game trigger, chosen by the game's display mode.
 */
using System;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Games;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.StateMachine;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public class GameDownloadWarningPresenter : PresenterBehaviour, IInitializeStateHandler <CurrentGamePayload>
    {
        public event Action OnLoaded;

        public string GameDisplayName {
            get
            {
                return _currentGamePayload.GameConfiguration.DisplayName;
            }
            
        }

        private CurrentGamePayload _currentGamePayload;

        public void OnInitializeState(CurrentGamePayload game)
        {
            _currentGamePayload = game;
            ExecuteAction(OnLoaded);
        }

        public void OnCancel()
		{
			this.Back<StateMachineEvents.Triggers>();
		}

		public void OnContinue()
		{
            Dispatch(GetGamePreloaderTrigger(),_currentGamePayload);
		}

        private StateMachineEvents.Triggers GetGamePreloaderTrigger()
        {
            // Only the Iframe display mode picks the iframe trigger; every other mode goes to the
            // regular game trigger.
            return _currentGamePayload.GameConfiguration.DisplayMode != GameDisplayMode.Iframe
                ? StateMachineEvents.Triggers.ToGame
                : StateMachineEvents.Triggers.ToIframeGame;
        }
    }
}
