/*
 * Names the GDK events as a closed set of typed values, each holding the camelCase string it is
 * known by. The constructor is private, so the twenty static instances are the only GdkEvent
 * objects that can exist.
 */
namespace Elrorex.Gdk
{
    public class GdkEvent
    {
        public readonly string Name;

        /// <summary>
        /// Private so no other names can be created; since Equals is not overridden, two GdkEvent
        /// values match only when they are the same instance.
        /// </summary>
        private GdkEvent(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Every string is its field name with the first letter lowercased, for example PlayStarted
        /// is "playStarted"; new events should follow the same pattern.
        /// </summary>
        public static readonly GdkEvent Loading = new GdkEvent("loading");
        public static readonly GdkEvent Loaded = new GdkEvent("loaded");
        public static readonly GdkEvent Destroyed = new GdkEvent("destroyed");
        public static readonly GdkEvent RecoveryStatus = new GdkEvent("recoveryStatus");
        public static readonly GdkEvent PlayStarted = new GdkEvent("playStarted");
        public static readonly GdkEvent RoundStarted = new GdkEvent("roundStarted");
        public static readonly GdkEvent FeatureStarted = new GdkEvent("featureStarted");
        public static readonly GdkEvent TriggerJackpotWin = new GdkEvent("triggerJackpotWin");
        public static readonly GdkEvent CollectJackpotWin = new GdkEvent("collectJackpotWin");
        public static readonly GdkEvent FeatureEnded = new GdkEvent("featureEnded");
        public static readonly GdkEvent RoundEnded = new GdkEvent("roundEnded");
        public static readonly GdkEvent RoundPresented = new GdkEvent("roundPresented");
        public static readonly GdkEvent PlayEnded = new GdkEvent("playEnded");
        public static readonly GdkEvent StakeChanged = new GdkEvent("stakeChanged");
        public static readonly GdkEvent BalanceInsufficient = new GdkEvent("balanceInsufficient");
        public static readonly GdkEvent Error = new GdkEvent("error");
        public static readonly GdkEvent AutoPlayToggled = new GdkEvent("autoPlayToggled");
        public static readonly GdkEvent InformBigWin = new GdkEvent("informBigWin");
        public static readonly GdkEvent NotifyWinSnapAvailable = new GdkEvent("notifyWinSnapAvailable");
        public static readonly GdkEvent NotifyGameRulesActive = new GdkEvent("notifyGameRulesActive");
    }
}
