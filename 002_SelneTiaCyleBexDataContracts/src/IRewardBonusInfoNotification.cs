/*
 * Notification carrying vault instances and the win info for a reward bonus.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface IRewardBonusInfoNotification
    {
        ICollection<IVaultInstance> VaultInstances { get; }
        
        IRewardBonusWinInfo WinInfo { get; }
    }
}
