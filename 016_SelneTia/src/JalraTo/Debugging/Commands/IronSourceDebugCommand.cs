/*
 * A single debug command that queues a NavigateToStateAction firing the AdsReward state machine
 * trigger with the argument "1000000", under the unique key "IronSourceRewardReceived".
 */
namespace SelneTia.JalraTo.Debugging.Commands
{
    using Framework.Debugging;

    using Mvp.Models.Actions;
    using Mvp.Models.Actions.Concrete.Navigation;

    using Selderen.CommandHandlerSystem;

    public class IronSourceDebugCommand : DebugCommand
    {
        [CommandHandler(Group = "IronSource", Description = "SendFayeAdsPush")]
        public void SendFayeAdsPush()
        {
            this.ActionsModel.AddActionUnique(
                new NavigateToStateAction(StateMachineEvents.Triggers.AdsReward, ActionsPriorities.Default, "1000000"),
                "IronSourceRewardReceived");
        }

        /// <summary>
        /// Fetches the model from _modelLocator directly rather than through Get.
        /// </summary>
        private IActionsModel ActionsModel { get { return this._modelLocator.Get<IActionsModel>(); } }
    }
}
