/*
 * Describes one set within an album. Album id, set id, asset id, name, tooltip and completion
 * message come from a string-keyed row. Items and the reward lists are attached afterwards through
 * internal setters. Enumerating the set walks its items, and ToString lists the album id, set id
 * and each item's own text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Collectables.Prototype.GoogleSheets;

namespace SelneTia.Collectables.Tests.UnitTests.Editor.CoreTech.Domains.Mock
{
	/// <summary>
	/// This is the configuration for the set. This contains the items that are in the set,
	/// as well as the Id and Name of the set.
	/// This configuration can be reused each time the album period runs. 
	/// The ownership of items are specified in the Session Domain, 
	/// and mapped accordingly based on the contents of this configuration.
	/// </summary>
	/// @see ISetConfiguration
	[Serializable]
    internal class SetConfiguration : ISetConfiguration
	{
		private readonly int _albumId;
		private readonly int _id;
		private readonly int _assetId;
		private readonly string _name;
		private IEnumerable<IItemConfiguration> _items;
		private readonly string _tooltipDescription;
		private readonly string _completionMessage;
		private IEnumerable<IReward> _rewards;		
		private IEnumerable<IReward> _collectedRewards;
		private IEnumerable<IReward> _unlockedRewards;
		private IEnumerable<IReward> _uncollectedRewards;        
		
		/// <summary>
		/// The set's row names its owning album under this key, and AlbumId exposes the parsed
		/// value.
		/// </summary>
		private const string AlbumIdKey = "album";
		private const string SetIdKey = "id";
		private const string NameKey = "name";
		private const string TooltipDescriptionKey = "tooltipmessage";
		private const string CompletionMessageKey = "completionmessage";
		private string _tooltipDescriptionKey;
		private const string AssetIdKey = "assetid";

		/// <summary>
		/// Reads only the six row values. Items, Rewards and UncollectedRewards stay null until
		/// they are assigned, and the tooltip is read from the tooltipmessage key into
		/// TooltipDescription.
		/// </summary>
		internal SetConfiguration(IDictionary<string, string> values)
		{			
			_albumId = values.ParseValue<int>(AlbumIdKey, false);
			_id = values.ParseValue<int>(SetIdKey, false);
			_assetId = values.ParseValue<int>(AssetIdKey, false);			
			_name = values.ParseValue<string>(NameKey, false);
			_tooltipDescription = values.ParseValue<string>(TooltipDescriptionKey, false);
			_completionMessage = values.ParseValue<string>(CompletionMessageKey, false);			
		}

	    public int AlbumId                              { get { return _albumId; } }
        public int Id                                   { get { return _id; } }
        public int AssetId                              { get { return _assetId; } }
        public string Name                              { get { return _name; } }
        /// <summary>
        /// Assigned after construction; AlbumConfiguration's Sets setter flattens these sequences
        /// into its AllItems.
        /// </summary>
        public IEnumerable<IItemConfiguration> Items    { get { return _items; } internal set { _items = value; } }
        public string TooltipDescription                { get { return _tooltipDescription; } }
        public string CompletionMessage                 { get { return _completionMessage; } }
        public IEnumerable<IReward> Rewards             { get { return _rewards; } internal set { _rewards = value; } }        
        public IEnumerable<IReward> UncollectedRewards  { get { return _uncollectedRewards; } internal set { _uncollectedRewards = value; } }

	    public override string ToString()
	    {
	        // Items.Select throws ArgumentNullException if Items was never assigned. Otherwise the
	        // item texts are joined with ", "; for example, album 1, set 4 prints
	        // "[SetConfiguration] album: 1, set: 4, items: " followed by each item's text.
	        return
	            $"[SetConfiguration] album: {AlbumId}, set: {Id}, items: {string.Join(", ", Items.Select(id => id.ToString()).ToArray())}";
	    }
        
        public IEnumerator<IItemConfiguration> GetEnumerator()
        {
            // Delegates to Items, so enumerating before Items is set throws
            // NullReferenceException.
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
