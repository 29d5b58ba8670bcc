/*
 * Backs the collectables home screen buttons for one album: either initialize handler stores the
 * album, shows its duplicates balance and listens to the trading-feature flag, which sets the
 * trade button state and, while trading is on, whether the album can afford a trade. The box
 * inventory, trade and info actions each first check that a current album exists and post the
 * season-end error instead of navigating when it doesn't.
 */
using SelneTia.JalraTo.Mvp.Models.Collectables;
using SelneTia.JalraTo.Mvp.Models.Notifications;
using SelneTia.JalraTo.Mvp.Models.Notifications.Impl;
using SelneTia.JalraTo.Mvp.Views.Collectables;
using SelneTia.JalraTo.StateMachine;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.Domains.Collectables;
using SelneTia.JalraTo.Data.Collectables.Payloads;
using SelneTia.JalraTo.DataStrutures;
using SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Common.Collectables;
using SelneTia.JalraTo.Mvp.Models.Collectables.Impl;
using SelneTia.Framework.Mvp.Models.Assets.Bundle;
using SelneTia.Framework.Mvp.Models.Errors;

namespace SelneTia.JalraTo.Mvp.Presenters.Collectables
{
    public class CollectablesHomeScreenButtonsPresenter : PresenterBehaviour<ICollectablesHomeScreenButtonsView>, 
        IInitializeStateHandler<IOpenCollectablesPayload>, IInitializeStateHandler<IAlbum>
    {        
        private ICashmanCollectablesModel CollectablesModel
        {
            get { return Locator.Get<ICashmanCollectablesModel>(); }
        }
        
        private int _duplicatePoints;
        private bool _isTradingFeatureEnabled;
        
        private IEnterStateHandler _enterStateHandlerImplementation;

        private IAlbum Album
        {
            get { return _album; }
        }

        private IAlbum _album;

        /// <summary>
        /// Reads the balance from the album each time it is accessed.
        /// </summary>
        private long DuplicatePoints => Album.DuplicatesBalance;

        public bool IsTutorialComplete
        {
            get { return CollectablesModel.IsTutorialSeen(TutorialType.Album); }
        }

        /// <summary>
        /// Removes the trade-state listener added in InitializeFinally; the presenter stays
        /// subscribed until it is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            CollectablesModel.IsTradingFeatureEnabled.OnChange -= OnChangeTradeState;
        }

        public void NavigateToAvailableBoxes()
        {
            if (!CollectablesModel.HasCurrentAlbum)
            {
                ErrorModel.Post(CollectablesErrorModel.SeasonEndError);
                return;
            }
            Dispatch(StateMachineEvents.Triggers.ToCollectablesBoxInventory, Album);
        }

        /// <summary>
        /// The argument is ignored; the handler rereads the model's current flag and updates trade
        /// availability only while trading is enabled.
        /// </summary>
        private void OnChangeTradeState(bool tradeState)
        {
            View.SetTradeButtonState(CollectablesModel.IsTradingFeatureEnabled.Value);
            if (CollectablesModel.IsTradingFeatureEnabled.Value)
            {
                View.SetTradeAvailability(Album.CanAffordTrade);
            }
        }

        public void NavigateToTrade()
        {
            if (!CollectablesModel.HasCurrentAlbum)
            {
                ErrorModel.Post(CollectablesErrorModel.SeasonEndError);
                return;
            }
            
            // When the album can't afford a trade, no navigation happens and the view shows a
            // tooltip with the album's minimum trade price.
            if (Album.CanAffordTrade)
            {
                Dispatch(StateMachineEvents.Triggers.ToCollectablesDuplicatesTrade, Album);
            }
            else
            {
                View.ShowTradeTooltip(Album.MinTradePrice);
            }
        }
        
        public void NavigateToInfo()
        {
            if (!CollectablesModel.HasCurrentAlbum)
            {
                ErrorModel.Post(CollectablesErrorModel.SeasonEndError);
                return;
            }
            
            // The info state gets a null payload; unlike the other two actions it carries no
            // album.
            Dispatch(StateMachineEvents.Triggers.ToCollectablesInfo, null);
        }
        
        public void OnInitializeState(IOpenCollectablesPayload payload)
        {
            _album = payload.Album;
            
            InitializeFinally();
        }

        public void OnInitializeState(IAlbum payload)
        {
            _album = payload;
            
            InitializeFinally();
        }
        
        private void InitializeFinally()
        {
            View.SetDuplicateAmount(DuplicatePoints);
            // AddListenerAndCallIt also runs the handler at once, so the trade button reflects the
            // current flag without waiting for a change.
            CollectablesModel.IsTradingFeatureEnabled.AddListenerAndCallIt(OnChangeTradeState);
        }
    }
}
