/*
 * Presents a single set tile. InitWithSet stores the set, resolves its parent album, and routes
 * both the set's Updated event and the album's ItemStatusesUpdated event into SetContentChanged so
 * the view can redraw. OnDestroy removes those same subscriptions, and OpenItemsViewWithSet moves
 * to the set preloader state.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Data.Collectables.Payloads;
using SelneTia.JalraTo.Data.Collectables.Payloads.Impl;
using SelneTia.JalraTo.Mvp.Models.Collectables;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Domains.Collectables;
using Album = SelneTia.CyleBex.Domains.Collectables.Impl.Album;
using ISet = SelneTia.CyleBex.Domains.Collectables.ISet;

namespace SelneTia.JalraTo.Mvp.Presenters.Collectables.Sets {
    public class SetItemPresenter : BaseCollectablesPresenter {
        public event Action SetContentChanged;

        private ISet _set;
        private IAlbum _album;

        public ISet Set {
            get { return _set; }
        }

        /// <summary>
        /// A new payload is built on each read, carrying the set held at that moment.
        /// </summary>
        private ISetPreloaderPayload PreloaderPayload {
            get { return new SetPreloaderPayload(_set, true); }
        }

        public void InitWithSet(ISet set) {
            _set = set;
            _set.Updated += OnSetUpdated;
            if (CollectablesModel.TryGetParentAlbum(set, out _album)) {
                // Status changes anywhere in the album also raise SetContentChanged, not only
                // changes to this set.
                _album.ItemStatusesUpdated += OnSetUpdated;
            }
            else {
                ThrowError(CollectablesErrorModel.GenericCollectablesError, true);
                Log.Warn(this, "Couldn't find album for set: {0}", set.Id);
            }
        }

        private void OnDestroy() {
            // The null checks cover a presenter destroyed before InitWithSet ran, or one whose
            // album lookup failed.
            if (_set != null) {
                _set.Updated -= OnSetUpdated;
            }

            if (_album != null) {
                _album.ItemStatusesUpdated -= OnSetUpdated;
            }
        }

        private void OnSetUpdated() {
            SetContentChanged.Call();
        }

        public void OpenItemsViewWithSet() {
            ApplicationModel.DisableUI();
            Dispatch(StateMachineEvents.Triggers.ToCollectablesSetPreloader, PreloaderPayload);
        }
    }
}
