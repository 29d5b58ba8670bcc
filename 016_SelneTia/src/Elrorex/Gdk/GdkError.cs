/*
 * Carries a numeric code, message and severity for each GDK failure, with twenty shared instances,
 * codes 5000 to 5019, that GdkComponent raises through its Error event. For example, setting
 * IsInputEnabled to the value it already has raises IllegalInputEnabled or IllegalInputDisabled,
 * and a configuration that fails Validate raises InvalidConfiguration.
 */
namespace Elrorex.Gdk
{
    public class GdkError
    {
        /// <summary>
        /// Code, message and level are fixed at construction; the shared errors use codes from 5000
        /// upward, each one higher than the last.
        /// </summary>
        public readonly int Code;
        public readonly string Message;
        public readonly ErrorLevel Level;

        public GdkError(int code, string message, ErrorLevel level)
        {
            Code = code;
            Message = message;
            Level = level;
        }

        /// <summary>
        /// These are shared instances, so a handler can tell them apart by reference or by Code;
        /// Level marks each as Warning, Error or Fatal for the handler to act on.
        /// </summary>
        public static GdkError LoadingError = new GdkError(5000, "Loading Error", ErrorLevel.Fatal);
        public static GdkError GameAlreadySpinning = new GdkError(5001, "Game is already spinning", ErrorLevel.Warning);
        public static GdkError GenericError = new GdkError(5002, "Generic Error", ErrorLevel.Fatal);
        public static GdkError EnableDuringSpin = new GdkError(5003, "Attempt to enable game during spin", ErrorLevel.Warning);
        public static GdkError DisableDuringSpin = new GdkError(5004, "Attempt to disable game during spin", ErrorLevel.Warning);
        public static GdkError GameAlreadyCreated = new GdkError(5005, "Game has already been created", ErrorLevel.Warning);
        public static GdkError GameNotStarted = new GdkError(5006, "Game has not been started", ErrorLevel.Warning);
        public static GdkError RestartGameError = new GdkError(5007, "Game failed to restart", ErrorLevel.Fatal);
        public static GdkError RenderError = new GdkError(5008, "Render failed with an exception", ErrorLevel.Fatal);
        public static GdkError InvalidBalanceError = new GdkError(5009, "Balance set to a negative number", ErrorLevel.Fatal);
        public static GdkError RecoveryFailedFatal = new GdkError(5010, "Recovery failed fatally", ErrorLevel.Fatal);
        public static GdkError RecoveryFailed = new GdkError(5011, "Recovery failed", ErrorLevel.Warning);
        public static GdkError InvalidConfiguration = new GdkError(5012, "Invalid Configuration", ErrorLevel.Fatal);
        public static GdkError TriggerJackpotFailed = new GdkError(5013, "Trigger Jackpot Failed", ErrorLevel.Fatal);
        /// <summary>
        /// CollectJackpotFailed is the only shared error at Error level; all the others are Warning
        /// or Fatal.
        /// </summary>
        public static GdkError CollectJackpotFailed = new GdkError(5014, "Collect Jackpot Failed", ErrorLevel.Error);
        public static GdkError IllegalInputEnabled = new GdkError(5015, "Input was enabled twice", ErrorLevel.Warning);
        public static GdkError IllegalInputDisabled = new GdkError(5016, "Input was disabled twice", ErrorLevel.Warning);
        public static GdkError InternalGdkError = new GdkError(5017, "An error occurred inside GDK", ErrorLevel.Fatal);
        public static GdkError PlaceBetFailed = new GdkError(5018, "Place Bet Failed", ErrorLevel.Fatal);
        public static GdkError SettleBetFailed = new GdkError(5019, "Settle Bet Failed", ErrorLevel.Fatal);
    }
}
