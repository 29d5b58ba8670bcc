/*
 * Holds one collectable item's id, public rarity, name and description. It is built either from
 * explicit arguments or from a string-keyed row, and ToString prints the values in a labelled
 * multi-line form.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.Collectables.Prototype.GoogleSheets;

namespace SelneTia.Collectables.Tests.UnitTests.Editor.CoreTech.Domains.Mock
{
	[Serializable]
    internal class ItemConfiguration : IItemConfiguration
	{
		private readonly int _id;		
		private readonly int _publicRarity;
		private readonly string _publicName;
		private readonly string _description;

		public ItemConfiguration(int id, int publicRarity, string publicName, string description)
		{
		    _id = id;
		    _publicRarity = publicRarity;
		    _publicName = publicName;
		    _description = description;
		}
		
        private const string IdKey = "id";
        private const string PublicRarityValueKey = "publicrarityvalue";
        private const string PublicNameKey = "publicname";
	    private const string DescriptionKey = "description";
		/// <summary>
		/// Reads the four values by their lowercase keys through ParseValue; the publicname key
		/// feeds the Name property.
		/// </summary>
		internal ItemConfiguration(IDictionary<string, string> values)
		{			
			_id = values.ParseValue<int>(IdKey, false);
            _publicRarity = values.ParseValue<int>(PublicRarityValueKey, false);
            _publicName = values.ParseValue<string>(PublicNameKey, false);
            _description = values.ParseValue<string>(DescriptionKey, false);
        }

	    public int Id               { get { return _id; } }
        public int PublicRarity     { get { return _publicRarity; } }
        public string Name          { get { return _publicName; } }
        public string Description   { get { return _description; } }
		
		/// <inheritdoc />
		public override string ToString()
		{
			// The labels mirror the row keys; for example, id 7 prints as the line  "id": 7. When
			// such an item sits in a SetConfiguration, that set's ToString embeds this multi-line
			// text.
			return
			    $"[CollectableItem]\n" +
				$" \"id\": {_id}\n" +
				$" \"publicRarityValue\": {_publicRarity}\n" +
				$" \"publicname\": {_publicName}\n" +
				$" \"description\": {_description}";
		}		
    }
}
