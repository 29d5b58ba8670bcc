/*
 * Promise-based target action that exposes a number of coins awarded.
 */
namespace SelneTia.Framework.Mvp.Models.LiveOps.TargetActions
{
    public interface ILiveOpsCoinsTargetAction : ILiveOpsPromiseTargetAction
    {
        long CoinsAwarded { get; }
    }
}
