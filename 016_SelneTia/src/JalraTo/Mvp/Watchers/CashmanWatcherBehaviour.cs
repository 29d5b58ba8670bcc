/*
 * A base for watchers that calls Initialize each time the component is enabled and Dispose each
 * time it is disabled, so subclasses subscribe and unsubscribe in step with the enabled state.
 */
#region

using SelneTia.JalraTo.Mvp.Models.Actions;
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Context;

#endregion

namespace SelneTia.JalraTo.Mvp.Watchers
{
    public class CashmanWatcherBehaviour : PresenterBehaviour, IWatcher
    {
        protected IActionsModel ActionsModel
        {
            // Fetched from the locator on every access, not cached.
            get { return Locator.Get<IActionsModel>(); }
        }

        protected ICoreTechContext GetCoreTechContext()
        {
            return Locator.GetCoreTechContext();
        }

        protected void OnEnable()
        {
            Initialize();
        }

        protected void OnDisable()
        {
            Dispose();
        }

        protected virtual void Initialize()
        {
        }

        protected virtual void Dispose()
        {
        }
    }
}
