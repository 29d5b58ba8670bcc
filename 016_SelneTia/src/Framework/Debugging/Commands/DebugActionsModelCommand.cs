/*
 * Writes a snapshot of the actions model to the Unity console: first whether the model is locked
 * and by which flags, then any suppressed priorities, then a tree of the root queue. PrintQueue
 * and PrintAction call each other, so an action that is itself a queue has its contents listed
 * beneath it one tab deeper. The whole tree is collected in one StringBuilder and logged once.
 */
using System.Linq;
using System.Text;
using UnityEngine;
using SelneTia.Framework.Debugging;
using Selderen.CommandHandlerSystem;
using SelneTia.JalraTo.Mvp.Models.Actions;
using SelneTia.JalraTo.Mvp.Models.Actions.Queues;
using SelneTia.JalraTo.Actions;

namespace Framework.Debugging.Commands
{
    public class DebugActionsModelCommand : DebugCommand
    {
        [CommandHandler(Group = "Logging", Description = "Debug Actions Model")]
        public void DebugActionsModel()
        {
            var model = Get<ActionsModel>();
            var rootQueue = ActionsDebugUtil.GetQueueFromModel(model);

            DrawStatus(model);
            PrintSupressions(model);

            var outputBuilder = new StringBuilder();
            // Depth 0 gives top-level actions no indent.
            PrintQueue(rootQueue, 0, outputBuilder);

            UnityEngine.Debug.Log(outputBuilder.ToString());
        }

        private void DrawStatus(ActionsModel actionsModel)
        {
            var modelStatus = ActionsDebugUtil.GetActionsModelLockedStatus(actionsModel);

            if (modelStatus.Locked)
            {
                UnityEngine.Debug.Log(string.Format("Actions Model is locked by {0} flags: {1}", 
                    modelStatus.FlagsLockingQueue.Count,
                    string.Join(", ", modelStatus.FlagsLockingQueue.ToArray())));
            }
            else
            {
                UnityEngine.Debug.Log("Actions Model is idle");
            }
        }

        private void PrintSupressions(ActionsModel actionsModel)
        {
            var supressions = ActionsDebugUtil.GetSuppressionValues(actionsModel, true, false);

            // Nothing is logged when the sequence is empty, so a model with no suppressions prints
            // only its status line and the tree.
            if (supressions.Count() > 0)
            {
               UnityEngine.Debug.Log("Surpressed priorities: " + string.Join(", ", supressions.ToArray()));
            }
        }

        private void PrintQueue(IActionQueue queue, int queueDepth, StringBuilder stringBuilder)
        {
            // The current action, if there is one, is listed before the queued ones. For the
            // queued collection only each pair's Value is printed, in the order the collection
            // enumerates.
            var currentAction = ActionsDebugUtil.GetCurrentActionFromQueue(queue);

            if (currentAction != null)
            {
                PrintAction(currentAction, queueDepth, stringBuilder, "current: ");
            }

            var actionsQueue = ActionsDebugUtil.GetActionsFromQueue(queue);

            foreach (var kvp in actionsQueue)
            {
                PrintAction(kvp.Value, queueDepth, stringBuilder, "queued: ");
            }
        }

        private void PrintAction(IAction action, int queueDepth, StringBuilder stringBuilder, string prefix)
        {
            var actionIndentString = new StringBuilder();

            var indent = queueDepth;
            // Post-decrement runs the body exactly queueDepth times: depth 2 gives two tabs, then
            // "queued: ", then the action's ToString.
            while (indent-- > 0)
            {
                actionIndentString.Append("\t");
            }

            actionIndentString.Append(prefix);
            actionIndentString.Append(action.ToString());

            stringBuilder.AppendLine(actionIndentString.ToString());

            // Drill down nested queues
            if (action is IActionQueue)
            {
                PrintQueue((IActionQueue)action, queueDepth + 1, stringBuilder);
            }
        }
    }
}
