/*
 * Drives the album popup: either initialize handler stores the album in a bindable property and
 * refreshes the reward-collected flag, and OnEnterState refreshes it again after the base class
 * subscribes to the back key. OnEnterStateFinally then picks one route: the album tutorial if it
 * hasn't been seen, else the album-complete reward state if the model holds an auto-collected
 * reward to consume, else it re-enables the UI. The scroll position is read from and written to
 * the collectables model rather than stored here, and album assets are loaded lazily on first
 * request.
 */
using SelneTia.JalraTo.Data.Collectables.Albums;
using SelneTia.JalraTo.Data.Collectables.Payloads;
using SelneTia.JalraTo.Data.Collectables.Payloads.Impl;
using SelneTia.JalraTo.Mvp.Localization;
using SelneTia.JalraTo.Mvp.Models.Android;
using SelneTia.JalraTo.Mvp.Models.Collectables;
using SelneTia.JalraTo.Mvp.Models.Collectables.Impl;
using SelneTia.JalraTo.Mvp.Views.Collectables;
using SelneTia.JalraTo.StateMachine;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.Domains.Collectables;
using SelneTia.Framework.Mvp.Models.Assets.Bundle;
using System.Linq;

namespace SelneTia.JalraTo.Mvp.Presenters.Collectables
{
    public class AlbumPopupPresenter : BaseCollectablesPopupPresenter, 
        IInitializeStateHandler<IOpenCollectablesPayload>,
        IInitializeStateHandler<IAlbum>, IEnterStateFinallyHandler
    {
        /// <summary>
        /// Only ever set to true, by UpdateRewardCollectedState; nothing in this class sets it back
        /// to false.
        /// </summary>
        private readonly MutableBindableProperty<bool> _isAlbumRewardCollected = new MutableBindableProperty<bool>();
        private readonly MutableBindableProperty<IAlbum> _album = new MutableBindableProperty<IAlbum>();

        private IAlbumAssetCollection _albumAssetCollection;

        private bool _isAlbumCompleteAndRewardCollected;

        public bool IsTutorialComplete
        {
            get { return CollectablesModel.IsTutorialSeen(TutorialType.Album); }
        }
        
        public BindableProperty<bool> IsAlbumRewardCollected
        {
            get { return _isAlbumRewardCollected; }
        }

        public float LastAlbumScrollPosition
        {
            get { return CollectablesModel.LastAlbumScrollPosition; }
            set { CollectablesModel.LastAlbumScrollPosition = value; }
        }

        public BindableProperty<IAlbum> Album
        {
            get { return _album; }
        }

        private bool IsAlbumSet
        {
            get { return !(_album.Value == null); }
        }

        /// <summary>
        /// True when no auto-collected reward is waiting and every item in the album is owned; an
        /// album with one unowned item gives false even when no reward is pending.
        /// </summary>
        private bool IsAlbumCompleteAndRewardCollected
        {
            get
            {
                return !HasAlbumRewardToCollect &&
                       Album.Value.AllItems.All(item => item.UserHasItem);
            }
        }

        public bool HasAlbumRewardToCollect
        {
            // The IsAlbumSet check keeps a null album from reaching the model call and yields
            // false before initialization.
            get { return IsAlbumSet && CollectablesModel.HasAutoCollectedAlbumRewardToConsume(_album.Value); }
        }

        private ITutorialPayload TutorialPayload
        {
            get { return new TutorialPayload(TutorialType.Album, false, TranslationKeys.COLLECTABLES_ALBUM_TUTORIAL); }
        }

        public void OnInitializeState(IOpenCollectablesPayload payload)
        {
            _album.Value = payload.Album;
            UpdateRewardCollectedState();
        }

        public void OnInitializeState(IAlbum payload)
        {
            _album.Value = payload;
            UpdateRewardCollectedState();
        }

        /// <summary>
        /// The loaded collection is cached only inside the Then callback, so the call that starts
        /// loading returns null unless the promise resolves synchronously; later calls return the
        /// cached collection once it has been stored.
        /// </summary>
        public IAlbumAssetCollection GetAlbumAssetCollection()
        {
            if (_albumAssetCollection == null)
            {
                var loader = new AlbumViewConfigurationLoader(AssetModel, CollectablesModel);
                loader.LoadConfiguration(_album.Value, false, true)
                    .Then(config =>
                    {
                        var loadableCollection = new LoadableAlbumAssetCollection(AssetModel, config, false, true);
                        loadableCollection.LoadAssetCollection();
                        _albumAssetCollection = loadableCollection;
                    });
            }

            return _albumAssetCollection;
        }
        
        public void OnEnterStateFinally()
        {
            // The tutorial takes precedence: while it is unseen, no reward dispatch happens and
            // the UI is not re-enabled here.
            if (!IsTutorialComplete)
            {
                NavigateToTutorial();
            }
            else if (!CheckAlbumRewards())
            {
                ApplicationModel.EnableUI();
            }
        }

        private void NavigateToTutorial()
        {
            Dispatch(StateMachineEvents.Triggers.ToCollectablesTutorial, TutorialPayload);
        }

        public override void OnEnterState()
        {
            base.OnEnterState();
            UpdateRewardCollectedState();
        }

        private bool CheckAlbumRewards()
        {
            if (HasAlbumRewardToCollect)
            {
                Dispatch(StateMachineEvents.Triggers.ToCollectablesAlbumCompleteReward, _album.Value);
                return true;
            }
            return false;
        }

        private void UpdateRewardCollectedState()
        {
            if (IsAlbumCompleteAndRewardCollected)
            {
                _isAlbumRewardCollected.Value = true;
            }
        }
    }
}
