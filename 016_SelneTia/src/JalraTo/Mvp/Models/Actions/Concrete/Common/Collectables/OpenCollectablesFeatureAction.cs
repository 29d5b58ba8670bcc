/*
 * Navigates to the collectables state through the NavigateToStateAction base, but first checks the
 * collectables data. If the initial response has arrived and there is no current album, it posts a
 * season-end error, and the error's callback completes the action instead of navigating. Locator
 * must be set before execution.
 */
using SelneTia.JalraTo.Data.Collectables.Payloads;
using SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Navigation;
using SelneTia.JalraTo.Mvp.Models.Collectables;
using SelneTia.JalraTo.Mvp.Models.Message;
using SelneTia.Framework.Mvp;

namespace SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Common.Collectables
{
    public class OpenCollectablesFeatureAction : NavigateToStateAction, ILocatorDependentAction
    {
        public OpenCollectablesFeatureAction(CollectablesViewLocation openLocation, int priority) 
            : base(StateMachineEvents.Triggers.ToCollectables, priority, openLocation) 
        {}

        private ICashmanCollectablesModel CollectablesModel
        {
            get { return Locator.Get<ICashmanCollectablesModel>(); }
        }
        
        private ICashmanErrorModel ErrorModel
        {
            get { return Locator.Get<ICashmanErrorModel>(); }
        }
        
        public override void InternalExecute()
        {
            // While the initial response is still pending, navigation proceeds even without a
            // current album.
            if (!CollectablesModel.HasCurrentAlbum && CollectablesModel.IsInitialCollectablesResponseReceived)
            {
                ErrorModel.Post(CollectablesErrorModel.SeasonEndError.WithCallBack(Complete));
            }
            else
            {
                base.InternalExecute();
            }
        }

        public IModelLocator Locator { private get; set; }
    }
}
