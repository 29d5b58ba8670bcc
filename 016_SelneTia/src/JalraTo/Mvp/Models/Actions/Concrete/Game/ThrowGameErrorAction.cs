/*
 * Passes a stored error, with the given callback attached through WithCallBack, to the screen
 * presenter at GameError priority.
 */
using System;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.Framework.Mvp.Models.Errors;

namespace SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Game
{
    public class ThrowGameErrorAction : AbstractAction, IPresenterDependentAction
    {
        private readonly Error _handledError;
        private readonly Action _callback;

        public ThrowGameErrorAction(Error handledError, Action callback)
        {
            _handledError = handledError;
            _callback = callback;
        }

        public IBaseScreenPresenter BaseScreenPresenter { protected get; set; }
        public override int Priority => ActionsPriorities.GameError;

        public override void InternalExecute()
        {
            // Unlike most of the actions here, nothing in this method calls Complete.
            BaseScreenPresenter.ThrowErrorFromAction(_handledError.WithCallBack(_callback), true);
        }
    }
}
