/*
 * Debug command that restarts the application. It first closes the CRM currently held by the CRM
 * model, if there is one, then queues a RestartApplicationAction on the actions model.
 */
using SelneTia.JalraTo.Debugging.Commands;
using SelneTia.JalraTo.Mvp.Models.Actions;
using SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Lobby;
using SelneTia.JalraTo.Mvp.Models.Crms;
using SelneTia.Framework.Debugging;

namespace SelneTia.JalraTo.Debugging.Commands
{
    using Selderen.CommandHandlerSystem;

    using UnityEngine;

    public class ResetAppDebugCommand : DebugCommand
    {
        #region Instance

        /// <summary>
        /// Resolved through Get on every access, so the check and the close each fetch the model
        /// again.
        /// </summary>
        private ICashmanCrmModel CrmModel
        {
            get { return Get<ICashmanCrmModel>(); }
        }

        [CommandHandler(Group = "Application", Description = "Reset Application")]
        public void ResetApplication()
        {
            if (CrmModel.Crm.Value != null)
            {
                CrmModel.CloseCrm(CrmModel.Crm.Value);
            }

            // Queued after the close, so the restart is requested only once any open CRM has been
            // told to close.
            Get<ActionsModel>().AddAction(
                new RestartApplicationAction(
                    true,
                    null));
        }

        #endregion
    }
}
