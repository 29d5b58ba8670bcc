/*
 * Holds player fields as boxed values, each tagged with the update version that wrote it, so
 * updates arriving out of order cannot roll a field back. TryUpdate merges an incoming IPlayer
 * field by field: if the game account id changes to another non-empty value, all stored fields are
 * cleared first, then each field is written only when its version is newer. Null or empty incoming
 * strings and objects are skipped so they never erase stored data, and getters return default
 * values for fields never set.
 */
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.DataContracts;
using System.Collections.Generic;

namespace SelneTia.CyleBex.Domains.User.Impl
{
	internal class PlayerData : IMutablePlayer, IPlayer
	{
		private enum PropertyKey
		{
			ApiToken,
			AllocatedXpMultiplier,
			Balance,
			CashbackBalance,
			EmailAddress,
			Experience,
			GameAccountId,
			PlatformAccountId,
			Language,
			Lightning,
			LoginType,
			LoyaltyLevelPosition,
			LoyaltyPoints,
			PreferredCurrency,
			RewardMultiplierInfo,
			RunningBetAverage,
			Tutorial,
			VaultBalance
		}

		/// <summary>
		/// Key to (value, version); version -1 marks a value first written without any version.
		/// </summary>
		private readonly IDictionary<PropertyKey, ITuple<object, int>> _properties = new Dictionary<PropertyKey, ITuple<object, int>>();
		public float? AllocatedXpMultiplier { get { return GetObject<float?>(PropertyKey.AllocatedXpMultiplier); } }
		public string ApiToken { get { return GetObject<string>(PropertyKey.ApiToken); } }
		public long Balance { get { return GetObject<long>(PropertyKey.Balance); } }
		public long? CashbackBalance { get { return GetObject<long?>(PropertyKey.CashbackBalance); } }
		public string EmailAddress { get { return GetObject<string>(PropertyKey.EmailAddress); } }
		public IPlayerExperience Experience { get { return GetObject<IPlayerExperience>(PropertyKey.Experience); } }
		public string GameAccountId { get { return GetObject<string>(PropertyKey.GameAccountId); } }
		public string Language { get { return GetObject<string>(PropertyKey.Language); } }
		public ILightning Lightning { get { return GetObject<ILightning>(PropertyKey.Lightning); } }
		public string LoginType { get { return GetObject<string>(PropertyKey.LoginType); } }
		public int LoyaltyLevelPosition { get { return GetObject<int>(PropertyKey.LoyaltyLevelPosition); } }
		public long LoyaltyPoints { get { return GetObject<long>(PropertyKey.LoyaltyPoints); } }
		public string PlatformAccountId { get { return GetObject<string>(PropertyKey.PlatformAccountId); } }
		public string PreferredCurrency { get { return GetObject<string>(PropertyKey.PreferredCurrency); } }
		public IRewardMultiplierInfo RewardMultiplierInfo { get { return GetObject<IRewardMultiplierInfo>(PropertyKey.RewardMultiplierInfo); } }
		public double? RunningBetAverage { get { return GetObject<double?>(PropertyKey.RunningBetAverage); } }
		public bool Tutorial { get { return GetObject<bool>(PropertyKey.Tutorial); } }
		public int? UpdateVersion { get; private set; }
		public long VaultBalance { get { return GetObject<long>(PropertyKey.VaultBalance); } }

		private T GetObject<T>(PropertyKey key)
		{
			if (_properties.ContainsKey(key))
			{
				return (T)_properties[key].Item1;
			}


			// Missing keys yield default(T): null for strings, interfaces and nullables, 0 or
			// false for other value types.
			return default(T);
		}

		public bool TryUpdate(IPlayer player)
		{
			var updated = false;

			// Runs before any field is written, so the new account's values are not blocked by
			// versions stored for the old one.
			if (HasUserChanged(GameAccountId, player.GameAccountId))
			{
				Reset();
			}

			// Nullable fields are only offered when set, so a null leaves the stored value in
			// place.
			if (player.AllocatedXpMultiplier != null)
			{
				updated |= TryUpdateObject(PropertyKey.AllocatedXpMultiplier, player.AllocatedXpMultiplier, player.UpdateVersion);
			}
			updated |= TryUpdateStringObject(PropertyKey.ApiToken, player.ApiToken, player.UpdateVersion);
			// Non-nullable fields such as Balance are always offered, so a 0 from the incoming
			// player is stored whenever its version is newer.
			updated |= TryUpdateObject(PropertyKey.Balance, player.Balance, player.UpdateVersion);

			if (player.CashbackBalance != null)
			{
				updated |= TryUpdateObject(PropertyKey.CashbackBalance, player.CashbackBalance, player.UpdateVersion);
			}

			updated |= TryUpdateStringObject(PropertyKey.EmailAddress, player.EmailAddress, player.UpdateVersion);
			updated |= TryUpdateGenericObject(PropertyKey.Experience, player.Experience, player.UpdateVersion);
			updated |= TryUpdateGenericObject(PropertyKey.Lightning, player.Lightning, player.UpdateVersion);
			updated |= TryUpdateStringObject(PropertyKey.Language, player.Language, player.UpdateVersion);
			updated |= TryUpdateStringObject(PropertyKey.GameAccountId, player.GameAccountId, player.UpdateVersion);
			updated |= TryUpdateStringObject(PropertyKey.LoginType, player.LoginType, player.UpdateVersion);
			updated |= TryUpdateStringObject(PropertyKey.PlatformAccountId, player.PlatformAccountId, player.UpdateVersion);
			updated |= TryUpdateStringObject(PropertyKey.PreferredCurrency, player.PreferredCurrency, player.UpdateVersion);
			updated |= TryUpdateGenericObject(PropertyKey.RewardMultiplierInfo, player.RewardMultiplierInfo, player.UpdateVersion);
			updated |= TryUpdateObject(PropertyKey.LoyaltyPoints, player.LoyaltyPoints, player.UpdateVersion);
			updated |= TryUpdateObject(PropertyKey.LoyaltyLevelPosition, player.LoyaltyLevelPosition, player.UpdateVersion);

			if (player.RunningBetAverage != null)
			{
				updated |= TryUpdateObject(PropertyKey.RunningBetAverage, player.RunningBetAverage, player.UpdateVersion);
			}

			updated |= TryUpdateObject(PropertyKey.VaultBalance, player.VaultBalance, player.UpdateVersion);
			updated |= TryUpdateObject(PropertyKey.Tutorial,  player.Tutorial, player.UpdateVersion);

			// Copied even when no field changed, and even when it is null.
			UpdateVersion = player.UpdateVersion;

			return updated;
		}

		public void Reset()
		{
			_properties.Clear();
		}

		/// <summary>
		/// An empty incoming id never counts as a change; a first id after an empty one does.
		/// </summary>
		private static bool HasUserChanged(string existing, string update)
		{
			if (string.IsNullOrEmpty(update))
			{
				return false;
			}

			if (string.IsNullOrEmpty(existing))
			{
				return true;
			}
			
			return existing != update;
		}
		
		private bool TryUpdateGenericObject<T>(PropertyKey key, T val, int? version) where T : class
		{

			return val != null && TryUpdateObject(key, val, version);

		}

		private bool TryUpdateStringObject(PropertyKey key, string val, int? version)
		{
			return !string.IsNullOrEmpty(val) && TryUpdateObject(key, val, version);
		}

		private bool TryUpdateObject(PropertyKey key, object val, int? version)
		{
			// Example: stored Balance at version 5; an update at version 5 is rejected, one at 6
			// is stored with 6. A null version always writes and keeps the stored version, or -1
			// for a new key.
			if(version != null && _properties.ContainsKey(key) && _properties[key].Item2 >= version) {
				return false;
			}

			var pVersion = _properties.ContainsKey(key) ? _properties[key].Item2  : -1;
			pVersion = version ?? pVersion;
			_properties[key] = Tuple.Create(val, pVersion);

			return true;
		}
	}

}
