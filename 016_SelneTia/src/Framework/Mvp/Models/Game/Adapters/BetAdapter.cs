/*
 * Converts round payloads from the game kit into request objects for the networking client,
 * copying the caller's userId and gameId into every request. AdaptPlaceBet maps a round-started
 * payload and AdaptSettleBet maps a round-ended payload. AdaptProcessSpin builds both of those
 * plus one combined request. Every method is static and builds new objects from its arguments
 * alone.
 */
using Elrorex.Gdk.Payload;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request;

namespace SelneTia.Framework.Mvp.Models.Game.Adapters
{
    public class BetAdapter
    {
        public BetAdapter()
        { }

        /// <summary>
        /// The payload's Signature becomes GameSignature, and its single WagerPerLevel value is
        /// wrapped in a one-element array.
        /// </summary>
        public static PlaceBetRequest AdaptPlaceBet(RoundStartedPayload payload, string userId, int gameId)
        {
            return new PlaceBetRequest
            {
                UserId = userId,
                GameId = gameId,
                Wager = payload.Wager,
                Token = payload.Token,
                SessionId = payload.SessionId,
                GameSignature = payload.Signature,
                WagerPerLevel = new[] { payload.WagerPerLevel },
            };
        }

        /// <summary>
        /// The settle request carries Win but no WagerPerLevel.
        /// </summary>
        public static SettleBetRequest AdaptSettleBet(RoundEndedPayload payload, string userId, int gameId)
        {
            return new SettleBetRequest
            {
                UserId = userId,
                GameId = gameId,
                Wager = payload.Wager,
                Win = payload.Win,
                Token = payload.Token,
                SessionId = payload.SessionId,
                GameSignature = payload.Signature
            };
        }

        /// <summary>
        /// The two inner requests get the same fields AdaptPlaceBet and AdaptSettleBet set. The
        /// outer request's Wager, Win, Token, SessionId and GameSignature all come from the
        /// round-ended payload, so if the two payloads carry different tokens or sessions, the top
        /// level matches the settle side.
        /// </summary>
        public static ProcessSpinRequest AdaptProcessSpin(RoundEndedPayload roundEndedPayload, RoundStartedPayload roundStartedPayload, string userId, int gameId)
        {
            var placeBet = new PlaceBetRequest
            {
                UserId = userId,
                GameId = gameId,
                Wager = roundStartedPayload.Wager,
                WagerPerLevel = new[] { roundStartedPayload.WagerPerLevel },
                GameSignature = roundStartedPayload.Signature,
                SessionId = roundStartedPayload.SessionId,
                Token = roundStartedPayload.Token
            };

            var settleBet = new SettleBetRequest()
            {
                UserId = userId,
                GameId = gameId,
                Wager = roundEndedPayload.Wager,
                Win = roundEndedPayload.Win,
                GameSignature = roundEndedPayload.Signature,
                SessionId = roundEndedPayload.SessionId,
                Token = roundEndedPayload.Token
            };

            // The tuple's order is fixed: Item1 is the place-bet request and Item2 is the
            // settle-bet request.
            var components = Tuple.Create(placeBet, settleBet);

            var spinRequest = new ProcessSpinRequest()
            {
                UserId = userId,
                GameId = gameId,
                Wager = roundEndedPayload.Wager,
                Win = roundEndedPayload.Win,
                Token = roundEndedPayload.Token,
                SessionId = roundEndedPayload.SessionId,
                GameSignature = roundEndedPayload.Signature,
                Components = components
            };

            return spinRequest;
        }
    }
}
