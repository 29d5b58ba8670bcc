/*
 * Configuration for the selected game: ids, SWF root and file, session and token values, size,
 * line options, RTP variant, recovery settings, provider, required assets and LoneStar data.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Model for game configuration.
    /// </summary>
    public interface ISelectedGameConfiguration : IErrorableData
    {
        string Id { get; }
        string GameId { get; }
        string SwfRoot { get; }
        string SwfFile { get; }
        string GameSession { get; }
        string GameSessionToken { get; }
        string LoadingAssets { get; }
        int Width { get; }
        int Height { get; }
        string LineOptions { get; }
        string RtpVariant { get; }
        /// <summary>
        /// Token is an int, separate from the string GameSessionToken above.
        /// </summary>
        int Token { get; }
        /// <summary>
        /// RecoveryRetries and ApplyRecover are separate values; nothing in this contract ties one
        /// to the other.
        /// </summary>
        int RecoveryRetries { get; }
        IProvider Provider { get; }
        bool ApplyRecover { get; }
        ICollection<ICommonAsset> RequiredAssets { get; }
        ILoneStarData LoneStarData{ get; }
    }
}
