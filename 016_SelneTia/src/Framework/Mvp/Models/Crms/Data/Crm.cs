/*
 * Adapts a core CRM item into a live-ops item. The constructor pairs target actions with end
 * locations by position and sets IsValid to show whether the item can be used. It also keeps a
 * snapshot of the pairs, because SelectTargetAction cuts the working list down to one pair and
 * ResetTargetActions copies the snapshot back. Shown, Clicked and Closed set State and then call
 * the CRM item; for Clicked and Closed, the returned promise is handed to each promise-aware
 * target action as its Outcome.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Crm;
using SelneTia.Framework.Mvp.Models.LiveOps;
using SelneTia.Framework.Mvp.Models.LiveOps.DisplayActions;
using SelneTia.Framework.Mvp.Models.LiveOps.EndLocations;
using SelneTia.Framework.Mvp.Models.LiveOps.TargetActions;

namespace SelneTia.Framework.Mvp.Models.Crms.Data
{
    public class Crm : ILiveOpsItem
    {
        protected readonly ICrmItem CrmItem;

        [SuppressMessage("ReSharper", "EventNeverSubscribedTo.Local")]
        public event Action<ILiveOpsItem> OnTriggered = delegate { };

        /// <summary>
        /// Holds the pairs built at construction. SelectTargetAction never changes this list, so
        /// ResetTargetActions can rebuild the full list from it.
        /// </summary>
        private readonly List<TargetActionEndLocationTuple> _originalTargetActions = new List<TargetActionEndLocationTuple>();

        public Crm(ICrmItem crmItem, ILiveOpsDisplayAction displayAction, IEnumerable<ILiveOpsTargetAction> targetActions, IEnumerable<ILiveOpsEndLocation> endLocations)
        {
            CrmItem = crmItem;
            DisplayAction = displayAction;
            TargetActions = new List<TargetActionEndLocationTuple>();

            // IsValid needs a CRM item, a display action and at least one target action. If either
            // of the first two is null, the && chain skips building the pairs and TargetActions
            // stays empty. Otherwise both sequences are enumerated here, and ToList throws on a
            // null sequence.
            IsValid = CrmItem != null && DisplayAction != null && TryInitializeTargetActions(targetActions.ToList(), endLocations.ToList());
        }

        /// <summary>
        /// A single target action with its end location, which may be null.
        /// </summary>
        public Crm(ICrmItem crmItem, ILiveOpsDisplayAction displayAction, ILiveOpsTargetAction targetAction, ILiveOpsEndLocation endLocation)
            : this(crmItem, displayAction, new[] { targetAction }, new[] { endLocation })
        {
        }

        public ILiveOpsDisplayAction DisplayAction { get; private set; }

        public ILiveOpsTargetAction TargetAction
        {
            // Reads the first pair; after SelectTargetAction this is the selected pair.
            get { return TargetActions.FirstOrDefault().TargetAction; }
        }

        public ILiveOpsEndLocation EndLocation
        {
            // Once Closed has been called, no end location is reported, whatever pair comes first.
            get { return State == LiveOpsItemState.Closed ? null : TargetActions.FirstOrDefault().EndLocation; }
        }

        public LiveOpsItemState State { get; protected set; }

        public List<TargetActionEndLocationTuple> TargetActions { get; private set; }

        public bool IsValid { get; protected set; }

        private bool TryInitializeTargetActions(IList<ILiveOpsTargetAction> targetActions, IList<ILiveOpsEndLocation> endLocations)
        {
            if (!targetActions.Any())
            {
                return false;
            }

            for (int i = 0; i < targetActions.Count; i++)
            {
                // Pairs by index: surplus target actions get a null end location, and surplus end
                // locations are dropped. For example, three actions and one location give (a0,l0),
                // (a1,null), (a2,null).
                TargetActions.Add(new TargetActionEndLocationTuple
                                  {
                                      TargetAction = targetActions[i],
                                      EndLocation = i < endLocations.Count ? endLocations[i] : null
                                  });
            }

            _originalTargetActions.AddRange(TargetActions);

            // The list was empty before this loop and the loop ran at least once, so this returns
            // true.
            return TargetActions.Any();
        }

        protected void ResetTargetActions()
        {
            // Clearing first stops the snapshot from being appended after the pairs that are still
            // present, which would duplicate them.
            TargetActions.Clear();
            TargetActions.AddRange(_originalTargetActions);
        }

        #region Core Tech CRM

        public TimeSpan TimeLeft
        {
            get { return CrmItem.TimeLeft; }
        }

        public bool IsDefault
        {
            get { return CrmItem.IsDefault; }
        }

        public string OfferId
        {
            get { return CrmItem.OfferId; }
        }

        public void Shown()
        {
            // With no action given, the showing is attributed to the user.
            Shown(CrmAction.User);
        }

        public void Shown(CrmAction action)
        {
            State = LiveOpsItemState.Shown;
            CrmItem.Shown(action);
        }

        public void Clicked(IDictionary<string, string> data = null)
        {
            Clicked(data, CrmAction.User);
        }

        public void Clicked(IDictionary<string, string> data, CrmAction action)
        {
            // State is set before the core call, so it changes even if CrmItem.Clicked throws.
            State = LiveOpsItemState.Clicked;

            HandlePromiseTargetAction(CrmItem.Clicked(data, action));
        }

        /// <summary>
        /// Unlike Shown and Clicked, closing defaults to a system action.
        /// </summary>
        public void Closed(CrmAction crmAction = CrmAction.System)
        {
            State = LiveOpsItemState.Closed;

            HandlePromiseTargetAction(CrmItem.Closed(crmAction));
        }

        #endregion

        public void Triggered()
        {
            // OnTriggered starts with an empty delegate, so it can be raised without a null check.
            OnTriggered(this);
        }

        /// <summary>
        /// Keeps only the pair at index and returns the core target id for that same index. An
        /// index outside the current list throws from the List indexer before the list is changed.
        /// </summary>
        public int SelectTargetAction(int index)
        {
            var tuple = TargetActions[index];

            TargetActions.Clear();
            TargetActions.Add(tuple);

            return GetTargetActionIdByIndex(index);
        }

        private int GetTargetActionIdByIndex(int index)
        {
            var multiTargets = CrmItem.DeliveryMethod.Target as ICrmMultipleTarget;
            // If there is a single target, the index is ignored and that target's id is used. If
            // there are several, ElementAt picks the target at index and throws when there are too
            // few.
            var target = multiTargets == null ? CrmItem.DeliveryMethod.Target : multiTargets.Targets.ElementAt(index);
            return GetTargetActionId(target);
        }

        private static int GetTargetActionId(ICrmTarget target)
        {
            // A target without an id maps to -1.
            return target.TargetId == null ? -1 : target.TargetId.Value;
        }

        private void HandlePromiseTargetAction(IPromise outcome)
        {
            // OfType skips any action that does not implement ILiveOpsPromiseTargetAction, so only
            // promise-aware actions receive the outcome.
            var actions = TargetActions.Select(t => t.TargetAction).OfType<ILiveOpsPromiseTargetAction>();

            foreach (ILiveOpsPromiseTargetAction action in actions)
            {
                action.Outcome = outcome;
            }
        }
    }
}
