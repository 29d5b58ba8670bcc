/*
 * Describes one box tier. Id, public name, asset data, trade description, multiplier and the
 * live-ops flag are fixed by the constructor, while trade price and qualifying bet can be changed
 * later through the two setters.
 */
using System;
using SelneTia.CyleBex.Collectables.Model;

namespace SelneTia.Collectables.Tests.UnitTests.Editor.CoreTech.Domains.Mock
{
	/// <summary>
	/// Generic implementation of an IBoxTierConfiguration
	/// </summary>
	[Serializable]
    internal class BoxTierConfiguration : IBoxTierConfiguration
	{
		private readonly int _id;
		private readonly string _publicName;
		private readonly bool _isLiveOps;
		private long? _tradePrice;		
		private long? _qualifyingBet;
		private long? _multiplier;
		private readonly int _assetId;
		private readonly string _tradeDescription;
		private readonly string _assetBundleUrl;


		/// <summary>
		/// Only id and name are required. The int arguments are widened into the long? fields, so
		/// TradePrice, QualifyingBet and Multiplier are never null after construction and default
		/// to 0; for example, new BoxTierConfiguration(3, "Gold") gives TradePrice 0. The
		/// minTotalBet argument becomes QualifyingBet.
		/// </summary>
		public BoxTierConfiguration(int id, string name, string assetBundleUrl = "",  int assetId = 0, int tradePrice = 0, int minTotalBet = 0, bool isLiveOps = false, string tradeDescription = "", int multiplier = 0)
		{			
			_id = id;
			_publicName = name;
			_assetId = assetId;						
			_isLiveOps = isLiveOps;
			_tradePrice = tradePrice;
			_qualifyingBet = minTotalBet;
			_tradeDescription = tradeDescription;
			_assetBundleUrl = assetBundleUrl;
			_multiplier = multiplier;
		}

        public int Id                               { get { return _id; } }
        public int AssetId                          { get { return _assetId; } }
        public string PublicName                    { get { return _publicName; } }
        public bool IsLiveOps                       { get { return _isLiveOps; } }
        public long? TradePrice                     { get { return _tradePrice; } }
        public long? QualifyingBet                  { get { return _qualifyingBet; } }   
        public long? Multiplier                     { get { return _multiplier; } }
        public string TradeDescription              { get { return _tradeDescription; } }
        public string AssetBundleUrl                { get { return _assetBundleUrl; } }

		/// <summary>
		/// These two setters are why _tradePrice and _qualifyingBet are not readonly. They accept
		/// int values only, even though the fields are long?.
		/// </summary>
		public void SetTradePrice(int tradePrice)
		{
			_tradePrice = tradePrice;
		}

		public void SetQualifyingBet(int qualifyingBet)
		{
			_qualifyingBet = qualifyingBet;
		}
	}
}
