/*
 * Prepares for and performs an application restart. Execution disables the actions queue with
 * LeftPermitActionsPresenter, resets Android key callbacks and flushes the current category's
 * listeners. It then either shows the ApplicationRestart error with Restart attached as its
 * callback, or calls Restart at once. Restart returns to the lobby when a game is open and
 * otherwise restarts the application.
 */
using System;
using SelneTia.JalraTo.Mvp.Models.Android;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Application;
using SelneTia.Framework.Mvp.Models.Errors;

namespace SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Lobby
{
    public class RestartApplicationAction : AbstractAction,
        IPresenterDependentAction,
        ILocatorDependentAction
    {
        private readonly bool _displayErrorMessage;
        private readonly int _priority;

        public RestartApplicationAction(bool displayErrorMessage = true, int? priority = null)
        {
            _displayErrorMessage = displayErrorMessage;
            // A null priority falls back to ReInit.
            _priority = priority ?? ActionsPriorities.ReInit;
        }

        public override int Priority => _priority;

        public IModelLocator Locator { protected get; set; }
        public IBaseScreenPresenter BaseScreenPresenter { protected get; set; }

        public override void InternalExecute()
        {
            Locator.Get<IActionsModel>().SetDisabledFlag(ActionsQueueDisabledFlag.LeftPermitActionsPresenter);
            Locator.Get<IAndroidModel>().ResetKeyPressedCallbacks();
            Locator.Get<ICashmanGameModel>().CurrentCategory.FlushListeners();

            if (_displayErrorMessage)
            {
                BaseScreenPresenter.ThrowErrorFromAction(Error.ApplicationRestart.WithCallBack(Restart), false);
            }
            else
            {
                Restart();
            }

            // Completes immediately in both cases. With an error message, Restart runs later, and
            // only when the error's callback is invoked.
            Complete();
        }

        private void Restart()
        {
            var gameModel = Locator.Get<ICashmanGameModel>();
            // Inside a game only the BackToLobby trigger is entered; the application restart
            // happens only when no game is open.
            if (gameModel.HasCurrentGame)
            {
                BaseScreenPresenter.EnterStateFromAction(StateMachineEvents.Triggers.BackToLobby);
            }
            else
            {
                var applicationModel = Locator.Get<IApplicationModel>();
                applicationModel.RestartApplication();
            }
        }

        public override string ToString()
        {
            return "[Restart Application Action]";
        }
    }
}
