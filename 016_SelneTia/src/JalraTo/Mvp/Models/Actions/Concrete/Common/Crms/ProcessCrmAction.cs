/*
 * Builds a sub-queue that finishes a CRM once it is shown. First it waits for each reward
 * animation not yet seen, then it applies the CRM's content, then it navigates according to the
 * player's response. OnCrmClicked and OnCrmClosed record that response, and CreateActions copies
 * the recorded state into the actions it creates. Setting Locator resolves the CRM model and
 * subscribes to reward-animation completions. That subscription is removed when the action
 * completes or is cancelled.
 */
using System.Collections.Generic;
using System.Linq;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Data.Crms.RewardAnimations;
using SelneTia.JalraTo.Mvp.Models.Crms;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Crms.Data;

namespace SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Common.Crms
{
    class ProcessCrmAction : AbstractActionsCreatingActionsQueue
    {
        private readonly Crm _crm;
        /// <summary>
        /// Animations reported before the wait actions are created; they are subtracted so no wait
        /// is added for them.
        /// </summary>
        private readonly List<CrmRewardAnimationType> _completedAnimations = new List<CrmRewardAnimationType>();

        private ICashmanCrmModel _crmModel;
        private bool _crmDismissed;
        
        private GenericCrmClickedPayload _clickedPayload;
        private IList<CrmRewardAnimationType> _remainingRewardAnimations;

        public ProcessCrmAction(Crm crm)
            : base("ProcessCrmFlowQueue", ActionsPriorities.Default)
        {
            _crm = crm;
        }
        
        public override IModelLocator Locator
        {
            set
            {
                // The base setter runs first because the next line reads Locator back.
                base.Locator = value;
                _crmModel = Locator.Get<ICashmanCrmModel>();
                AddRewardAnimationSubsciptions();
            }
        }

        protected override void CreateActions()
        {
            CreateWaitForAnimationsActions();
            
            CreateProcessCrmRewardsAction();

            CreateNavigationActions();
        }

        public void OnCrmClicked(GenericCrmClickedPayload clickedPayload)
        {
            // A payload for another CRM is logged but still stored.
            if (clickedPayload.Crm != _crm)
            {
                SelneTia.CyleBex.Core.Logging.Log.Error(this, "Received Clicked Payload for incorrect Crm");
            }
            
            _clickedPayload = clickedPayload;
        }

        public void OnCrmClosed()
        {
            _crmDismissed = true;
        }

        private void AddRewardAnimationSubsciptions()
        {
            _crmModel.OnCrmRewardAnimationComplete +=  OnCrmRewardAnimationComplete;
            OnCompleted += RemoveRewardAnimationSubscriptions;
            OnCancelled += RemoveRewardAnimationSubscriptions;
        }

        private void RemoveRewardAnimationSubscriptions(IAction action)
        {
            _crmModel.OnCrmRewardAnimationComplete -= OnCrmRewardAnimationComplete;
        }

        private void OnCrmRewardAnimationComplete(CrmRewardAnimationType rewardType)
        {
            _completedAnimations.Add(rewardType);
        }

        private void CreateWaitForAnimationsActions()
        {
            // A dismissed CRM gets no wait actions.
            if (_crmDismissed)  
                return;
            
            _remainingRewardAnimations = GetRemainingRewardAnimations();

            foreach (var rewardType in _remainingRewardAnimations)
            {
                AddAction(new WaitForCrmRewardAnimationCompletedAction(rewardType));
            }
        }

        private IList<CrmRewardAnimationType> GetRemainingRewardAnimations()
        {
            // Except removes completed types and duplicates, e.g. types [A, B] with [A] already
            // completed leave only B to wait for.
            return CrmRewardAnimationLibrary.GetRewardTypesFromCrm(_crm).Except(_completedAnimations).ToList();
        }

        private void CreateProcessCrmRewardsAction()
        {
            AddAction(new ProcessCrmContentAction(_crm, _crmDismissed));            
        }

        private void CreateNavigationActions()
        {
            // The payload stays null if no click was recorded before the actions are created.
            AddAction(new ProcessNavigationFromCrmAction(_crm, _clickedPayload, _crmDismissed));
        }
        
        public override string ToString()
        {
            return string.Format("[Process Crm Action offerId={0}]", _crm.OfferId);
        }
    }
}
