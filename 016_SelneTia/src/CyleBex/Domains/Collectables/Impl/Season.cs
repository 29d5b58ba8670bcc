/*
 * Represents one season as its configuration, a lifecycle timed by that configuration, and a
 * collection of albums. Until Update supplies a configuration, the properties return placeholders
 * (-1 ids, empty strings, null rewards), and the lifecycle sees default(DateTime) for both times.
 * The album, set, item, completion and box tier events attach straight to the album collection.
 * Lifecycle state changes surface as Completed or Ended. Update replaces the configuration,
 * refreshes the albums, reschedules the lifecycle and then raises Updated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Collectables;
using SelneTia.CyleBex.Domains.Collectables.Collections;

namespace SelneTia.CyleBex.Domains.Collectables.Impl
{
	internal class Season : IMutableSeason
    {
        private const int UnconfiguredId = -1;
        private const int UnconfiguredAssetId = -1;

		private readonly IMutableLifecycle _lifecycle;

		private ISeasonConfiguration _seasonConfiguration;

        private readonly AlbumCollection _albums;

        public event Action Updated;
        public event Action Completed;
        public event Action Ended;

		private DateTime StartTime
		{
			// The lifecycle's delegates read these, so they follow the latest configuration;
			// unconfigured, both times lie in the past and a refresh yields Ended unless the state
			// is Completed.
			get { return IsConfigured ? _seasonConfiguration.StartTs : default(DateTime); }
		}

		private DateTime EndTime
		{
			get { return IsConfigured ? _seasonConfiguration.EndTs : default(DateTime); }
		}

		public ILifecycle Lifecycle
		{
			get { return _lifecycle; }
		}

		public bool IsConfigured { get { return _seasonConfiguration != null; } }
        public int Id { get { return IsConfigured ? _seasonConfiguration.Id : UnconfiguredId; } }
        public int AssetId { get { return IsConfigured ? _seasonConfiguration.AssetId : UnconfiguredAssetId; } }
        public string Name { get { return IsConfigured ? _seasonConfiguration.Name : string.Empty; } }
        public IEnumerable<IAlbum> Albums { get { return _albums; } }
        public string CompletionMessage { get { return IsConfigured ? _seasonConfiguration.CompletionMessage : string.Empty; } }
        public IEnumerable<IReward> Rewards { get { return IsConfigured ? _seasonConfiguration.Rewards : null; } }

		public Season(ITime time, IDeferredCallFactory deferredCallFactory)
		{
			if (time == null) throw new ArgumentNullException("time");
			if (deferredCallFactory == null) throw new ArgumentNullException("deferredCallFactory");

			_lifecycle = new Lifecycle(time, deferredCallFactory, () => StartTime, () => EndTime);
			_lifecycle.StateChanged += OnLifecycleStateChanged;

			// Each album the collection creates shares this season's time source and deferred call
			// factory.
			_albums = new AlbumCollection(() => new Album(time, deferredCallFactory));
		}

		private void OnLifecycleStateChanged(State state)
		{
			switch (state)
			{
				case State.Unknown:
				case State.Pending:
				case State.Running:
					break;
				case State.Completed:
					if(Completed != null)
						Completed();
					break;
				case State.Ended:
					if (Ended != null)
						Ended();
					break;
				default:
					// Only values outside the State enum reach here.
					throw new ArgumentOutOfRangeException("state", state, null);
			}
		}

	    public IEnumerator<IAlbum> GetEnumerator()
        {
            return _albums.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public event Action<IEnumerable<IAlbum>> AlbumsAdded
		{
			add { _albums.AlbumsAdded += value; }
			remove { _albums.AlbumsAdded -= value; }
		}

		public event Action<IEnumerable<IAlbum>> AlbumsRemoved
		{
			add { _albums.AlbumsRemoved += value; }
			remove { _albums.AlbumsRemoved -= value; }
		}

		public event Action<IEnumerable<ISet>> SetsAdded
		{
			add { _albums.SetsAdded += value; }
			remove { _albums.SetsAdded -= value; }
		}

		public event Action<IEnumerable<ISet>> SetsRemoved
		{
			add { _albums.SetsRemoved += value; }
			remove { _albums.SetsRemoved -= value; }
		}

		public event Action<IEnumerable<IItem>> ItemsAdded
		{
			add { _albums.ItemsAdded += value; }
			remove { _albums.ItemsAdded -= value; }
		}

		public event Action<IEnumerable<IItem>> ItemsRemoved
		{
			add { _albums.ItemsRemoved += value; }
			remove { _albums.ItemsRemoved -= value; }
		}

        public event Action<IEnumerable<IReward>> AlbumOrSetCompleted
        {
            add
            {
                // One handler is attached to both set and album completion, so it runs for either;
                // removing it detaches it from both.
                _albums.SetCompleted += value;
                _albums.AlbumCompleted += value;
            }
            remove
            {
                _albums.SetCompleted -= value;
                _albums.AlbumCompleted -= value;
            }
        }

		public event Action<IEnumerable<IBoxTier>> BoxTiersAdded
		{
			add { _albums.BoxTiersAdded += value; }
			remove { _albums.BoxTiersAdded -= value; }
		}

		public event Action<IEnumerable<IBoxTier>> BoxTiersRemoved
		{
			add { _albums.BoxTiersRemoved += value; }
			remove { _albums.BoxTiersRemoved -= value; }
		}

		public void Update(ISeasonConfiguration data)
        {
            if (data == null)
            {
                return;
            }

            _seasonConfiguration = data;

            // When the new configuration has no albums, the album collection is left untouched on
            // this call.
            if (data.Albums != null)
            {
                _albums.Update(data.Albums);
            }

			// Start and end may have changed with the configuration, so old deferred calls are
			// aborted before new ones are scheduled and the state is refreshed at once; state
			// events therefore fire before Updated.
			_lifecycle.TeardownStateEvents();
			_lifecycle.ScheduleStateChangeEvents();
			_lifecycle.RefreshState();

            if (Updated != null)
                Updated();
        }

        public void Dispose()
        {
            // Clearing the configuration first makes StartTime and EndTime fall back to
            // default(DateTime) before the final refresh.
            _seasonConfiguration = null;
			// The handler is removed before the refresh, so any resulting state change is not
			// re-raised as this season's Completed or Ended; passing Unknown makes RefreshState
			// recompute from the cleared times.
			_lifecycle.StateChanged -= OnLifecycleStateChanged;
			_lifecycle.Dispose();
			_lifecycle.RefreshState(State.Unknown);

			_albums.Dispose();
        }
	}
}
