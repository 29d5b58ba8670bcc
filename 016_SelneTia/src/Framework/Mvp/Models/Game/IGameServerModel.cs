using Elrorex.Gdk.Payload;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.Game
{
    public interface IGameServerModel : IModel
    {
        /// <summary>
        /// PlaceBet takes the round-started payload and SettleBet the round-ended one. The jackpot
        /// calls take the jackpot-triggered and ready-for-collection payloads.
        /// </summary>
        IPromise PlaceBet(RoundStartedPayload payload);
        /// <summary>
        /// Only the trigger call yields data, the jackpot win details. The other calls just resolve
        /// or fail.
        /// </summary>
        IPromise<IJackpotsWinData> TriggerJackpot(JackpotTriggeredPayload payload);
        IPromise CollectJackpot(JackpotReadyForCollectionPayload payload);
        IPromise SettleBet(RoundEndedPayload payload);
        void EndGame();
    }
}
