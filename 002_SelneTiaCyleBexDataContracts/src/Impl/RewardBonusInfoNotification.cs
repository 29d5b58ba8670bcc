/*
 * Reads a reward bonus notification: an optional list of vault instances and the bonus win info.
 */
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class RewardBonusInfoNotification : IRewardBonusInfoNotification, IJSonReadable
    {
        private const string VaultInstancesKey = "vault_instances";

        private const string WinInfoKey = "win_info";
        public ICollection<IVaultInstance> VaultInstances { get; private set; }
        public IRewardBonusWinInfo WinInfo { get; private set; }

        public void Read(IJSonObject input)
        {
            if (input.Contains(VaultInstancesKey))
            {
                var vaultInstances = new List<IVaultInstance>();
                foreach (var item in input[VaultInstancesKey].ArrayItems)
                {
                    if (item != null)
                    {
                        vaultInstances.Add(Json.ToObject<VaultInstance>(item));
                    }
                }

                // Null array items are skipped and the list is exposed read-only; when the key is
                // absent, VaultInstances stays null rather than empty.
                VaultInstances = vaultInstances.AsReadOnly();
            }

            // Win info comes from the nested win_info object when present, otherwise from the
            // whole notification object itself.
            WinInfo = input.Contains(WinInfoKey) ?
              Json.ToObject<RewardBonusWinInfo>(input[WinInfoKey]):
              Json.ToObject<RewardBonusWinInfo>(input);
        }
    }
}
