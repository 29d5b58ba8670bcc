/*
 * Update response with an error slot and refreshed state: player, bonus status, jackpots, global
 * vault, games configuration, allocated items, progression meter and its rewards, levels,
 * uncollected rewards and piggy bank. Several of these share types with the init data, including
 * the player, progression meter, levels, games configuration and piggy bank.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    public interface IGameUpdate : IErrorableData
    {
        IPlayer User { get; }

        IBonusesStatus BonusesStatus { get; }

        IJackpotsUpdate JackpotsUpdate { get; }       

        IGlobalVault GlobalVault { get; }

        IGamesConfiguration GamesConfiguration { get; }

        ICollection<IAllocatedItem> AllocatedItems { get; }

        IProgressionMeter ProgressMeter { get; }

        IEnumerable<IProgressionMeterReward> ProgressMeterRewards { get; }

        IEnumerable<ILevel> Levels { get; }

        IEnumerable<IUncollectedReward> UncollectedRewards { get; }

        IPiggyBank PiggyBank { get; }
    }
}
