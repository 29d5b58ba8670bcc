namespace Elrorex.Gdk
{
    /// <summary>
    /// Recovery state reported by the engine as an integer. Failures are negative, so a negative
    /// status before Entered is a recovery that failed without starting.
    /// </summary>
    public enum RecoveryStatus
    {
        FatalError = -6,
        TimeOut = -5,
        MaxRetriesReached = -4,
        DecryptionFailed = -3,
        CorruptedRecoveryBlob = -2,
        UnknownError = -1,
        Unloaded = 0,
        Entered = 1,
        RecoveryPoint = 2,
        Complete = 3
    }
}
