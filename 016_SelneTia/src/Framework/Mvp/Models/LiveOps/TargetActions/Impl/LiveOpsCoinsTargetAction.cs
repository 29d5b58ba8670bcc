/*
 * Coin reward target action whose result is reported through the promise it inherits; the awarded
 * amount is stored as given.
 */
namespace SelneTia.Framework.Mvp.Models.LiveOps.TargetActions.Impl
{
    public class LiveOpsCoinsTargetAction : LiveOpsPromiseTargetAction, ILiveOpsCoinsTargetAction
    {
        public LiveOpsCoinsTargetAction(long coinsAwarded)
        {
            CoinsAwarded = coinsAwarded;
        }

        public long CoinsAwarded { get; private set; }
    }
}
