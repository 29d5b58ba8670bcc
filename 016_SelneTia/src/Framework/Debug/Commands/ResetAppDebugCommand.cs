/*
 * Debug command that calls CloseCrm on CrmModel and then ScheduleRestart on ApplicationModel, in
 * that order.
 */
namespace SelneTia.Framework.Debug.Commands
{
    using Mvp.Models;
    using Mvp.Models.Application;
    using Selderen.CommandHandlerSystem;

    public class ResetAppDebugCommand : DebugBehaviour
    {
        [CommandHandler(Description = "Reset Application")]
        public void ResetApplication()
        {
            Locator.Get<CrmModel>().CloseCrm();
            Locator.Get<ApplicationModel>().ScheduleRestart();
        }
    }
}
