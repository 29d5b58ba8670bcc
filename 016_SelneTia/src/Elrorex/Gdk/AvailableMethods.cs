namespace Elrorex.Gdk
{
    /// <summary>
    /// Steps of a FakeGdkGame script. Each value runs the public method "On" plus its name.
    /// </summary>
    public enum AvailableMethods
    {
        Loading,
        Loaded,
        CurrentBetChanged,
        RecoveryStarted,
        RecoveryComplete,
        PlayStarted,
        RoundStarted,
        TriggerJackpot,
        FeatureStarted,
        FeatureEnded,
        RoundEnded,
        RoundPresented,
        StartAutospinning,
        StopAutospinning
    }
}
