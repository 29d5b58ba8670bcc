namespace SelneTia.CyleBex.DataContracts
{
    /// <summary>
    /// Jackpot win; RawType keeps the unparsed type behind Type.
    /// </summary>
    public interface IJackpotWin
    {
        int Id { get; }

        string RawType { get; }

        JackpotWinType Type { get; }

        /// <summary>
        /// Reference to template id- supplied by backend.
        /// </summary>
        int TemplateId { get; }

        long Value { get; }

        /// <summary>
        /// Set once the win is collected.
        /// </summary>
        bool IsCollected { get; }
    }
}
