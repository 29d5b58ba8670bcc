using System;

namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Jackpot win details for notifications and toasts.
    /// </summary>
    public interface IJackpotWinInfo
    {
        string Name { get; }

        string Image { get; }

        long Value { get; }

        /// <summary>
        /// Winner's platform account id, held as a string.
        /// </summary>
        string PlatformAccountId { get; }

        int TemplateId { get; }

        /// <summary>
        /// Id of the game in which the jackpot was won.
        /// Only for in-game progressive jackpot win push notifications. Referenced if not won in game, should be 0.
        /// </summary>
        int GameId { get; }

        /// <summary>
        /// if the JackpotTemplate type is a InGameProgressive jackpot, then Position will reference the appropriate tier, otherwise it will be 0.
        /// NOTE: this is not the zero based index.
        /// If jackpot, this will be Top
        /// </summary>
        int Position { get; }

        /// <summary>
        /// Gets a value indicating whether or not the player should receive toast stating that they've
        /// won a jackpot or not.
        /// </summary>
        bool ShouldNotify { get; }

        /// <summary>
        /// True when the winner is the current player.
        /// </summary>
        bool IsCurrentUser { get; }

        /// <summary>
        /// Magnitude that is used to notify the win for non-scalable, multiplier driven jackpots.
        /// Defaults to bet magnitude.
        /// </summary>
        Nullable<long> Multiplier { get; }

        /// <summary>
        /// Where should we display jackpot win toast on the mobile client.
        /// </summary>
        JackpotDisplayType DisplayType { get; }

        /// <summary>
        /// Winner's profile name for the toast.
        /// </summary>
        string ProfileName { get; }

        IBadge Badge { get; }

        /// <summary>
        /// Only for scalable jackpot win push notifications. For non-scalable will be false.
        /// Bet magnitude used to trigger the jackpot in-game.
        /// </summary>
        Nullable<float> ScalableMultiplier { get; }

        /// <summary>
        /// Null when no avatar is set.
        /// </summary>
        Nullable<int> AvatarId { get; }
    }
}
