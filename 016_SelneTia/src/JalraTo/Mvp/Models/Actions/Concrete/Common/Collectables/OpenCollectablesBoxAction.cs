/*
 * Opens a collectables box on the collectables screen when the action queue runs it. The box is
 * given either as album and tier objects or as their ids; from ids, the tier object is looked up
 * in the current album only at execution. BaseScreenPresenter and Locator must be set before
 * InternalExecute, since both are dereferenced there. Execution navigates when the stored album is
 * the current one. It posts a season-end error when collectables data has arrived but that album
 * is not current, and otherwise just finishes.
 */
using System;
using System.Linq;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Data.Collectables.Payloads;
using SelneTia.JalraTo.Mvp.Models.Analytics;
using SelneTia.JalraTo.Mvp.Models.Collectables;
using SelneTia.JalraTo.Mvp.Models.Message;
using SelneTia.Framework.Mvp;

namespace SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Common.Collectables
{
    public class OpenCollectablesBoxAction : AbstractAction, IPresenterDependentAction, ILocatorDependentAction
    {
        private readonly Action _onBoxTransitionComplete;
        private readonly int _priority;
        private readonly int _albumId;
        private readonly int _boxTierId;
        /// <summary>
        /// Not readonly because the id constructor leaves it null and InternalExecute fills it from
        /// _boxTierId.
        /// </summary>
        private SelneTia.CyleBex.Domains.Collectables.IBoxTier _boxTier;
        private readonly CollectablesOpenBoxLocationType _location;
        
        private IBaseScreenPresenter _baseScreenPresenter;
        private IModelLocator _locator;
        
        public OpenCollectablesBoxAction(SelneTia.CyleBex.Domains.Collectables.IAlbum album, SelneTia.CyleBex.Domains.Collectables.IBoxTier boxTier, CollectablesOpenBoxLocationType location, int priority, Action onBoxTransitionComplete = null)
        {
            _location = location;
            _onBoxTransitionComplete = onBoxTransitionComplete;
            _priority = priority;
            _albumId = album.Id;
            _boxTier = boxTier;
        }

        public OpenCollectablesBoxAction(int albumId, int boxTierId, CollectablesOpenBoxLocationType location, int priority, Action onBoxTransitionComplete = null)
        {
            _location = location;
            _onBoxTransitionComplete = onBoxTransitionComplete;
            _priority = priority;
            _albumId = albumId;
            _boxTierId = boxTierId;
        }

        public IBaseScreenPresenter BaseScreenPresenter
        {
            set { _baseScreenPresenter = value; }
        }

        public IModelLocator Locator
        {
            set { _locator = value; }
        }

        private ICashmanCollectablesModel CollectablesModel
        {
            get { return _locator.Get<ICashmanCollectablesModel>(); }
        }

        private SelneTia.CyleBex.Domains.Collectables.IAlbum CurrentAlbum
        {
            get { return CollectablesModel.CurrentAlbum.Value; }
        }
        
        private ICashmanErrorModel ErrorModel { get { return _locator.Get<ICashmanErrorModel>(); } }
    
        public override int Priority
        {
            // A negative priority falls back to the in-game collectables priority, e.g. -1 yields
            // ActionsPriorities.InGameCollectablesAction while 3 stays 3.
            get { return _priority < 0 ? ActionsPriorities.InGameCollectablesAction : _priority; }
        }

        public override void InternalExecute()
        {
            // The album is matched by id, so an album object from the first constructor counts
            // only if its id equals the current album's.
            if (CollectablesModel.HasCurrentAlbum && CurrentAlbum.Id == _albumId)
            {
                if (_boxTier == null)
                {
                    // FirstOrDefault leaves the tier null when no tier has that id, and the null
                    // tier then goes into the payload.
                    _boxTier = CurrentAlbum.BoxTiers.FirstOrDefault(a => a.Id == _boxTierId);
                }

                _baseScreenPresenter.EnterStateFromAction(StateMachineEvents.Triggers.ToCollectables,
                    new OpenBoxPayload(CurrentAlbum, _boxTier, _location));
                
                _onBoxTransitionComplete.Call();
                Complete();   
            }
            else if (CollectablesModel.IsInitialCollectablesResponseReceived)
            {
                // Here the transition callback is not called, and completion waits until the
                // error's callback runs.
                ErrorModel.Post(CollectablesErrorModel.SeasonEndError.WithCallBack(Complete));
            }
            else
            {
                // No collectables response yet: the callback runs and the action finishes without
                // navigating.
                _onBoxTransitionComplete.Call();
                Complete();
            }
        }
    }
}
