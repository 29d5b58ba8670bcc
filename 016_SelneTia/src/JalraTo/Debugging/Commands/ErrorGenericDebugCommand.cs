/*
 * Debug commands in the Errors group that log an error through Log.Error, raise
 * Error.GenericError, or raise it with a callback that enables restart on the application model.
 */
namespace SelneTia.JalraTo.Debugging.Commands
{
    using JalraTo.Mvp.Models.CashmanEventLogger;

    using SelneTia.CyleBex.Core.Logging;

    using Framework.Debugging;
    using Framework.Mvp.Models.Application.Impl;
    using Framework.Mvp.Models.Errors;
    using Framework.Mvp.Models.Errors.Impl;

    using Selderen.CommandHandlerSystem;

    public class ErrorGenericDebugCommand : DebugCommand
    {
        [CommandHandler(Group = "Errors", Description = "DebugLogError")]
        public void DebugLogError()
        {
            Log.Error(this, "An error to be caught by ErrorWatcher");
        }

        [CommandHandler(Group = "Errors", Description = "ThrowGenericError")]
        public void ThrowGenericError()
        {
            this.ThrowError(Error.GenericError);
        }

        [CommandHandler(Group = "Errors", Description = "ThrowGenericErrorWithRestart")]
        public void ThrowGenericErrorWithRestart()
        {
            // This callback calls EnableRestart(true) rather than RestartApplication, and it is
            // attached to the error itself through WithCallBack with the flag false, not passed to
            // ThrowError separately.
            this.ThrowError(Error.GenericError.WithCallBack(() => this.ApplicationModel.EnableRestart(true), false));
        }

        private ApplicationModel ApplicationModel { get { return this.Get<ApplicationModel>(); } }

        private ErrorModel ErrorModel { get { return this.Get<ErrorModel>(); } }

        protected IEventLogger EventLogger { get { return this.Get<IEventLogger>(); } }
    }
}
