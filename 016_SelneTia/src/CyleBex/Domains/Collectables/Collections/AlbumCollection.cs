/*
 * Keeps the live albums keyed by id, reconciles them against each batch of album configurations,
 * and re-raises the box-tier, set, item and completion events of the albums it holds, so listeners
 * subscribe once here rather than to each album. Update creates unknown albums through the
 * injected factory, updates every configured album, then reports additions before tearing down
 * albums missing from the batch. Dispose tears down all remaining albums the same way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Collectables.Collections
{
	internal class AlbumCollection : IEnumerable<IAlbum>, IDisposable
	{
		public event Action<IAlbum> AlbumStarted;
		public event Action<IAlbum> AlbumEnded;

		public event Action<IEnumerable<IBoxTier>> BoxTiersAdded;
		public event Action<IEnumerable<IBoxTier>> BoxTiersRemoved;
		public event Action<IEnumerable<IAlbum>> AlbumsRemoved;
		public event Action<IEnumerable<IAlbum>> AlbumsAdded;
		public event Action<IEnumerable<ISet>> SetsAdded;
		public event Action<IEnumerable<ISet>> SetsRemoved;
		public event Action<IEnumerable<IItem>> ItemsAdded;
		public event Action<IEnumerable<IItem>> ItemsRemoved;
		public event Action<IEnumerable<IReward>> AlbumCompleted;
		public event Action<IEnumerable<IReward>> SetCompleted;

		/// <summary>
		/// Entries are added together with their event subscriptions in CreateAlbum and dropped
		/// together with them in RemoveAlbums.
		/// </summary>
		private readonly IDictionary<Int32, IMutableAlbum> _albums = new Dictionary<Int32, IMutableAlbum>();
		private readonly Func<IMutableAlbum> _createAlbum;

		public AlbumCollection(Func<IMutableAlbum> createAlbum)
		{
			if(createAlbum == null)
			{
				throw new ArgumentNullException("createAlbum");
			}
			_createAlbum = createAlbum;
		}

		public bool TryGetAlbum(Int32 id, out IMutableAlbum album)
		{
			return _albums.TryGetValue(id, out album);
		}

		/// <summary>
		/// Treats the batch as the full set of albums: with albums 1 and 2 held and configurations
		/// for 2 and 3, album 3 is created and reported added, 2 is updated, and 1 is removed. A
		/// null batch changes nothing, and null entries are skipped.
		/// </summary>
		public void Update(IEnumerable<IAlbumConfiguration> albumConfigurations)
		{
			if(albumConfigurations == null)
			{
				return;
			}
			var newAlbums = new List<IAlbum>();
			// Each configured id is struck from this list, so whatever remains afterwards is the
			// set of albums this batch no longer mentions.
			var removedAlbums = _albums.Values.ToList();
			foreach(var c in albumConfigurations)
			{
				if(c == null)
				{
					continue;
				}
				// A repeated id takes this branch on its second occurrence; Remove then finds
				// nothing, and the album is simply updated again with the later configuration.
				if(_albums.ContainsKey(c.Id))
				{
					removedAlbums.Remove(_albums[c.Id]);
				}
				else
				{
					newAlbums.Add(CreateAlbum(c));
				}
				// Runs for new and existing albums alike, so a new album gets its configuration
				// only here, after it has been registered.
				_albums[c.Id].Update(c);
			}
			// Additions are announced before removals are torn down.
			if(newAlbums.Any() && AlbumsAdded != null)
			{
				AlbumsAdded(newAlbums);
			}
			if(removedAlbums.Any())
			{
				RemoveAlbums(removedAlbums);
				if(AlbumsRemoved != null)
				{
					AlbumsRemoved(removedAlbums.Cast<IAlbum>());
				}
			}
		}

		/// <summary>
		/// Subscribes before the album is stored, so its events are relayed as soon as Update
		/// configures it.
		/// </summary>
		private IAlbum CreateAlbum(IAlbumConfiguration data)
		{
			var album = _createAlbum();
			album.BoxTiersAdded += HandleBoxTiersAdded;
			album.BoxTiersRemoved += HandleBoxTiersRemoved;
			album.SetsAdded += HandleSetsAdded;
			album.SetsRemoved += HandleSetsRemoved;
			album.SetCompleted += HandleSetCompleted;
			album.ItemsAdded += HandleItemsAdded;
			album.ItemsRemoved += HandleItemsRemoved;
			album.Completed += HandleAlbumCompleted;
			_albums[data.Id] = album;
			return album;
		}

		private void HandleBoxTiersAdded(IEnumerable<IBoxTier> boxTiers)
		{
			if(BoxTiersAdded != null)
			{
				BoxTiersAdded(boxTiers);
			}
		}

		private void HandleBoxTiersRemoved(IEnumerable<IBoxTier> boxTiers)
		{
			if(BoxTiersRemoved != null)
			{
				BoxTiersRemoved(boxTiers);
			}
		}

		private void HandleAlbumCompleted(IEnumerable<IReward> rewards)
		{
			if(AlbumCompleted != null)
			{
				AlbumCompleted(rewards);
			}
		}

		private void HandleSetCompleted(IEnumerable<IReward> rewards)
		{
			if(SetCompleted != null)
			{
				SetCompleted(rewards);
			}
		}

		private void HandleSetsRemoved(IEnumerable<ISet> sets)
		{
			if(SetsRemoved != null)
			{
				SetsRemoved(sets);
			}
		}

		private void HandleSetsAdded(IEnumerable<ISet> sets)
		{
			if(SetsAdded != null)
			{
				SetsAdded(sets);
			}
		}

		private void HandleItemsRemoved(IEnumerable<IItem> items)
		{
			if(ItemsRemoved != null)
			{
				ItemsRemoved(items);
			}
		}

		private void HandleItemsAdded(IEnumerable<IItem> items)
		{
			if(ItemsAdded != null)
			{
				ItemsAdded(items);
			}
		}

		/// <summary>
		/// Items and sets are read before Dispose. Handlers are detached first, so nothing the
		/// album raises while disposing is relayed. SetsRemoved and ItemsRemoved then fire once for
		/// the whole group, even if the lists are empty.
		/// </summary>
		private void RemoveAlbums(IEnumerable<IMutableAlbum> albums)
		{
			var itemsToRemove = new List<IItem>();
			var setsToRemove = new List<ISet>();
			foreach(var album in albums)
			{
				itemsToRemove.AddRange(album.AllItems);
				setsToRemove.AddRange(album.Sets);
				album.BoxTiersAdded -= HandleBoxTiersAdded;
				album.BoxTiersRemoved -= HandleBoxTiersRemoved;
				album.SetsAdded -= HandleSetsAdded;
				album.SetsRemoved -= HandleSetsRemoved;
				album.SetCompleted -= HandleSetCompleted;
				album.ItemsAdded -= HandleItemsAdded;
				album.ItemsRemoved -= HandleItemsRemoved;
				album.Completed -= HandleAlbumCompleted;
				_albums.Remove(album.Id);
				album.Dispose();
			}
			HandleSetsRemoved(setsToRemove);
			HandleItemsRemoved(itemsToRemove);
		}

		public IEnumerator<IAlbum> GetEnumerator()
		{
			return _albums.Values.Cast<IAlbum>().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Raises AlbumsRemoved even when no albums were held.
		/// </summary>
		public void Dispose()
		{
			var removedAlbums = _albums.Values.ToList();
			RemoveAlbums(removedAlbums);
			if(AlbumsRemoved != null)
			{
				AlbumsRemoved(removedAlbums.Cast<IAlbum>());
			}
		}
	}
}
