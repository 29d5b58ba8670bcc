/*
 * Holds one album's configuration. Id, asset id, name, times and completion message are fixed when
 * the object is built, either from a string-keyed row or from explicit arguments. Sets, box tiers
 * and the reward lists are attached later through internal setters. Assigning Sets also derives
 * AllItems as one flattened query over every set's items, and RebuildAllItemsCache replaces that
 * query with a snapshot array. The reward-status queries give fixed answers whatever reward is
 * passed, and enumerating the album walks its sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Collectables.Prototype.GoogleSheets;

namespace SelneTia.Collectables.Tests.UnitTests.Editor.CoreTech.Domains.Mock
{
	/// <summary>
	/// This represents an Album Configuration, it aggregates the sets that belong to this album.
	/// </summary>
    [Serializable]
    internal class AlbumConfiguration : IAlbumConfiguration
	{                	
		public event Action<IEnumerable<IReward>> RewardsUnlocked;
		public event Action RewardsUpdated;

		private readonly int _id; 
		private readonly int _assetId;
		private readonly string _name;
		private readonly DateTime _startTime;
		private readonly DateTime _endTime;
        private readonly DateTime _collectionEndTs;
        private readonly DateTime? _tradeEndTs; //Nullable
		private readonly string _completionMessage;

		private IEnumerable<ISetConfiguration> _sets;
		private IEnumerable<IItemConfiguration> _allItems;
		private IEnumerable<IBoxTierConfiguration> _boxTiers;
		private IEnumerable<IReward> _rewards;
		private IEnumerable<IReward> _uncollectedRewards;
		private IEnumerable<IReward> _collectedRewards;
		private IEnumerable<IReward> _unlockedRewards;

        private const string IdKey = "id";
        private const string AssetIdKey = "assetid";
        private const string NameKey = "name";
        private const string StartTimeKey = "starttime";
        private const string EndTimeKey = "endtime";
        private const string CompletionMessageKey = "completionmessage";	

		/// <summary>
		/// Reads each value by its lowercase key through ParseValue. The collection-end and
		/// trade-end times are not read here, so CollectionEndTs stays default(DateTime) and
		/// TradeEndTs stays null.
		/// </summary>
		internal AlbumConfiguration(IDictionary<string, string> values)
		{
            _id = values.ParseValue<int>(IdKey, false);
            _assetId = values.ParseValue<int>(AssetIdKey, false);
            _name = values.ParseValue<string>(NameKey, false);
            _startTime = values.ParseValue<DateTime>(StartTimeKey, false);
            _endTime = values.ParseValue<DateTime>(EndTimeKey, false);            
            _completionMessage = values.ParseValue<string>(CompletionMessageKey, false);
        }
	    
		/// <summary>
		/// Sets every field directly; because tradeEndTs is a plain DateTime, an album built this
		/// way always has a TradeEndTs value.
		/// </summary>
		internal AlbumConfiguration(int id, string name, DateTime startTime, DateTime endTime, DateTime collectionEndTs, DateTime tradeEndTs, string completionMessage, int assetId)
	    {
	        _id = id;
	        _assetId = assetId;
	        _name = name;
	        _startTime = startTime;
	        _endTime = endTime;
	        _collectionEndTs = collectionEndTs;
	        _tradeEndTs = tradeEndTs;
	        _completionMessage = completionMessage;
	    }

	    public int Id                                      => _id;
	    public int AssetId														{ get { return _assetId; } 																		}
        public string 						    	Name							{ get { return _name; } 																		}
        public DateTime 						StartTs							    { get { return _startTime; }                                                                        }
        public DateTime 					    CollectionEndTs		                { get { return _collectionEndTs; }                                                                  }
        public DateTime?                        TradeEndTs                          { get { return _tradeEndTs; }                                                                       }
        public DateTime 					    EndTs                               { get { return _endTime; }                                                                          }
        public string						    CompletionMessage			        { get { return _completionMessage; }                                                                }
	    public IEnumerable<IBoxTierConfiguration> BoxTiers						    { get { return _boxTiers; } internal set { _boxTiers = value; }									    }

        public IEnumerable<ISetConfiguration> 			Sets		
		{ 
			get 
			{ 
				return _sets; 
			} 

			// Stores the sets and rebuilds AllItems as a deferred SelectMany, so AllItems re-reads
			// each set's Items every time it is enumerated. A null value makes SelectMany throw
			// ArgumentNullException after _sets has already been replaced.
			internal set 
			{ 
				_sets = value; 
				_allItems = _sets.SelectMany(x => x.Items);
			}
		}
				
		public IEnumerable<IItemConfiguration>		    AllItems	
		{
			get { return _allItems; }
			// Overwrites the derived list outright; the next Sets assignment or
			// RebuildAllItemsCache call replaces it again.
			internal set { _allItems = value; }
		}

        public IEnumerable<IReward> 					Rewards		
		{ 
			get { return _rewards; } 
			internal set { _rewards = value; } 
		}
        
        public IEnumerable<IReward> 					UncollectedRewards
		{ 
			get { return _uncollectedRewards; } 
			internal set { _uncollectedRewards = value; } 
		}
        
        public IEnumerable<IReward> 					CollectedRewards	
		{ 
			get { return _collectedRewards; } 
			internal set { _collectedRewards = value; } 
		}
        
        public IEnumerable<IReward> 					UnlockedRewards
		{ 
			get { return _unlockedRewards; } 
			internal set { _unlockedRewards = value; } 
		}

		/// <summary>
		/// Returns false for every reward without looking at the argument or the reward lists. The
		/// next two queries likewise return true for any reward, and GetUncollectedReward returns
		/// null for any reward.
		/// </summary>
		public bool	IsCollected(IReward reward)
		{
			return false;
		}

		public bool IsAvailableToCollect(IReward reward)
		{
			return true;
		}

		public bool IsReceived(IReward reward)
		{
			return true;
		}

		public IUncollectedReward GetUncollectedReward(IReward reward)
		{
			return null;
		}

		/// <summary>
		/// DO NOT USE, internal use only. Rebuilds the ALL items cache.
		/// </summary>
		public void RebuildAllItemsCache()
		{
			// ToArray materialises the flattened items once, so unlike the query built by the Sets
			// setter, later changes to a set's Items are not seen until this runs again. It throws
			// if _sets is still null.
			_allItems = _sets.SelectMany(set => set.Items).ToArray();
		}

		/// <inheritdoc />
		public override string ToString()
		{
		    // Replaces a null _sets with an empty list so the join below can run. This changes the
		    // album itself: afterwards Sets returns that empty list and setsString is just a
		    // newline.
		    if (_sets == null)
		    {
		        _sets = new List<ISetConfiguration>();
		    }

		    // Each set is printed with its own ToString on its own line, after one leading
		    // newline.
		    var setsString = $"\n{string.Join("\n", _sets.Select(x => x.ToString()).ToArray())}";

			return $"[AlbumConfiguration]\n" +
					$"id: {_id}\n" +
					$"name: {_name}\n" +
					$"sets: {setsString}\n" +
					$"rewards: {_rewards}\n" +
					$"uncollectedRewards: {_uncollectedRewards}\n" +
					$"startTime: {$"{_startTime.ToLongDateString()} {_startTime.ToShortTimeString()}"}\n" +
					$"endTime: {$"{_endTime.ToLongDateString()} {_endTime.ToShortTimeString()}"} \n" +
				    $"collectionEnd: {$"{_collectionEndTs.ToLongDateString()} {_collectionEndTs.ToShortTimeString()}"}";
		}

        public IEnumerator<ISetConfiguration> GetEnumerator()
        {
            // Delegates to Sets, so enumerating before Sets is assigned throws
            // NullReferenceException, unless ToString has already replaced the null.
            return Sets.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator reuses the generic one.
            return GetEnumerator();
        }
    }
}
