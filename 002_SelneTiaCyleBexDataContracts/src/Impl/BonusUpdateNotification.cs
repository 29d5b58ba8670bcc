/*
 * Builds a bonus update from one JSON object. The bonuses status is read from the same top-level
 * object, while vault instances and win info come from optional child keys and stay null when
 * those keys are absent.
 */
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class BonusUpdateNotification : IBonusUpdateNotification, IJSonReadable
	{
		private const string VaultInstancesKey = "vault_instances";
		private const string WinInfoKey = "win_info";

		public IBonusesStatus BonusesStatus { get; private set; }

		public ICollection<IVaultInstance> VaultInstances { get; private set; }
		public IRewardBonusWinInfo WinInfo { get; private set; }

		public void Read(IJSonObject input)
		{
			var bonusesStatus = new BonusesStatus();
			bonusesStatus.Read(input);
			BonusesStatus = bonusesStatus;

			if (input.Contains(VaultInstancesKey))
			{
				var instances = new List<IVaultInstance>();

				foreach (var instanceObj in input[VaultInstancesKey].ArrayItems)
				{
					// Null array entries are skipped, so the list can be shorter than the JSON
					// array.
					if (instanceObj != null)
					{
						instances.Add(Json.ToObject<VaultInstance>(instanceObj));
					}
				}

				// Exposed as a read-only wrapper, so callers cannot change the list.
				VaultInstances = instances.AsReadOnly();
			}

			if (input.Contains(WinInfoKey))
			{
				WinInfo = Json.ToObject<RewardBonusWinInfo>(input[WinInfoKey]);
			}
		}
	}
}
