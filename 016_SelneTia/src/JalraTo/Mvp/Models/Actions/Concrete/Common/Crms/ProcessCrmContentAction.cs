/*
 * Applies each target action of a CRM in one pass and then completes. Allocated-item targets
 * unlock their games unless the CRM was dismissed and uses a multiple-choice display. Coin and URL
 * targets run only when the CRM was not dismissed, resyncing the wallet's displayed balance or
 * opening the URL. Locator must be set before execution.
 */
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp.Models.Game;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Crms.Data;
using SelneTia.Framework.Mvp.Models.Game;
using SelneTia.Framework.Mvp.Models.LiveOps.DisplayActions;
using SelneTia.Framework.Mvp.Models.LiveOps.TargetActions;
using SelneTia.Framework.Mvp.Models.Wallet;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Common.Crms
{
    class ProcessCrmContentAction : AbstractAction, ILocatorDependentAction
    {
        private readonly Crm _crm;
        private readonly bool _crmDismissed;

        /// <summary>
        /// True only for a dismissed CRM whose display action is multiple choice.
        /// </summary>
        private bool IsDismissedMultiTargetCrm
        {
            get { return _crmDismissed && _crm.DisplayAction.Is<ILiveOpsMultipleChoiceDisplayAction>(); }
        }    
        
        public ProcessCrmContentAction(Crm crm, bool crmDismissed)
        {            
            _crm = crm;
            _crmDismissed = crmDismissed;
        }

        public override int Priority { get { return ActionsPriorities.Default; } }
        public IModelLocator Locator { get; set; }
        
        public override void InternalExecute()
        {
            ProcessCrmTargets();
            
            Complete();
        }

        private void ProcessCrmTargets()
        {
            foreach (var targetActionEndLocationTuple in _crm.TargetActions)
            {
                ProcessCrmTarget(targetActionEndLocationTuple);
            }
        }

        private void ProcessCrmTarget(TargetActionEndLocationTuple targetActionEndLocationTuple)
        {
            var targetAction = targetActionEndLocationTuple.TargetAction;

            if (targetAction.Is<ILiveOpsAllocatedItemTargetAction>())
            {
                // A dismissed multiple-choice CRM unlocks none of its games, while a dismissed CRM
                // of any other display type still unlocks them.
                if (_crmDismissed && IsDismissedMultiTargetCrm)
                    return;
                
                var allocatedItemTargetAction = targetAction as ILiveOpsAllocatedItemTargetAction;
                AllocateItems(allocatedItemTargetAction);
            }
            else if (!_crmDismissed)
            {
                if (targetAction.Is<ILiveOpsCoinsTargetAction>())
                {
                    Locator.Get<IWalletModel>().SynchronizeDisplayBalance();
                }
                else if (targetAction.Is<ILiveOpsUrlTargetAction>())
                {
                    var urlTargetAction = targetAction as ILiveOpsUrlTargetAction;
                    // Application.OpenURL hands the URL to the platform, which opens it outside
                    // the game.
                    UnityEngine.Application.OpenURL(urlTargetAction.Url);
                }
            }
        }
        
        private void AllocateItems(ILiveOpsAllocatedItemTargetAction allocatedItemTargetAction)
        {
            if (allocatedItemTargetAction == null)
            {
                return;
            }
            
            var gameModel = Locator.Get<IGameModel>();

            // Every game listed on the target is unlocked through the game model.
            foreach (var game in allocatedItemTargetAction.Games)
            {
                gameModel.UnlockGame(game);
            }
        }
        
        public override string ToString()
        {
            return string.Format("[Process Crm Content Action offerId={0}]", _crm.OfferId);
        }
    }
}
