/*
 * Base class for the console commands. It holds a model locator that must be supplied through
 * SetModelLocator before any command runs. Get and GetCoreTechContext forward to that locator,
 * Name gives the runtime class name used as the log tag, and ThrowError posts errors to the error
 * model instead of throwing exceptions.
 */
using System;
using SelneTia.CyleBex.Context;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Errors;

namespace SelneTia.Framework.Debugging
{
    public class DebugCommand
    {
        /// <summary>
        /// Until SetModelLocator is called this field is null, so Get and GetCoreTechContext depend
        /// on that call having been made first.
        /// </summary>
        protected IModelLocator _modelLocator;

        public void SetModelLocator(IModelLocator modelLocator)
        {
            _modelLocator = modelLocator;
        }

        protected TModel Get<TModel>() where TModel : class, IModel
        {
            return _modelLocator.Get<TModel>();
        }

        protected ICoreTechContext GetCoreTechContext()
        {
            return _modelLocator.GetCoreTechContext();
        }

        protected String Name
        {
            // This is the name of the runtime subclass, for example "WalletModelDebugCommand", and
            // not "DebugCommand".
            get { return GetType().Name; }
        }

        protected void ThrowError(Error error)
        {
            // Posts the error to the error model; nothing is thrown, so the calling method carries
            // on after this call.
            Get<IErrorModel>().Post(error);
        }

        protected void ThrowError(Error error, Action callback)
        {
            // The same as the single-argument overload, but it also passes a callback along to the
            // error model.
            Get<IErrorModel>().Post(error, callback);
        }
    }
}
