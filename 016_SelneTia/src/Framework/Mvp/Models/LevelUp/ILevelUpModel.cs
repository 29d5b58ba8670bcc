/*
 * Exposes a pending cumulative level-up reward with Collect, a forced level refresh, and
 * ApplyFakeReward, which takes previous and current ints.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.LevelUp
{
    public interface ILevelUpModel : IModel
    {
        void ForceLevelUpdate();
        bool IsPending { get; }
        CumulativeLevelUpReward Reward { get; }
        void Collect();
        void ApplyFakeReward(int previous, int current);
    }
}
