using SelneTia.Framework.Mvp.Models.Application;
using SelneTia.Framework.Mvp.Models.Messages;

namespace SelneTia.Framework.Debug.Commands
{
    /// <summary>
    ///     Command for sending the generic error.
    /// </summary>
    public class ErrorGenericDebugCommand : DebugBehaviour
    {
        private ApplicationModel ApplicationModel
        {
            get { return Locator.Get<ApplicationModel>(); }
        }

        private ErrorModel ErrorModel
        {
            get { return Locator.Get<ErrorModel>(); }
        }

        /// <summary>
        ///     Triggers the generic error state to fire.
        /// </summary>
        [Selderen.CommandHandlerSystem.CommandHandler(Description = "ThrowGenericError")]
        public void ThrowGenericError()
        {
            // Posts the generic error with no callback, so closing it does nothing further.
            ErrorModel.Post(Error.GenericError);
        }

        /// <summary>
        ///     Triggers the generic error state with restart after closing to fire.
        /// </summary>
        [Selderen.CommandHandlerSystem.CommandHandler(Description = "ThrowGenericErrorWithRestart")]
        public void ThrowGenericErrorWithRestart()
        {
            // Closing this error calls RestartApplication, which tests the restart path.
            ErrorModel.Post(Error.GenericError.WithCallBack(ApplicationModel.RestartApplication));
        }
    }
}
