/*
 * Cashback bonus with a mutable balance and a collectability flag.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domain.Bonuses
{
    public interface ICashbackBonusExtension : ICashbackBonus
    {
        long Balance { get; set; }

        bool CanCollect { get; }
    }
}
