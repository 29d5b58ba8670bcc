/*
 * Exposes one box tier's configuration through read-only properties, replacing the whole
 * configuration on each Update and then raising Updated.
 */
using System;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.Domains.Collectables;

namespace SelneTia.CyleBex.Domains.Collectables
{
	internal class BoxTier : IMutableBoxTier
	{
		private IBoxTierConfiguration _boxTierConfiguration;

		public BoxTier()
		{

		}

		public event Action Updated;

		public void Update(IBoxTierConfiguration data)
		{
			// Every call raises Updated, even when the same configuration is passed again.
			_boxTierConfiguration = data;

			if (Updated != null)
				Updated();
		}

		public int Id
		{
			// Each property reads through the stored configuration, so reading one before the
			// first Update throws NullReferenceException.
			get { return _boxTierConfiguration.Id; }
		}

		public string Name
		{
			get { return _boxTierConfiguration.PublicName; }
		}

		public bool IsLiveOps
		{
			get { return _boxTierConfiguration.IsLiveOps; }
		}

		public long? TradePrice
		{
			get { return _boxTierConfiguration.TradePrice; }
		}

		public long? QualifyingBet
		{
			get { return _boxTierConfiguration.QualifyingBet; }
		}

		public long? Multiplier
		{
			get { return _boxTierConfiguration.Multiplier; }
		}

		public string TradeDescription
		{
			get { return _boxTierConfiguration.TradeDescription; }
		}

		public int AssetId
		{
			get { return _boxTierConfiguration.AssetId; }
		}

		public string AssetBundleUrl
		{
			get { return _boxTierConfiguration.AssetBundleUrl; }
		}
	}
}
