/*
 * Reads private state of the action model and its priority queue through reflection to build
 * debugging views. Field handles are looked up once by name, and GetQueueFromModel gives the queue
 * that GetSuppressionValues inspects. Lock status is decoded from the model's disabled-flag mask.
 * Suppression values are turned into names through a table of the public static int fields of
 * ActionsPriorities, keyed by value and built on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SelneTia.JalraTo.Core;
using SelneTia.JalraTo.Mvp.Models.Actions;
using SelneTia.JalraTo.Mvp.Models.Actions.Queues;

namespace SelneTia.JalraTo.Actions
{
    /// <summary>
    /// Result of GetActionsModelLockedStatus; FlagsLockingQueue stays null unless Locked is true.
    /// </summary>
    public class ActionsModelLockStatus
    {
        public bool Locked;
        public List<string> FlagsLockingQueue;
    }

    public static class ActionsDebugUtil
    {
        /// <summary>
        /// These handles are found by private field name, so renaming any of those fields makes
        /// GetField return null and the matching getter throw on GetValue.
        /// </summary>
        private static readonly FieldInfo ActionsQueueField = typeof(ActionsModel).GetField("_actionsQueue",  BindingFlags.NonPublic |  BindingFlags.Instance);
        private static readonly FieldInfo CurrentActionField = typeof(PriorityActionQueue).GetField("_currentAction",  BindingFlags.NonPublic | BindingFlags.Instance);
        private static readonly FieldInfo ActionsField = typeof(PriorityActionQueue).GetField("ActionsQueue",  BindingFlags.NonPublic | BindingFlags.Instance);
        private static readonly FieldInfo ModelDisabledMask = typeof(ActionsModel).GetField("_actionsQueueDisabledBitMask", BindingFlags.NonPublic | BindingFlags.Instance);


        public static IAction GetCurrentActionFromQueue(IActionQueue actionsQueue)
        {
            // The argument must be a PriorityActionQueue, the type the field handle was taken
            // from, or GetValue throws.
            return (IAction)CurrentActionField.GetValue(actionsQueue);
        }
        public static IPriorityQueue<int, IAction> GetActionsFromQueue(IActionQueue actionsQueue)
        {
            return (IPriorityQueue<int, IAction>)ActionsField.GetValue(actionsQueue);
        }
        public static PriorityActionQueue GetQueueFromModel(ActionsModel actionsModel)
        {
            return (PriorityActionQueue)ActionsQueueField.GetValue(actionsModel);
        }
        public static ActionsModelLockStatus GetActionsModelLockedStatus(ActionsModel actionsModel)
        {
            // A nonzero Count on the mask is what marks the model as locked.
            ActionsQueueDisabledBitMask bitMask = (ActionsQueueDisabledBitMask)ModelDisabledMask.GetValue(actionsModel);
            ActionsModelLockStatus status = new ActionsModelLockStatus()
            {
                Locked = bitMask.Count() > 0
            };
            if (status.Locked)
            {
                status.FlagsLockingQueue = new List<string>();
                // Every flag value is tested against the mask, so the list holds the names of all
                // set flags, in the order Enum.GetValues returns them.
                foreach (var value in Enum.GetValues(typeof(ActionsQueueDisabledFlag)))
                {
                    ActionsQueueDisabledFlag flag = (ActionsQueueDisabledFlag)value;
                    if (bitMask.Has(flag))
                    {
                        status.FlagsLockingQueue.Add(flag.ToString());
                    }
                }
            }
            return status;
        }
        public static IEnumerable<string> GetSuppressionValues(ActionsModel actionsModel, bool allSuppressed, bool debugDumpValues = false)
        {
            PriorityActionQueue queue = GetQueueFromModel(actionsModel);
            int? suppressedPVal = queue.SuppressedPriority;
            InitializeLookup();

            // The dump lists every known priority name, highest value first, whether or not
            // anything is suppressed.
            if (debugDumpValues)
            {
                return _actionPriorityLookup.AsEnumerable().OrderBy(x => x.Key).Reverse().Select(x => x.Value);
            }

            if (!suppressedPVal.HasValue)
            {
                return new List<string>();
            }
            if (allSuppressed)
            {
                return GetAllActionPrioritiesLowerThan(suppressedPVal.Value);
            }
            // Otherwise only the suppressed priority's own name is returned, or the "Unknown
            // Priority Value: N" text when that value has no named field.
            string priorityName;
            TryGetActionsPriorityName(suppressedPVal.Value, out priorityName);
            return new string[] { priorityName };
        }
        private static IEnumerable<string> GetAllActionPrioritiesLowerThan(int suppressedPriorityValue)
        {
            string priorityName;
            if (TryGetActionsPriorityName(suppressedPriorityValue, out priorityName))
            {
                // Includes the suppressed value itself: with named values 10, 20 and 30 and a
                // suppressed value of 20, it yields the names for 20 then 10. An unnamed
                // suppressed value yields just the unknown-value text.
                return _actionPriorityLookup.Where(kvp => kvp.Key <= suppressedPriorityValue ).OrderBy(x => x.Key).Reverse().Select(x => x.Value);
            }
            return new string[]{ priorityName };
        }

        private static IDictionary<int, string> _actionPriorityLookup = null;
        private static void LoadActionsPriorities()
        {
            Type type = typeof(ActionsPriorities);
            BindingFlags bindingFlags = BindingFlags.Static | BindingFlags.Public;
            FieldInfo[] staticFields = type.GetFields(bindingFlags);
            // Keys are field values, so two fields with the same value make ToDictionary throw,
            // and a field that isn't an int fails the cast.
            _actionPriorityLookup = staticFields.ToDictionary(fieldInfo => (int)fieldInfo.GetValue(null), fieldInfo => fieldInfo.Name);
        }
        
        private static bool TryGetActionsPriorityName(int actionsPriorityValue, out string priorityName)
        {
            InitializeLookup();    
            if (_actionPriorityLookup.TryGetValue(actionsPriorityValue, out priorityName))
            {
                return true;
            }
            priorityName = $"Unknown Priority Value: {actionsPriorityValue}";
            return false;
        }

        /// <summary>
        /// Builds the table on the first call from either lookup path; later calls reuse it.
        /// </summary>
        private static void InitializeLookup()
        {
            if (_actionPriorityLookup == null)
            {
                LoadActionsPriorities();
            }
        }
        
        
    }
}
